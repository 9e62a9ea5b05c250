/*
 * Returns the world positions of the tutorial's item objects in array order; a null entry throws.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public GameObject[] items = new GameObject[0];

	public Vector3[] GetItemsPositions ()
	{
		Vector3[] positions = new Vector3[items.Length];
		for (int i = 0; i < items.Length; i++) {
			positions [i] = items [i].transform.position;
		}
		return positions;
	}
}
