/*
 * Fills a fixed set of leaderboard rows from the user id list and the name and score lookups held
 * on AnimationManager, then fetches each listed user's profile picture from the Facebook Graph
 * API. Awake registers the instance, and callers use Instance to call LoadScoreList once that data
 * is filled in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelScoreListScript : MonoBehaviour
{
    public Transform[] items;
    /// <summary>
    /// Set in Awake, so the last instance to awaken wins, and Instance is null before any Awake
    /// runs.
    /// </summary>
    static LevelScoreListScript levelscoreListInstance;
    // Use this for initialization
    void Awake()
    {
        levelscoreListInstance = this;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public static LevelScoreListScript Instance
    {
        get { return levelscoreListInstance; }
    }
    public void LoadScoreList()
    {
        StartCoroutine(LoadListCoroutine());
    }

    IEnumerator LoadListCoroutine()
    {
        // With 5 rows and 3 ids, rows 0 to 2 are filled and shown while rows 3 and 4 are hidden,
        // so entries from a previous load disappear.
        for (int i = 0; i < items.Length; i++)
        {
            if (i < (AnimationManager.Instance.luserId.Count))
            {

                string id = AnimationManager.Instance.luserId[i];
                items[i].Find("LName-Text").GetComponent<Text>().text = "" + AnimationManager.Instance.luserName[id];
                items[i].Find("LScore-Text").GetComponent<Text>().text = "" + AnimationManager.Instance.luserScore[id];

                RawImage profileImage = items[i].Find("LProfile-Image").Find("Image").GetComponent<RawImage>();
                StartCoroutine(DownloadProfilePicture(id,profileImage));
                
                items[i].gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("ELSE CALL");
                items[i].gameObject.SetActive(false);
            }
        }
        yield return 0;
    }

    IEnumerator DownloadProfilePicture(string fbId,RawImage profile)
    {
        string url = "https://graph.facebook.com/" + fbId + "/picture?type=large";
        WWW www = new WWW(url);
        yield return www;
        profile.texture = www.texture;

    }

}
