/*
 * Fills ranked leaderboard rows from PaneManage's userId1 list with the matching userName1 and
 * userScore1 lookups, following the same pattern as the other list scripts. The static instance is
 * set in Awake, so Instance is null until this component has awakened, and an empty userId1 hides
 * every row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaxlvListScript : MonoBehaviour
{
    public Transform[] items;
    static MaxlvListScript maxlvlListInstance;
    // Use this for initialization
    void Awake()
    {
        maxlvlListInstance = this;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public static MaxlvListScript Instance
    {
        get { return maxlvlListInstance; }
    }
    public void LoadScoreList()
    {
        StartCoroutine(LoadListCoroutine());
    }

    IEnumerator LoadListCoroutine()
    {
        // Logs the row count each time the list is loaded.
        Debug.Log("I M Call" + items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            if (i < (PaneManage.Instance.userId1.Count))
            {
                int index = i + 1;
                string id = PaneManage.Instance.userId1[i];
                items[i].Find("LIndex-Text").GetComponent<Text>().text = "" + index;
                items[i].Find("LName-Text").GetComponent<Text>().text = "" + PaneManage.Instance.userName1[id];
                items[i].Find("LScore-Text").GetComponent<Text>().text = "" + PaneManage.Instance.userScore1[id];

                RawImage profileImage = items[i].Find("LProfile-Image").Find("Image").GetComponent<RawImage>();
                StartCoroutine(DownloadProfilePicture(id, profileImage));
                items[i].gameObject.SetActive(true);
            }
            else
            {
                // Hiding unused rows also clears entries left from an earlier, longer list.
                items[i].gameObject.SetActive(false);
            }
        }
        yield return 0;
    }
    IEnumerator DownloadProfilePicture(string fbId, RawImage profile)
    {
        string url = "https://graph.facebook.com/" + fbId + "/picture?type=large";
        WWW www = new WWW(url);
        yield return www;
        // The texture replaces whatever image the row showed before, once the request has
        // finished.
        profile.texture = www.texture;
        www.Dispose();

    }

}
