/*
 * Fetches a reward offer from a server at Start, parses it into image name, poster name, boost
 * type and quantity, and downloads the offer image. Clicking the reward plays a Unity rewarded
 * video and fills the panel texts and poster from the parsed offer. A finished video grants 20
 * gems and opens RewardPanel, where clmclk adds the offered quantity to the matching boost through
 * InitScript. The parsed fields are shared state between ExtractResult, ClkRweard and clmclk, and
 * noOffer tells ClkRweard that none were set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class myReward : MonoBehaviour
{
    string getScoreURL = "http://game-server.example/Fb_Login/get_reward_score.php";
    string imgName, postName, boostType, qty;
    public GameObject RewardPanel;
    /// <summary>
    /// Set when the fetch errors or the server answers "No Score Found", so ClkRweard leaves the
    /// panel texts unchanged.
    /// </summary>
    bool noOffer;

    public Text txtQty;
    public GameObject FreeSpinBtn;
    public Text txtBosster;
    
    void Start()
    {
        StartCoroutine(GetScores());
    }
    public void ShowRewardedAd()
    {
        // When no video is ready, the player sees the BadInternet popup and no reward is granted.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            GameObject.Find("CanvasGlobal").transform.Find("BadInternet").gameObject.SetActive(true);
        }
    }
   
    IEnumerator GetScores()
    {
        WWW hsl_get = new WWW(getScoreURL);
        yield return hsl_get;

        if (hsl_get.error != null)
        {
            print("There was an error getting the high score: " + hsl_get.error);
            noOffer = true;
        }
        else
        {
            ExtractResult(hsl_get.text);
        }
        // Runs after both branches, so the request is released whether or not parsing happened.
        hsl_get.Dispose();
    }
    public void ExtractResult(string resultText)
    {
        string[] values, parts;

        values = resultText.Split(',');

        if (values[0].Equals("No Score Found"))
        {
            noOffer = true;
            return;
        }

        // Each entry overwrites the same fields, so the last entry's values are the ones later
        // used; every entry starts its own image download into the same RawImage.
        for (int i = 0; i < values.Length; i++)
        {
            parts = values[i].Split('@');

            string[] ch = parts[1].Split('%');
            string[] ch1 = ch[1].Split('$');
            string[] ch2 = ch1[1].Split('#');

            imgName = parts[0];
            postName = ch[0];
            boostType = ch1[0];
            qty = ch2[0];
          
            StartCoroutine(getImg(imgName));
           
        }
    }
   
    IEnumerator getImg(string imgName)
    {
        WWW www = new WWW("http://game-server.example/Fb_Login/imags/" + imgName);

        // Polls once per frame until the download is done instead of yielding the request itself.
        while (!www.isDone)
        {
            yield return null;
        }
        
        GameObject rawImage = GameObject.Find("RawImage");


        rawImage.GetComponent<RawImage>().texture = www.texture;
        www.Dispose();
    }
    public void ClkRweard()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameObject.Find("CanvasGlobal").transform.Find("Nointernet").gameObject.SetActive(true);
        }
        else
        {
            // The panel is filled right away, without waiting for the ad result that
            // HandleShowResult receives.
            ShowRewardedAd();
            
            if (!noOffer)
            {
                txtQty.text = qty;
                txtBosster.text = boostType;
                StartCoroutine(getposter(postName));
            }
        }
    }
    
    IEnumerator getposter(string posnm)
    {
        WWW www1 = new WWW("http://game-server.example/Fb_Login/imags/" + posnm);

        while (!www1.isDone)
        {
            yield return null;
        }

        GameObject rawImage1 = GameObject.Find("s6");

        rawImage1.GetComponent<RawImage>().texture = www1.texture;
        www1.Dispose();
    }
    public void clmclk()
    {
        int val;
        // qty is null when nothing was parsed, which gives a bonus of 0.
        int vl = qty == null ? 0 : int.Parse(qty);
        // The base count is "Mivivio" when it is nonzero, otherwise "prcs"; with Mivivio 0, prcs 2
        // and qty 3, BuyBoost receives 0 and 5.
        if (PlayerPrefs.GetInt("Mivivio") == 0)
        {
            val = PlayerPrefs.GetInt("prcs");
        }
        else
        {
            val = PlayerPrefs.GetInt("Mivivio");
        }
        if (boostType == "Hand")
        {
            InitScript.Instance.BuyBoost(BoostType.Hand, 0, (val + vl));
        }
        if(boostType== "Gems")
        {
            // Gems ignore val: the offered quantity becomes the pending gem amount that
            // PurchaseSucceded applies.
            InitScript.waitedPurchaseGems = vl;
            InitScript.Instance.PurchaseSucceded();
           
        }
        if (boostType == "Colorful_bomb")
        {
            InitScript.Instance.BuyBoost(BoostType.Colorful_bomb, 0, (val + vl));
        }
        if (boostType == "Stripes")
        {
            InitScript.Instance.BuyBoost(BoostType.Stripes, 0, (val + vl));
        }
        if (boostType == "Packages")
        {
            InitScript.Instance.BuyBoost(BoostType.Packages, 0, (val + vl));
        }
        if (boostType == "ExtraMoves")
        {
            InitScript.Instance.BuyBoost(BoostType.ExtraMoves, 0, (val + vl));
        }
        if (boostType == "Random_color")
        {
            InitScript.Instance.BuyBoost(BoostType.Random_color, 0, (val + vl));
        }
        if (boostType == "Bomb")
        {
            InitScript.Instance.BuyBoost(BoostType.Bomb, 0, (val + vl));
        }
        // The panel closes even when boostType matches none of the branches above.
        RewardPanel.SetActive(false);
    }
    private void HandleShowResult(ShowResult result)
    {
       
        switch (result)
        {
            case ShowResult.Finished:
                // Only a fully watched video opens the claim panel and grants gems through the
                // same pending-gems path as clmclk.
                RewardPanel.SetActive(true);

               
                InitScript.waitedPurchaseGems = 20;
                InitScript.Instance.PurchaseSucceded();
                // A logged-in Facebook player also gets the addgems flag and a score saved under
                // their user id.
                if (FaceBookManager.Instance.IsLoggedIn)
                    {
                    PlayerPrefs.SetInt("addgems", 1);
                    MySQLController.Instance.SaveScore(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, UnityEngine.Random.Range(50, 10));
                    
                }
                break;
               
            // A skipped video grants nothing and leaves the panel closed.
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                GameObject.Find("CanvasGlobal").transform.Find("BadInternet").gameObject.SetActive(true);
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    public void nointerclk()
    {
        GameObject.Find("CanvasGlobal").transform.Find("Nointernet").gameObject.SetActive(false);
        // Clearing isCloseBtn on the TurnButton Chest returns it to its normal state after the
        // popup is dismissed.
        GameObject.Find("TurnButton").GetComponent<Chest>().isCloseBtn = false;
    }
    public void badinterclk()
    {
        GameObject.Find("CanvasGlobal").transform.Find("BadInternet").gameObject.SetActive(false);
        GameObject.Find("TurnButton").GetComponent<Chest>().isCloseBtn = false;
        // Unlike nointerclk, this also shows the free spin button again.
        FreeSpinBtn.gameObject.SetActive(true);
    }
    public void BtnClose()
    {
        RewardPanel.SetActive(false);
    }
   
}
