/*
 * Spins the object 1 degree about Z each frame, which is 60 degrees per second at 60 fps.
 */
using UnityEngine;

public class rotationspin : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, 1));
    }
}
