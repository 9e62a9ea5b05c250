/*
 * Publishes its last-awoken instance through THIS, exposing combine type, tip item and direction.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
	public static AI THIS;
	public CombineType combineType;
	public GameObject tipItem;
	public Vector2 vDirection;

	void Awake ()
	{
		THIS = this;
	}
}
