/*
 * Decides at startup between a first-run keyword panel and a direct loading path into the game,
 * using the saved "start" flag, and requests an interstitial ad on both paths. On first run,
 * startclk shows the ad if it has loaded, saves the flag so later launches skip the panel, and
 * loads the "game" scene after one second. Later launches run LoadingScreen, which streams scene
 * index 2 and drives the slider. startclk reads interstitial1, so it relies on Start having
 * already called RequestInterstitial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class keyword : MonoBehaviour
{
    public GameObject KeywordPanel;
    public GameObject Loading1;
    public GameObject loading;
    public GameObject Contimg;

    public GameObject loadingScreenObj;

    public Slider slider;

   

    GoogleMobileAds.Api.InterstitialAd interstitial1;
    // Use this for initialization
    void Start()
    {
        // PlayerPrefs returns 0 for a missing key, so a fresh install shows the keyword panel.
        if (PlayerPrefs.GetInt("start") == 0)
        {
            KeywordPanel.SetActive(true);
        }
        else
        {
            KeywordPanel.SetActive(false);
            Contimg.SetActive(true);
            StartCoroutine(LoadingScreen());

        }
        RequestInterstitial();
    }
    public void startclk()
    {
      
        if (interstitial1.IsLoaded())
        {
            interstitial1.Show();
            Debug.Log("SHOW AD XXX");
        }

        // Storing 1 makes every later Start take the else branch and skip the panel.
        PlayerPrefs.SetInt("start", 1);
        loading.SetActive(true);
        StartCoroutine(WaitStart());
    }
    IEnumerator WaitStart()
    {
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene("game");
    }
    public void cunClkbtn()
    {
        // The Animator is disabled so it stops driving Cont while iTween punches its scale.
        GameObject.Find("Cont").GetComponent<Animator>().enabled = false;
        iTween.PunchScale(GameObject.Find("Cont"), new Vector3(1.05f, 1.05f, 1), 0.6f);
        StartCoroutine(WaitLoadScene());
    }
    IEnumerator WaitLoadScene()
    {
        Loading1.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene("game");

    }
    // Update is called once per frame
    void Update()
    {
    }
    IEnumerator LoadingScreen()
    {
        Debug.Log("Load");
        loadingScreenObj.SetActive(true);
        async = SceneManager.LoadSceneAsync(2);

        // With activation held back, Unity keeps progress at 0.9 until activation is allowed, so
        // the check below fills the slider to 1 and then releases the scene.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            slider.value = async.progress;
            if (async.progress == 0.9f)
            {
                slider.value = 1.0f;
                async.allowSceneActivation = true;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Shared between iterations of LoadingScreen so each frame reads the same operation.
    /// </summary>
    AsyncOperation async;

    private void RequestInterstitial()
    {

        string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";


        interstitial1 = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        interstitial1.LoadAd(request);

    }


}
