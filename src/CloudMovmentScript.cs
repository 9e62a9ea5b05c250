/*
 * Moves this UI element back and forth between anchored x -625 and 625 at speed units per second,
 * reversing only after it passes either bound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class CloudMovmentScript : MonoBehaviour
{

    public int speed;

    bool IsMove;

    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if (GetComponent<RectTransform>().anchoredPosition.x < -625)
        {
            IsMove = true;
        }
        if (GetComponent<RectTransform>().anchoredPosition.x > 625)
        {
            IsMove = false;
        }
        // IsMove starts false, so the element moves left first.
        if (IsMove)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime);
        }
        else
        {
            transform.Translate(Vector3.left * speed * Time.deltaTime);
        }
    }
}
