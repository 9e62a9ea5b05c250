/*
 * Publishes the last-awoken sound holder, which requires an AudioSource, along with its click and
 * spin clips.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundBase : MonoBehaviour
{
    public static SoundBase Instance;
    public AudioClip click;
    public AudioClip SpinSound;

    void Awake()
    {
        Instance = this;
    }
}
