/*
 * Shows a rewarded video on request and grants the reward when it plays to the end; no
 * connectivity, or an ad that is not ready, opens one of two warning panels under the global
 * canvas.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Facebook.Unity;
public class Reward2 : MonoBehaviour
{

    public void ShowRewardedAd()
    {
        // No network at all shows the Nointernet panel; a reachable network with no ready ad shows
        // BadInternet instead.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameObject.Find("CanvasGlobal").transform.Find("Nointernet").gameObject.SetActive(true);
        }
        else
        {

            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
            else
                GameObject.Find("CanvasGlobal").transform.Find("BadInternet").gameObject.SetActive(true);
        }
    }
    public void Contclickraj()
    {

        ShowRewardedAd();
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // A full view clears the completion menu's timer, sets the pending gem amount to
                // 5, only then calls PurchaseSucceded, and records the addgems flag.
                GameObject.Find("MenuComplete").GetComponent<AnimationManager>().timefRemaing = 0;
                InitScript.waitedPurchaseGems = 5;
                InitScript.Instance.PurchaseSucceded();
                PlayerPrefs.SetInt("addgems", 1);
                // The server save happens only for a player logged in through Facebook.
                if (FaceBookManager.Instance.IsLoggedIn)
                    MySQLController.Instance.SaveScore(AccessToken.CurrentAccessToken.UserId, Random.Range(50, 10));
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                GameObject.Find("CanvasGlobal").transform.Find("BadInternet").gameObject.SetActive(true);
                break;
        }
    }
}
