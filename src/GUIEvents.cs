/*
 * Drives the main menu: it keeps the no-connection panels in step with network reachability,
 * reflects Facebook login state in the menu buttons and profile widgets, and fetches and parses a
 * leaderboard text. Awake stores the singleton and asks FaceBookManager to initialise before
 * DealWithFbMenus reads FB.IsLoggedIn. A successful login in AuthCallBack refreshes the same menus
 * and requests the user's name. When the profile name or picture is not ready yet, a coroutine
 * polls each frame and runs DealWithFbMenus again once it appears. GetScores downloads text,
 * ExtractResult fills userId, userName and userScore, and then MaxGemsListScript1 is told to load
 * the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;
using System.Linq;
using System;
using GoogleMobileAds.Api;

public class GUIEvents : MonoBehaviour
{
	public GameObject MainNoInternetConnection;

	public GameObject lbluserName;
	public GameObject BtnLoggedIn;
	public GameObject BtnLoggedOut;
	public GameObject ProfilePicImg;
	public GameObject ProfilePicImg1;
	public GameObject LeaderPanel;
	public GameObject MainLeaderPanel;
	public GameObject PrivacyPanel;
	public GameObject NotFb;
	public GameObject AfterFb;
	public GameObject guestbtn;
	public GameObject countbtn;
	public GameObject text;
	public GameObject image;
	public GameObject NoInternetPanel;

	/// <summary>
	/// Created and set loading by RequestInterstitial from Start; AfterFbclose shows it only if it
	/// has finished loading by then.
	/// </summary>
	InterstitialAd interstitial;
	private string getScoreURL = "http://scores.example/Fb_Login/get_max_gems.php";
	/// <summary>
	/// Filled by ExtractResult in server order with duplicates kept, while userName and userScore
	/// are keyed by the same id and keep only the first entry for each id.
	/// </summary>
	public List<string> userId = new List<string> ();
	public Dictionary<string,string> userName = new Dictionary<string,string> ();
	public Dictionary<string,string> userScore = new Dictionary<string,string> ();

	public List<string> userId1 = new List<string> ();
	public Dictionary<string,string> userName1 = new Dictionary<string,string> ();
	public Dictionary<string,string> userScore1 = new Dictionary<string,string> ();
	public List<string> userId2 = new List<string> ();
	public Dictionary<string,string> userName2 = new Dictionary<string,string> ();
	public Dictionary<string,string> userScore2 = new Dictionary<string,string> ();

	/// <summary>
	/// Count of comma-separated records in the last parsed text, including records skipped as
	/// malformed.
	/// </summary>
	int lengthdata;
	/// <summary>
	/// Empty until UserNameCallBack succeeds, which also saves the name under the usernamepref
	/// player pref.
	/// </summary>
	string fbuserName = string.Empty;

	/// <summary>
	/// Assigned in Awake, so Instance is null before this object wakes and refers to the most
	/// recently woken instance if there are several.
	/// </summary>
	private static GUIEvents guiEventsInstance;

	// Use this for initialization
	public void Start ()
	{
			// Loading starts here so the ad has time to be ready before AfterFbclose wants to show
			// it.
			RequestInterstitial();
		MainNoInternetConnection.SetActive (false);
		fbuserName = string.Empty;
	}

	// Update is called once per frame
	void Update ()
	{
		// Reachability is polled every frame, so the panel follows connection changes without any
		// event.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("not play ok");
			MainNoInternetConnection.SetActive (true);
		} else {
			MainNoInternetConnection.SetActive (false);
		}

	}

	void Awake ()
	{
		guiEventsInstance = this;
		// Initialisation is requested before the menus read FB.IsLoggedIn.
		FaceBookManager.Instance.InitFB ();
		DealWithFbMenus (FB.IsLoggedIn);
	}

	// Fb Call Start

	// Login FB
	public void FaceBookLogin ()
	{
		// Without a connection only the panel is shown and no login is attempted; nointerclk hides
		// the panel again.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			NoInternetPanel.SetActive(true);
		} else {
		List<string> permissions = new List<string> ();
		permissions.Add ("public_profile");
		permissions.Add ("email");
		FB.LogInWithReadPermissions (permissions, AuthCallBack);
		} 

		}
		public void nointerclk()
		{
		NoInternetPanel.SetActive(false);

		}

	/// <summary>
	/// On error it only logs and leaves the menus as they were. Otherwise it marks the manager
	/// logged in, starts the profile and name requests, and redraws the menus for whatever
	/// FB.IsLoggedIn now reports, so a cancelled login still leaves the logged-out buttons.
	/// </summary>
	private void AuthCallBack (IResult result)
	{
		if (result.Error != null) {
			Debug.Log (result.Error);
		} else {
			if (FB.IsLoggedIn) {
				FaceBookManager.Instance.IsLoggedIn = true;
				FaceBookManager.Instance.GetProfile ();

				StartCoroutine (GetUserNameCoroutine (AccessToken.CurrentAccessToken.UserId));
			}
			DealWithFbMenus (FB.IsLoggedIn);
		}
	}

	/// <summary>
	/// The Graph API request is sent and the coroutine ends without waiting; the reply arrives
	/// later in UserNameCallBack.
	/// </summary>
	IEnumerator GetUserNameCoroutine (string fb_id)
	{
		string query = fb_id + "?fields=name";
		FB.API (query, HttpMethod.GET, UserNameCallBack);
		yield return 0;
	}

	public string UserName{
		get{ return fbuserName;}
	}

	void UserNameCallBack (IResult result)
	{
		if (result.Error != null) {
			return;
		}
		// Concatenating with an empty string turns the dictionary's object value into text.
		fbuserName = string.Empty + result.ResultDictionary ["name"];
		PlayerPrefs.SetString("usernamepref", fbuserName);
	}

	// Fb Call End
	// Game Start
	public void Settings ()
	{
		SoundBase.Instance.GetComponent<AudioSource> ().PlayOneShot (SoundBase.Instance.click);
		GameObject.Find ("CanvasGlobal").transform.Find ("Settings").gameObject.SetActive (true);
	}

	public void Play ()
	{

		SoundBase.Instance.GetComponent<AudioSource> ().PlayOneShot (SoundBase.Instance.click);
		iTween.PunchScale (GameObject.Find ("Play"), new Vector3 (1.05f, 1.05f, 1f), 0.6f);
		// The scene change waits 0.7 s in WaitLoadScene, so the 0.6 s punch animation and the
		// click sound can finish first.
		StartCoroutine (WaitLoadScene ());
	}


	IEnumerator WaitLoadScene ()
	{
		yield return new WaitForSeconds (0.7f);

		// Connection is checked after the delay; without one the no-internet panel appears and the
		// current scene stays.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log ("not play ok");
			MainNoInternetConnection.SetActive (true);
		} else {
			Debug.Log ("play ok");
			UnityEngine.SceneManagement.SceneManager.LoadScene (Scenes.Loading.ToString ());
		}
	}

	public void QuitOkBtnClick ()
	{
		Application.Quit (); 
	}

	public void Pause ()
	{
		SoundBase.Instance.GetComponent<AudioSource> ().PlayOneShot (SoundBase.Instance.click);
		// The pause menu opens only while playing; in other states the button plays only the click
		// sound.
		if (LevelManager.THIS.gameStatus == GameState.Playing) {
			GameObject.Find ("CanvasGlobal").transform.Find ("MenuPause").gameObject.SetActive (true);
		}
	}
	// Game End

	void DealWithFbMenus (bool isLoggedIn)
	{
		// Logged in: stores Facebook_Logged as 1 (read later by ProfileClk), swaps the guest UI
		// for the logged-in UI, and fills the name label and both profile images. Logged out:
		// restores the guest UI and leaves NotFb, AfterFb and the profile widgets as they were.
		if (isLoggedIn) {
			PlayerPrefs.SetInt ("Facebook_Logged", 1);
			BtnLoggedIn.GetComponent<Image> ().enabled = false;
			BtnLoggedOut.SetActive (true);
			countbtn.SetActive (true);
			guestbtn.SetActive (false);
			text.SetActive (false);
			image.SetActive (false);
			if (FaceBookManager.Instance.ProfileName != null) {
				Text UserName = lbluserName.GetComponent<Text> ();
				UserName.text = "Hi, " + FaceBookManager.Instance.ProfileName;
			} else {
				// The name is not fetched yet, so WaitForProfileName runs this whole method again
				// once it arrives.
				StartCoroutine (WaitForProfileName ());
			}

			if (FaceBookManager.Instance.ProfilePic != null) {
				Image ProfilePic = ProfilePicImg.GetComponent<Image> ();
				ProfilePic.sprite = FaceBookManager.Instance.ProfilePic;
				Image ProfilePic1 = ProfilePicImg1.GetComponent<Image> ();
				ProfilePic1.sprite = FaceBookManager.Instance.ProfilePic;
			} else {
				StartCoroutine (WaitForProfilePic ());
			}
			NotFb.SetActive (false);
			// The reward panel appears only while clamepref is 0; AfterFbclose sets it to 1, so it
			// shows on the first login only.
			if (PlayerPrefs.GetInt ("clamepref") == 0) {
			AfterFb.SetActive (true);
			}
		} else {
			text.SetActive (true);
			image.SetActive (true);
			guestbtn.SetActive (true);
			countbtn.SetActive (false);
			BtnLoggedIn.GetComponent<Image> ().enabled = true;
			BtnLoggedOut.SetActive (false);
		}
	}

	public void FaceBookLogout ()
	{
		// Cleared here because DealWithFbMenus writes Facebook_Logged only in its logged-in
		// branch.
		PlayerPrefs.SetInt ("Facebook_Logged", 0);
		FaceBookManager.Instance.CallFBLogout ();
		DealWithFbMenus (false);
	}

	public void ProfileClk ()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			NoInternetPanel.SetActive(true);
		} else {
		// Uses the stored flag rather than FB.IsLoggedIn, so the choice follows the last login or
		// logout recorded by this class.
		if (PlayerPrefs.GetInt ("Facebook_Logged") == 1) {

			MainLeaderPanel.SetActive (true);
		} else {
			NotFb.SetActive (true);
		}


		}
	}

	public void NoFbClk ()
	{
		NotFb.SetActive (false);
	}

	public void AfterFbclose ()
	{
		// The ad is shown only if it has already loaded, and there is no retry.
		if (this.interstitial.IsLoaded()) {
		this.interstitial.Show();
			Debug.Log ("SHOW AD XXX");
		}
		// Setting clamepref to 1 keeps DealWithFbMenus from reopening this panel; 30 gems are then
		// queued in InitScript and passed on through PurchaseSucceded.
		PlayerPrefs.SetInt ("clamepref", 1);
			InitScript.waitedPurchaseGems = 30;
			InitScript.Instance.PurchaseSucceded ();
		PlayerPrefs.SetInt ("firstclk", 0);

		MySQLController.Instance.SaveScore (Facebook.Unity.AccessToken.CurrentAccessToken.UserId, UnityEngine.Random.Range (50, 10));
		AfterFb.SetActive (false);
	}

	public void Share ()
	{
		FaceBookManager.Instance.Share ();
	}

	public void LeaderClk ()
	{
		// The download runs as a coroutine, so the panel opens before the scores arrive and
		// ExtractResult fills the list later.
		getRankBoard ();
		LeaderPanel.SetActive (true);
	}

	public void LeaderClose ()
	{
		MainLeaderPanel.SetActive (false);
	}

	public void Invite ()
	{
		FaceBookManager.Instance.Invite ();
	}

	public void ShareWithUsers ()
	{
		FaceBookManager.Instance.ShareWithFrind ();
	}

	IEnumerator WaitForProfileName ()
	{
		// Polls once per frame until the manager has a name, and keeps waiting for as long as this
		// object runs.
		while (FaceBookManager.Instance.ProfileName == null) {
			yield return null;	
		}

		DealWithFbMenus (FB.IsLoggedIn);
	}

	IEnumerator WaitForProfilePic ()
	{
		while (FaceBookManager.Instance.ProfilePic == null) {
			yield return null;	
		}
		DealWithFbMenus (FB.IsLoggedIn);
	}


	//Score Show
	public void getRankBoard ()
	{
		StartCoroutine (GetScores());
	}


	// Call WWW

	IEnumerator GetScores ()
	{

		// On a request error it only prints, and the previous lists stay as they were, because
		// they are cleared only in ExtractResult.
		WWW hsl_get = new WWW (this.getScoreURL);
		yield return hsl_get;

		if (hsl_get.error != null) {
			print ("There was an error getting the high score: " + hsl_get.error);

		} else {
			 ExtractResult (hsl_get.text);
		}
		hsl_get.Dispose ();


	}

	//function to collect data from whole list
	public void ExtractResult (string resultText)
	{

		// Cleared first so that each fetch replaces the lists instead of adding to them.
		userId.Clear ();
		userName.Clear ();
		userScore.Clear ();
		// Each comma-separated record is read as id@name#score%rest. For example, "7@Ann#120%x"
		// gives id 7, name Ann and score 120. Records missing '@' or '#' are skipped, and a score
		// with no '%' is taken whole.
		string[] idnameScores = resultText.Split (new char[] {','});

		lengthdata = idnameScores.Length;

		for (int i = 0; i < idnameScores.Length; i++) {
			
			string[] data = idnameScores [i].Split (new char[] {'@'});
			if (data.Length < 2)
				continue;
			string[] data1 = data [1].Split (new char[] {'#'});
			if (data1.Length < 2)
				continue;
			string[] data2 = data1 [1].Split (new char[] {'%'});

			string id = data [0];
			string name = data1 [0];
			string score = data2 [0];
			Debug.Log ("flid" + id);
			userId.Add (id);
			// A repeated id is added to userId again, but its name and score keep the first values
			// seen.
			if (!userName.ContainsKey (id)) {
				userName.Add (id, name);
			} else {
				Debug.Log ("Not Fill Name");
			}

			if (!userScore.ContainsKey (id)) {
				userScore.Add (id, score);
			} else {
				Debug.Log ("Not Fill score");
			}
		}
		// Called even when nothing was parsed, so the list view redraws from whatever the
		// collections hold.
		MaxGemsListScript1.Instance.LoadScoreList ();
	}

	public static GUIEvents Instance {
		get { return guiEventsInstance; }
	}

	/// <summary>
	/// Each call creates a new interstitial and starts loading it with a request that sets no
	/// targeting.
	/// </summary>
	public void RequestInterstitial()
	{


		string adUnitId ="YOUR_AD_UNIT_ID";

		// Initialize an InterstitialAd.
		this.interstitial = new InterstitialAd(adUnitId);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder()
      
			.Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);

	}
}
