/*
 * Animates a hint hand that loops along the move suggested by AI.THIS. Each pass places the hand
 * at the tip item, then slides it along vDirection at one unit per second. OnEnable starts the
 * loop, and each finished pass calls PrepareAnimateHand again, which starts a new coroutine.
 */
using UnityEngine;
using System.Collections;

public class HandTutorial : MonoBehaviour
{
	public TutorialManager tutorialManager;

	void OnEnable ()
	{
		PrepareAnimateHand ();
	}
	
	void PrepareAnimateHand ()
	{
		Vector3[] positions = tutorialManager.GetItemsPositions ();
		StartCoroutine (AnimateHand (positions));
	}

	IEnumerator AnimateHand (Vector3[] positions)
	{

		float speed = 1f;
		int posNum = 0;// position number
		int i = 0;
		if (AI.THIS.combineType == CombineType.VShape) {
			i = 1;
		}

		transform.position = AI.THIS.tipItem.transform.position;
		posNum++;
		// Both ends of the slide share this offset, so the path keeps the tip item's direction but
		// starts away from its centre.
		Vector3 offset = new Vector3 (0.5f, -1f);

		Vector2 startPos = transform.position + offset;
		Vector2 endPos = transform.position + (Vector3)AI.THIS.vDirection + offset;
		// Calculate the distance between the two objects.
		float distance = Vector2.Distance (startPos, endPos);
		// Calculate how far the object should have travelled as a fraction of the total distance.
		float fracJourney = 0f;
		// The time at which the animation started.
		float startTime = Time.time;

		// fracJourney is elapsed time times speed over distance; for example, a distance of 2 at
		// speed 1 ends after about 2 s. Lerp clamps, so an overshooting last step lands exactly on
		// endPos.
		while (fracJourney<1) {
			// Calculate how far the object should have travelled as a fraction of the total distance.
			// Get how far the object has travelled if we know its speed (distance covered =  time elapsed * speed).
			float distCovered = (Time.time - startTime) * speed;
			// How far the object should have travelled as a fraction of the total distance.
			fracJourney = distCovered / distance;
			transform.position = Vector2.Lerp (startPos, endPos, fracJourney);
			yield return new WaitForFixedUpdate ();
		}
         
		yield return new WaitForFixedUpdate ();
		// Starting over reads the tip item and direction again, so a changed hint is picked up on
		// the next pass.
		PrepareAnimateHand ();
	}
}
