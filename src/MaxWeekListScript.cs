/*
 * Fills ranked leaderboard rows from PaneManage's userId2 list and its userName2 and userScore2
 * lookups, then loads each listed user's large profile picture. Awake stores the instance behind
 * the static Instance property, so LoadScoreList can be called from elsewhere once those
 * collections are filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaxWeekListScript : MonoBehaviour
{
    public Transform[] items;
    static MaxWeekListScript maxweeksListInstance;
    // Use this for initialization
    void Awake()
    {
        maxweeksListInstance = this;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public static MaxWeekListScript Instance
    {
        get { return maxweeksListInstance; }
    }
    public void LoadScoreList()
    {
        StartCoroutine(LoadListCoroutine());
    }

    IEnumerator LoadListCoroutine()
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Ids are shown in list order: with 10 rows and 4 ids, rows 0 to 3 show ranks 1 to 4
            // and the rest are deactivated.
            if (i < (PaneManage.Instance.userId2.Count))
            {
                int index = i + 1;
                string id = PaneManage.Instance.userId2[i];
                items[i].Find("LIndex-Text").GetComponent<Text>().text = "" + index;
                items[i].Find("LName-Text").GetComponent<Text>().text = "" + PaneManage.Instance.userName2[id];
                items[i].Find("LScore-Text").GetComponent<Text>().text = "" + PaneManage.Instance.userScore2[id];

                RawImage profileImage = items[i].Find("LProfile-Image").Find("Image").GetComponent<RawImage>();
                StartCoroutine(DownloadProfilePicture(id, profileImage));
                items[i].gameObject.SetActive(true);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
        yield return 0;
    }
    IEnumerator DownloadProfilePicture(string fbId, RawImage profile)
    {
        // The id is inserted directly into the picture path, so it must be the user's Facebook id.
        string url = "https://graph.facebook.com/" + fbId + "/picture?type=large";
        WWW www = new WWW(url);
        yield return www;
        profile.texture = www.texture;
        www.Dispose();
    }
}
