/*
 * Fills leaderboard rows from the userId list and the name and score lookups on GUIEvents, with no
 * rank column, and requests square rather than large profile pictures. Rows are matched to ids by
 * position, and rows beyond the id count are hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MaxGemsListScript1 : MonoBehaviour
{
    public Transform[] items;
    public static MaxGemsListScript1 maxgemsListInstance1;
    // Use this for initialization
    void Awake()
    {
        maxgemsListInstance1 = this;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public static MaxGemsListScript1 Instance
    {
        get { return maxgemsListInstance1; }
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
            Debug.Log("FOR CALL" + GUIEvents.Instance.userId.Count);
            if (i < (GUIEvents.Instance.userId.Count))
            {
                string id = GUIEvents.Instance.userId[i];
                items[i].Find("LName-Text").GetComponent<Text>().text = "" + GUIEvents.Instance.userName[id];
                items[i].Find("LScore-Text").GetComponent<Text>().text = "" + GUIEvents.Instance.userScore[id];

                // Each row needs children named LName-Text, LScore-Text and LProfile-Image, with
                // an Image child under the last. Transform.Find returns null when a child is
                // missing, and the component lookup then fails.
                RawImage profileImage = items[i].Find("LProfile-Image").Find("Image").GetComponent<RawImage>();
                StartCoroutine(DownloadProfilePicture(id, profileImage));
                items[i].gameObject.SetActive(true);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
        // All rows are written before this yield, so the coroutine only adds one frame before
        // finishing.
        yield return 0;
    }
    IEnumerator DownloadProfilePicture(string fbId, RawImage profile)
    {
        string url = "https://graph.facebook.com/" + fbId + "/picture?type=square";
        WWW www = new WWW(url);
        yield return www;
        profile.texture = www.texture;
        www.Dispose();

    }

}
