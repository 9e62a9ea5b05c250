/*
 * Cycles the Image through animatedImages at twenty frames per second, wrapping with the array
 * length.
 */
using UnityEngine;
using UnityEngine.UI;

public class animationGIFscript7 : MonoBehaviour
{
    public Sprite[] animatedImages;
    public Image animateImageobj;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        animateImageobj.sprite = animatedImages[(int)(Time.time * 20) % animatedImages.Length];
    }
}
