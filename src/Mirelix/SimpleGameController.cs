/*
 * Test loop that polls every ten seconds until the player profile exists. It then records a random
 * score for the current level every thirty seconds, marks that level passed, and cycles through
 * levels 1 to 100.
 */
using UnityEngine;
using Mirelix;
using System.Collections;

namespace Mirelix
{
    public class SimpleGameController : MonoBehaviour
    {
        public static int currentLevel = 1;

		void Start () 
        {
            StartCoroutine(GamePlay());
		}

        IEnumerator GamePlay()
        {
            while (ProfilesHolder.PlayerProfile == null)
            {
                Debug.Log("Wait player profile");
                yield return new WaitForSeconds(10.0f);
            }

            SocialPlayer player = ProfilesHolder.PlayerProfile;
            currentLevel = player.currentLevel;
            while (true)
            {
                // Clamping brings a stored level from the profile into range, e.g. 0 becomes 1 and
                // 150 becomes 100.
                currentLevel = Mathf.Clamp(currentLevel, 1, 100);

                //set record to database 
                player.SetLevelScore(currentLevel, Random.Range(10000, 100000));

                //set last passed level to the database
                player.PassedLevel = currentLevel;

                yield return new WaitForSeconds(30.0f);

                currentLevel++;
                if(currentLevel > 100) currentLevel = 1;
            }
        }
	}
}
