/*
 * Static target and level fields keep their values across scene loads, and Start also keeps this
 * object alive through scene loads.
 */
using UnityEngine;

public class TargetHolder : MonoBehaviour
{
	public static Target target;
	public static int level;
	
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad (this);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
