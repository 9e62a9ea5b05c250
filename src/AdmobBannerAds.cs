/*
 * Requests an AdMob banner at the bottom of the screen from Start, and moves BottomPanel depending
 * on whether the ad loads or fails. The banner is destroyed when the component is disabled.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobBannerAds : MonoBehaviour
{

    public GameObject BottomPanel;
    public BannerView bannerView;

    void Start()
    {
        RequestBanner();
    }
    void Update()
    {
       
    }

    public void RequestBanner()
    {
        Debug.Log("fari var banner ave che ");
      string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        // Create a 320x50 banner at the bottom of the screen
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        // Create an empty ad request
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request
        bannerView.LoadAd(request);

        bannerView.OnAdLoaded += HandleOnAdLoaded;

        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("Banner Show");
        // Both handlers move BottomPanel only when an object named Level exists in the scene: a
        // loaded banner sets the panel to y 181, a failed one sets it to y 85.
        if (GameObject.Find("Level"))
        {
            BottomPanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 181, 0);
        }
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Banner DontShow");
        if (GameObject.Find("Level"))
        {

            BottomPanel.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 85, 0);
          
        }
    }
    public void OnDisable()
    {
        print("DESTROY BANNER");
        // OnDisable relies on Start having run RequestBanner, because bannerView is assigned only
        // there.
        bannerView.Destroy();
    }
}
