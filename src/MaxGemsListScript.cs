/*
 * Does the same leaderboard-row filling as the other list scripts, reading userId, userName and
 * userScore from PaneManage and adding a 1-based rank to each row. LoadScoreList starts a
 * coroutine that writes every row in one pass, starts a separate picture download for each shown
 * row and ends after one yielded frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaxGemsListScript : MonoBehaviour
{
    public Transform[] items;
    public static MaxGemsListScript maxgemsListInstance;
    // Use this for initialization
    void Awake()
    {
        maxgemsListInstance = this;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public static MaxGemsListScript EInstance
    {
        get { return maxgemsListInstance; }
    }
    public void LoadScoreList()
    {
        StartCoroutine(LoadListCoroutine());
    }

    IEnumerator LoadListCoroutine()
    {
        Debug.Log("Load List Call" + items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            Debug.Log("FOR CALL" + PaneManage.Instance.userId.Count);
            if (i < (PaneManage.Instance.userId.Count))
            {
                // The rank is the position plus one, so the first id shows as 1.
                int index = i + 1;
                string id = PaneManage.Instance.userId[i];
                items[i].Find("LIndex-Text").GetComponent<Text>().text = "" + index;
                items[i].Find("LName-Text").GetComponent<Text>().text = "" + PaneManage.Instance.userName[id];
                items[i].Find("LScore-Text").GetComponent<Text>().text = "" + PaneManage.Instance.userScore[id];

                RawImage profileImage = items[i].Find("LProfile-Image").Find("Image").GetComponent<RawImage>();
                // Downloads run in parallel and each one sets its image when its request
                // completes, so pictures can appear out of order.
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
        string url = "https://graph.facebook.com/" + fbId + "/picture?type=large";
        WWW www = new WWW(url);
        yield return www;
        profile.texture = www.texture;
        // Releases the request once its texture has been assigned to the RawImage.
        www.Dispose();

    }

}
