/*
 * Wraps the game's Facebook calls in a lazily created singleton that initialises the SDK, requests
 * the player's profile and picture, and offers share, invite and logout. Results arrive in
 * callbacks that store the display name, the Facebook id under PlayerPrefs "UserName" (read later
 * by the leaderboard request) and a sprite made from the picture. GetProfile relies on InitFB
 * having completed and the player being logged in. Otherwise the Graph calls answer with an error,
 * which the callbacks only log.
 */
using System;
using UnityEngine;
using Facebook.Unity;

public class FaceBookManager : MonoBehaviour
{
	static FaceBookManager instance;
	string appLink = "https://play.google.com/store/apps/details?id=com.example.match3puzzle";

	public bool IsLoggedIn { get; set; }
	public string ProfileName;
	public Sprite ProfilePic;

	// Made on first use (GUIEvents.Awake) and kept across scenes.
	public static FaceBookManager Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject ("FaceBookManager");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<FaceBookManager> ();
			}
			return instance;
		}
	}

	public void InitFB ()
	{
		if (!FB.IsInitialized) {
			FB.Init ();
		}
	}

	public void GetProfile ()
	{
		FB.API ("/me?fields=id,name", HttpMethod.GET, ProfileCallBack);
		FB.API ("/me/picture?type=square&height=128&width=128", HttpMethod.GET, PictureCallBack);
	}

	void ProfileCallBack (IGraphResult result)
	{
		if (result.Error != null) {
			Debug.Log (result.Error);
			return;
		}
		// Concatenating with "" turns a null value into text instead of a null reference. A
		// missing key still throws from the dictionary indexer.
		ProfileName = "" + result.ResultDictionary ["name"];
		PlayerPrefs.SetString ("UserName", "" + result.ResultDictionary ["id"]);
	}

	void PictureCallBack (IGraphResult result)
	{
		if (result.Error != null || result.Texture == null) {
			Debug.Log ("Profile picture: " + result.Error);
			return;
		}
		Texture2D tex = result.Texture;
		// The sprite covers the whole received texture, with a centred pivot.
		ProfilePic = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
	}

	public void Share ()
	{
		FB.ShareLink (new Uri (appLink), "Come and play", "Match the gems with me!", null, null);
	}

	public void Invite ()
	{
		FB.AppRequest ("Come and play with me!", null, null, null, null, "", "Invite friends", null);
	}

	public void ShareWithFrind ()
	{
		FB.FeedShare ("", new Uri (appLink), "Come and play", "", "Match the gems with me!", null, "", null);
	}

	public void CallFBLogout ()
	{
		FB.LogOut ();
		// The cached name and picture are cleared as well, so no stale profile remains after
		// logout.
		IsLoggedIn = false;
		ProfileName = null;
		ProfilePic = null;
	}
}
