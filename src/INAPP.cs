/*
 * Empty component whose Start and Update hold no logic.
 */
using UnityEngine;

public class INAPP : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
