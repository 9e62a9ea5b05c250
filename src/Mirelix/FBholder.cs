/*
 * Signs the player in to Facebook through the Facebook Unity SDK, loads the player's and friends'
 * profiles, photos, app requests and leaderboard scores, and hands the results to ProfilesHolder.
 * It also sends and reads "life" app requests, shares links and bakes challenge and celebration
 * images from photos and font glyphs. Each loading step is a TweenSeq chain of attempts that
 * passes a callBack along, and the steps share the temp fields that earlier steps fill.
 * LoadAllFBData runs those steps in a fixed order after each successful login, and SyncData
 * repeats it on a timer. fbState records whether a login or a load is in progress.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mirelix
{
    public class FBholder : MonoBehaviour
    {
        public static FBholder Instance = null;

		/// <summary>
		/// Stored in PlayerPrefs as 1 or 0. The getter first writes 0 when the key is missing, so
		/// the first read returns false and the key exists from then on.
		/// </summary>
		public static bool LastSessionLogined
		{
			get
			{
				if(!PlayerPrefs.HasKey("_fblastlogined_"))  PlayerPrefs.SetInt("_fblastlogined_", 0);
				return PlayerPrefs.GetInt("_fblastlogined_") > 0;
			}
			set
			{
				PlayerPrefs.SetInt("_fblastlogined_", (value ? 1: 0));
			}
		}

        /// <summary>
        /// When set, successful steps and cache decisions are logged. Some errors are logged
        /// whether or not this is set.
        /// </summary>
        [Header("Debug", order = 1)]
        public bool debugLogin = true;
        /// <summary>
        /// When set, Start logs Application.persistentDataPath.
        /// </summary>
        public bool debugCacheLoad = true;

        /// <summary>
        /// Chooses which LoadAllFBData chain runs. Friends queries friends' scores, World also
        /// queries the global top list, and any other value loads no scores and does not save the
        /// player's form.
        /// </summary>
        [Header("Your challenge type (None, Friends, World)", order = 1)]
        public LeaderBoardType leaderBoardType = LeaderBoardType.None;
        /// <summary>
        /// Number of leaders requested. Both leaderboard queries clamp it to 1..10, so 0 becomes 1
        /// and 25 becomes 10.
        /// </summary>
        public int maxLeadersCount = 5;

        [Header("LeaderBoard settings", order = 1)]
        public LeaderBoard leaderBoard;

        [Header("BackGrounds, and fonts for baking images", order = 1)]
        public Texture2D challengeBackGround;
        public Texture2D celebrateBackGround;
        public Font scoresFont;
        public Font levelFont;
        public Font defaultFont;

        /// <summary>
        /// When true, a successful login starts SyncData, which reloads everything periodically.
        /// Setting it false ends that loop after its current wait.
        /// </summary>
        [Header("Auto update apprequests (gift) and scores", order = 1)]
        public bool syncData = true;    
        /// <summary>
        /// Seconds between periodic reloads. SyncData raises values below 60 to 60 when it starts.
        /// </summary>
        public int updateTime = 240;

        /// <summary>
        /// Shared by all instances. It is Login while the login dialog is pending, LoadData while
        /// LoadAllFBData runs, and Free otherwise.
        /// </summary>
        public static FBState fbState;

        /// <summary>
        /// Raised after every login result, including each retry, with FB.IsLoggedIn and the
        /// result's error string (null on success).
        /// </summary>
        public static Action<bool, string> LoginEvent;
        public static Action LogoutEvent;

        List<string> permissions;

        /// <summary>
        /// Profile being assembled by the current load. GetPlayerTextInfo replaces it, and the
        /// photo, app request, friends and leaderboard steps read its ID and validity.
        /// </summary>
        SocialPlayer tempPlayerProfile;
        /// <summary>
        /// Remaining automatic login retries. FBlogin counts it down on each failed result and sets
        /// it back to 10 once it has reached zero.
        /// </summary>
        private int loginTryCount = 10;

		#region go ->fb_req->sp temp
		/// <summary>
		/// Attempt counts: how many tries each TweenSeq chain queues for one kind of request. An
		/// attempt after a success completes at once without a request.
		/// </summary>
		private int getPlayerInfoTryCount = 10;
		private int getFriendTryCount = 10;
		private int getGlobPhotoTryCount = 10;

		/// <summary>
		/// Incoming requests split by their data tag. Both are null until a fetch succeeds, which
		/// is how attempts and AddFriendsToCache tell whether one did.
		/// </summary>
		List<AppRequest> askForLifeRequests;
		List<AppRequest> sendedLifeRequests;


		/// <summary>
		/// Friends list from the last successful fetch, or null when the fetch failed or has not
		/// yet run.
		/// </summary>
		List<SocialFriend> tempFriendsProfiles;
		/// <summary>
		/// Leaderboard results keyed by friend ID, used to copy scores onto tempFriendsProfiles.
		/// Null means no result yet.
		/// </summary>
		static Dictionary<string, SocialFriend> tempIdToFriendsLeaderBoard = null;
		public Dictionary<string, SocialFriend> IdToGlobalUserLeaderBoard = null;

		/// <summary>
		/// Filled only by the invitable friends chain, which LoadAllFBData does not run.
		/// </summary>
		List<SocialFriend> invFriendsProfiles;
		#endregion

		#region Textures
		/// <summary>
		/// preChallengeTexture holds the background with the player's photo and is reused between
		/// challenges. Its name records the player ID it was drawn for.
		/// </summary>
		Texture2D preChallengeTexture = null;
        Texture2D challengeTexture = null;
        Texture2D celebrateTexture = null;
		#endregion

		#region start
		/// <summary>
		/// The first FBholder becomes Instance, and a later one destroys its own GameObject.
		/// Initialize runs in both cases.
		/// </summary>
		private void Awake()
        {
            if (Instance != null) Destroy(this.gameObject);
            else Instance = this;

            Initialize();
        }

        void Start()
        {
			// Loads the player's profile from the local cache before any network data arrives.
			ProfilesHolder.SetCachedPlayerProfile();

			if (debugCacheLoad) Debug.Log(Application.persistentDataPath);
        }

		/// <summary>
		/// Runs the whole load as one TweenSeq. Each step receives a callBack and finishes by
		/// invoking it. The order matters: the photo lookup needs the ID from the text info,
		/// friends' photos and scores need the friend list, and AddFriendsToCache needs the scores.
		/// completeCallBack runs only in the final step, after fbState returns to Free.
		/// </summary>
		void LoadAllFBData(System.Action completeCallBack)
		{
			fbState = FBState.LoadData;
			TweenSeq ts = new TweenSeq();

			// The Friends chain: profile, photo, friends, photos, requests, friends' scores,
			// cache, then uploading the player's form to the leaderboard.
			if (leaderBoardType == LeaderBoardType.Friends)
			{
				ts.Add((callBack) =>
				{
					GetPlayerTextInfo(callBack);
				});

				ts.Add((callBack) =>
				{
					GetPlayerPhoto(callBack);
				});

				ts.Add((callBack) =>
				{
					GetFriendsTextInfo(callBack);
				});

				ts.Add((callBack) =>
				{
					GetFriendsPhotos(callBack);
				});

				ts.Add((callBack) =>
				{
					GetAppRequests(callBack);
				});

				ts.Add((callBack) =>
				{
					QueryFriendsLeaderBoardScores(callBack);
				});

				ts.Add((callBack) =>
				{			
					AddFriendsToCache(); 
					if (callBack != null) callBack();
				});

				ts.Add((callBack) =>
				{
					// PlayerProfile is read at this point, after GetPlayerPhoto has had the chance
					// to store the fresh profile with SetFBPlayerProfile.
					SocialPlayer sp = ProfilesHolder.PlayerProfile;

					leaderBoard.SavePlayerForm(sp.ID, sp.FirstName, sp.LastName, sp.LevelsScores, sp.FullScore, sp.TextureBytes, (b, t) =>
					{
						if (callBack != null) callBack();
					});
				});

				ts.Add((callBack) =>
				{
					fbState = FBState.Free;
					if (completeCallBack != null) completeCallBack();
					if (callBack != null) callBack();
				});
				ts.Start();

			}
			else if (leaderBoardType == LeaderBoardType.World)
			{
				ts.Add((callBack) =>
				{
					GetPlayerTextInfo(callBack);
				});

				ts.Add((callBack) =>
				{
					GetPlayerPhoto(callBack);
				});

				ts.Add((callBack) =>
				{
					GetFriendsTextInfo(callBack);
				});

				ts.Add((callBack) =>
				{
					GetFriendsPhotos(callBack);
				});

				ts.Add((callBack) =>
				{
					GetAppRequests(callBack);
				});

				ts.Add((callBack) =>
				{
					QueryFriendsLeaderBoardScores(callBack);
				});

				ts.Add((callBack) =>
				{			
					AddFriendsToCache();
					if (callBack != null) callBack();
				});

				ts.Add((callBack) =>
				{
					SocialPlayer sp = ProfilesHolder.PlayerProfile;

					leaderBoard.SavePlayerForm(sp.ID, sp.FirstName, sp.LastName, sp.LevelsScores, sp.FullScore, sp.TextureBytes, (b, t) =>
					{
						if (callBack != null) callBack();
					});
				});

				ts.Add((callBack) =>
				{
					QueryGlobalLeaderBoard(callBack);
				});

				ts.Add((callBack) =>
				{		
					AddGlobalUsersToCache();
					fbState = FBState.Free;
					if (completeCallBack != null) completeCallBack();
					if (callBack != null) callBack();
				});

				ts.Start();
			}
			else
			{
				ts.Add((callBack) =>
				{
					GetPlayerTextInfo(callBack);
				});

				ts.Add((callBack) =>
				{
					GetPlayerPhoto(callBack);
				});

				ts.Add((callBack) =>
				{
					GetFriendsTextInfo(callBack);
				});

				ts.Add((callBack) =>
				{
					GetFriendsPhotos(callBack);
				});

				ts.Add((callBack) =>
				{
					GetAppRequests(callBack);
				});

				ts.Add((callBack) =>
				{		
					AddFriendsToCache(); 
					if (callBack != null) callBack();
				});

				ts.Add((callBack) =>
				{
					fbState = FBState.Free;
					if (completeCallBack != null) completeCallBack();
					if (callBack != null) callBack();
				});
				ts.Start();

			}
		} 
		#endregion

		#region init and login
		/// <summary>
		/// FB.Init takes two callbacks. The first activates app events once initialization
		/// succeeds. The second pauses scaled game time (timeScale 0) while the SDK hides Unity,
		/// for example behind a Facebook dialog, and restores it to 1 afterwards.
		/// </summary>
		public void Initialize()
        {
			Debug.Log("FB Initialize");

            if (!FB.IsInitialized)
            {
                FB.Init(() =>
                {
                    if (FB.IsInitialized)
                    {
                        Debug.Log("Facebook SDK is initialized");
                        // Signal an app activation App Event
                        FB.ActivateApp();
                    }
                    else
                    {
                        Debug.Log("Failed to Initialize Facebook SDK");
                    }
                }, (bool isUnityShown) => 
				{
                    if (!isUnityShown) Time.timeScale = 0;
                    else Time.timeScale = 1;
                });
            }
            else
            {
                // Already initialized, signal an app activation App Event
                FB.ActivateApp();
            }
        }
	
        /// <summary>
        /// Without network reachability the method returns before changing fbState and before
        /// raising LoginEvent.
        /// </summary>
        public void FBlogin()
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Error. Check internet connection!");
                return;
            }

            fbState = FBState.Login;

            // Read permissions requested: the public profile plus friends who also use the app.
            permissions = new List<string>() { "public_profile", "user_friends" };

            FB.LogInWithReadPermissions(permissions, result =>
            {
                fbState = FBState.Free;

                // On success a fresh tempPlayerProfile is created and the session flag is saved.
                // LoadAllFBData then runs, and SyncData starts only after that first load
                // completes.
                if (FB.IsLoggedIn)
                {
                    tempPlayerProfile = new SocialPlayer();
                    if(debugLogin) Debug.Log("facebook is logged in, app token :" + AccessToken.CurrentAccessToken.TokenString);
					LastSessionLogined = true;

					LoadAllFBData(() => { if (syncData) StartCoroutine(SyncData()); });
				}
                else
                {
                    Debug.Log("facebook is not logged in, loginTryCount : " + loginTryCount);
                    if (result.Error != null)  Debug.Log(result.Error);     
                    // With loginTryCount at 10, the post-decrement gives 10 further attempts
                    // before the count is reset to 10.
                    if(loginTryCount-- > 0) FBlogin(); else loginTryCount = 10;
                }

                if (LoginEvent != null) LoginEvent(IsLogined, result.Error);
            });

            // Runs as soon as the login request is issued, not when its result arrives. It forces
            // CreateChallengeTexture to rebuild the player's base image.
            preChallengeTexture = null;
        }

        /// <summary>
        /// Raises LogoutEvent immediately, then waits for the SDK to report logged out before
        /// logging the state.
        /// </summary>
        public void FBlogOut()
        {
            FB.LogOut();
			LastSessionLogined = false;

			if (LogoutEvent != null) LogoutEvent();

            StartCoroutine(WaitLogOut(() =>
            {
                Debug.Log("IsLogined: " + IsLogined);
            } ));
        }

        /// <summary>
        /// Same as FBlogOut, but it does not raise LogoutEvent. Instead it calls logOutCallBack
        /// once FB.IsLoggedIn turns false.
        /// </summary>
        public void FBlogOut(System.Action logOutCallBack)
        {
			FB.LogOut();
			LastSessionLogined = false;

			StartCoroutine(WaitLogOut(() =>
			{
				Debug.Log("IsLogined: " + IsLogined);
				if (logOutCallBack != null) logOutCallBack();
			} ));
		}

		/// <summary>
		/// Polls once per frame, so the callback can run in the same frame if the SDK already
		/// reports logged out.
		/// </summary>
		IEnumerator WaitLogOut(System.Action logOutCallBack)
		{
			while (IsLogined) yield return null;
			if (logOutCallBack != null) logOutCallBack();
		}

		#endregion

		#region Profiles API
		/// <summary>
		/// Check if user is logined
		/// </summary>
		public static bool IsLogined { get { return FB.IsLoggedIn; } }

        /// <summary>
        /// Starts from an empty profile and queues getPlayerInfoTryCount attempts, then a final
        /// step that reports completion. With the default of 10, at most 10 Graph requests are
        /// made, and the attempts after the first success return without one.
        /// </summary>
        public void GetPlayerTextInfo(System.Action completeCallBack)
        {
			tempPlayerProfile = new SocialPlayer();

            TweenSeq ts = new TweenSeq();

            for (int i = 0; i < getPlayerInfoTryCount; i++)
            {
                ts.Add((callBack) =>
                {
                    TryGetPlayerTextInfo(callBack);
                });
            }

            ts.Add((callBack) =>
            {
                if (completeCallBack != null) completeCallBack();
            });

            ts.Start();
        }

        /// <summary>
        /// IsIdFailed decides whether a request is needed, so once an ID has been stored the
        /// remaining queued attempts finish immediately.
        /// </summary>
        public void TryGetPlayerTextInfo(System.Action completeCallBack)
        {
            if (tempPlayerProfile.IsIdFailed())
            {
               if (debugLogin) Debug.Log("Try to get player text info...");

                FB.API("/me?fields=first_name,last_name,id", HttpMethod.GET, result =>
                {
                    if (result.Error != null)
                    {
                            Debug.Log(result.Error);
                    }
                    else
                    {
                       
                        string fn = (string)result.ResultDictionary["first_name"];
                        string ln = (string)result.ResultDictionary["last_name"];
                        string id = (string)result.ResultDictionary["id"];
                            
                        if (debugLogin) Debug.Log("Player text info received. PlayerName: " + fn + " " + ln + " ; playerID: " + id);

						// The profile is rebuilt with only ID and names, and its photo, scores and
						// texture bytes are left null for the photo step to fill.
						tempPlayerProfile = new SocialPlayer(id, fn, ln, null, null, null);
                    }

                    if (completeCallBack != null) completeCallBack();
                });
            }
            else
            {
                if (completeCallBack != null) completeCallBack();
            }
        }

        /// <summary>
        /// Reuses a cached photo that is younger than 24 hours. Otherwise it retries the download
        /// up to getPlayerInfoTryCount times. When every attempt fails it falls back to the older
        /// cached texture, if one exists. In each case the profile goes to ProfilesHolder only if
        /// it is valid.
        /// </summary>
        public void GetPlayerPhoto(System.Action completeCallBack)
        {
			// Without an ID from GetPlayerTextInfo there is nothing to look up, so the step
			// completes at once.
			if (tempPlayerProfile.IsIdFailed())
			{
			    if (completeCallBack != null) completeCallBack();
				return;
			}

			SocialPlayer sp = ProfilesHolder.GetPlayerProfile(tempPlayerProfile.ID);
			// sp is the locally cached profile for this ID. Its texture is both the fast path and
			// the fallback.
			var tex = sp != null ? sp.fSprite.texture : null;

			if (tex != null && sp.LastUpdatePhotoTimeSpan < new TimeSpan(24, 0, 0))
			{
				if (debugLogin) Debug.Log(sp.FirstName + " cache PHOTO is valid, timespan: " + sp.LastUpdatePhotoTimeSpan);
				// The false flag marks a reused cached texture, in contrast to the true passed for
				// freshly downloaded photos.
				tempPlayerProfile.SetTexture(tex, false);

				if (tempPlayerProfile.IsValid()) ProfilesHolder.SetFBPlayerProfile(tempPlayerProfile);
				if (completeCallBack != null) completeCallBack();
				return;
			}

			TweenSeq ts = new TweenSeq();

            for (int i = 0; i < getPlayerInfoTryCount; i++)
            {
                ts.Add((callBack) =>
                {
                    TryGetPlayerPhoto(callBack);
                });
            }

            ts.Add((callBack) =>
            {
				// A stale cache entry, for example 30 hours old, is used only when the fresh
				// download left no texture bytes.
				if (tempPlayerProfile.IsTextureBytesFailed() && tex != null) tempPlayerProfile.SetTexture(tex, false);
				if (tempPlayerProfile.IsValid()) ProfilesHolder.SetFBPlayerProfile(tempPlayerProfile);
				if (completeCallBack != null) completeCallBack();
            });

            ts.Start();
        }

        /// <summary>
        /// Requests a 32×32 square profile picture. A result without a texture leaves the profile
        /// unchanged, so the next queued attempt tries again.
        /// </summary>
        public void TryGetPlayerPhoto(System.Action completeCallBack)
        {		
            if (tempPlayerProfile.IsTextureBytesFailed())
            {
				if (debugLogin) Debug.Log("Try to get player photo...");

				FB.API("/me/picture?type=square&height=32&width=32", HttpMethod.GET, result =>
				{
					if (result.Texture != null)
					{
						if (debugLogin) Debug.Log("Player photo received. ");
						tempPlayerProfile.SetTexture(result.Texture, true);
					}
					else
					{
						Debug.Log("NO player photo, new query: ....");
					}

				    if (completeCallBack != null) completeCallBack();
				});
			}
            else
            {
                if (completeCallBack != null) completeCallBack();
            }
        }
        #endregion

        #region Profiles

        /// <summary>
        /// Needs a valid player profile. Both lists are reset to null so the attempts fetch again.
        /// The lists are handed to ProfilesHolder only when one fetch succeeded, because that is
        /// the only case that makes both lists non-null.
        /// </summary>
        public void GetAppRequests(System.Action completeCallBack)
        {
            if(!tempPlayerProfile.IsValid())
            {
                if (completeCallBack != null) completeCallBack();
                return;
            }

            askForLifeRequests = null; 
            sendedLifeRequests = null;

            TweenSeq ts = new TweenSeq();

            for (int i = 0; i < getPlayerInfoTryCount; i++)
            {
                ts.Add((callBack) =>
                {
                    TryGetAppRequests(callBack);
                });
            }

            ts.Add((callBack) =>
            {
                if(askForLifeRequests != null && sendedLifeRequests != null) ProfilesHolder.SetAskSendLifeRequests(askForLifeRequests, sendedLifeRequests);
                if (completeCallBack != null) completeCallBack();
            });

            ts.Start();
        }

        /// <summary>
        /// Parses the raw Graph response with MiniJSON and sorts each request by its data string.
        /// The two tags are the data strings that AskRequestForLife and SendLifeRequest attach. A
        /// request that carries neither tag is deleted through AppRequest.Delete.
        /// </summary>
        private void TryGetAppRequests(System.Action completeCallBack)
        {
            if (askForLifeRequests == null || sendedLifeRequests == null)
            {             
                if (debugLogin) Debug.Log("Try to get app requests...");

                FB.API("/me/apprequests", HttpMethod.GET, result =>
                {
                    if (result.Error == null)
                    {
                        askForLifeRequests = new List<AppRequest>();
                        sendedLifeRequests = new List<AppRequest>();

                        if(debugLogin) Debug.Log("App requests received.");

                        Dictionary<string, object> dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                        List<object> dataList = dict["data"] as List<object>;

                        for (int i = 0; i < dataList.Count; i++)
                        {
                            var appRequest = new AppRequest(dataList[i] as Dictionary<string, object>);

                            // The ask tag is checked first, so a request whose data contained both
                            // tags would count as an ask.
                            if (appRequest.data.Contains("asklife111"))
                            {
                                askForLifeRequests.Add(appRequest);
                                if (debugLogin) Debug.Log("ask for life request:  " + appRequest.ToString());
                            }
                            else if (appRequest.data.Contains("sendlife222"))
                            {
                                sendedLifeRequests.Add(appRequest);
                                if (debugLogin) Debug.Log("send life request:  " + appRequest.ToString());
                            }
                            else
                            {
                                if (debugLogin) Debug.Log("Delete unknown apprequest: " + appRequest.ToString());
                                appRequest.Delete();
                            }
                        }                      
                    }
                    else
                    {
                        if (debugLogin) Debug.Log("Get AppRequests error: " + result.Error);
                    }
                    
                    if (completeCallBack != null) completeCallBack();
                });
            }
            else
            {
                if (completeCallBack != null) completeCallBack();
            }
        }

        /// <summary>
        /// The delete is sent as a GET carrying method=delete in the query. The local function
        /// reports true on success and false when the Graph result has an error.
        /// </summary>
        public void DeleteAppRequest(string requestID, Action<bool> completeCallBack)
        {
            FB.API("/" + requestID + "?method=delete", HttpMethod.GET, DelRequestCalllback);

            void DelRequestCalllback(IGraphResult result)
            {
                if(result.Error != null)
                {                
                    Debug.Log("DelRequestCalllback error" + result.Error);

                    if (completeCallBack != null) completeCallBack(false);
                    return;
                }

                Debug.Log("DelRequestCalllback success" + result.RawResult);

                if (completeCallBack != null) completeCallBack(true);
            }
        }

		/// <summary>
		/// Opens the app request dialog with the friend's ID as the only suggested recipient. Its
		/// data string matches neither tag that TryGetAppRequests recognises, so that method treats
		/// such a request as unknown. The callback gets false on cancel or error, true otherwise.
		/// </summary>
		public void InviteRequestFriend(SocialProfile friend, System.Action<bool> inviteCallBack)
		{
			Debug.Log("Invite : " + friend.ID);

			string message = "You should really try this game.";
			List<string> filters = new List<string>{ friend.ID}; //suggested friends
			string data = "data";
			string title = "Check Snow Game!";

			FB.AppRequest(message,
				filters,
				null,
				null,
				null,
				data,
				title,
				result =>
				{
					if (result.Cancelled)
					{
						Debug.Log("invite cancelled");
						if (inviteCallBack != null) inviteCallBack(false);
					}
					else if (!String.IsNullOrEmpty(result.Error))
					{
						Debug.Log("error in invite: " + result.Error);
						if (inviteCallBack != null) inviteCallBack(false);
					}
					else
					{
						Debug.Log("invite was sucesfull: " + result.RawResult);
						if (inviteCallBack != null) inviteCallBack(true);
					}
				});
		}

        [Obsolete("This method is obsolete. Facebook not support AppInvite.", false)]
        public void InviteFriends()
        {
        
        }

        /// <summary>
        /// Clears the previous list so the attempts fetch again. A missing or invalid player
        /// profile skips the step and leaves the list null, and the later photo, score and cache
        /// steps treat null as no friends.
        /// </summary>
        private void GetFriendsTextInfo(System.Action completeCallBack)
        {
            tempFriendsProfiles = null; 

			if (!tempPlayerProfile.IsValid())
			{
		       if (completeCallBack != null) completeCallBack();
				return;
			}

			TweenSeq ts = new TweenSeq();

			for (int i = 0; i < getFriendTryCount; i++)
			{
				ts.Add((callBack) =>
				{
					TryGetFriendsTextInfo(callBack);
				});
			}

			ts.Add((callBack) =>
			{
				if (completeCallBack != null) completeCallBack();
				if (callBack != null) callBack();
			});

			ts.Start();
		}

        /// <summary>
        /// Reads at most 50 friends from one page of /me/friends and requests no further pages.
        /// Each friend is marked as a game friend with no photo yet.
        /// </summary>
        private void TryGetFriendsTextInfo(System.Action completeCallBack)
        {
            if (tempFriendsProfiles == null)
			{
					if (debugLogin) Debug.Log("Try to get game friends text info ...");

					FB.API("/me/friends?limit=50&fields=id,first_name,last_name", HttpMethod.GET, result =>
					{
						if (result.Error == null)
						{
							// A new list is created only on success, so a failed attempt leaves it
							// null and the next attempt retries.
							tempFriendsProfiles = new List<SocialFriend>();
							IDictionary<string, object> resultDictionary = result.ResultDictionary;
							List <object> friendsGameList = (List<object>)resultDictionary["data"];

							if (debugLogin) Debug.Log("FriendsTextInfo received, friends count: " + friendsGameList.Count);

							foreach (object friendObj in friendsGameList)
							{
								var friendDict = (Dictionary<string, object>)friendObj;
								
								string fID = friendDict["id"].ToString();
								string fFirstName = friendDict["first_name"].ToString();
								string fLastName = friendDict["last_name"].ToString();

								if (debugLogin) Debug.Log(fFirstName + " " + fLastName + " : " + fID);

								SocialFriend fp = new SocialFriend(fID, fFirstName, fLastName, null, isGameFriend: true, textureBytes: null);
								tempFriendsProfiles.Add(fp);
							}
						}
						else
						{
							if (debugLogin) Debug.Log("FriendsTextInfo not receved,  error: " + result.Error);
						}

						if (completeCallBack != null) completeCallBack();
					});
			}
            else
            {
                if (completeCallBack != null) completeCallBack();
            }
        }

        /// <summary>
        /// Queues one photo step per friend, so photos are fetched one friend after another rather
        /// than in parallel.
        /// </summary>
        private void GetFriendsPhotos(System.Action completeCallBack)
        {
            if (tempFriendsProfiles.IsNullOrEmpty())
            {
                if (completeCallBack != null) completeCallBack();
                return;
            }

            TweenSeq ts = new TweenSeq();

            foreach (var item in tempFriendsProfiles)
            {
                ts.Add((callBack) =>
                {
                    GetFriendPhoto(item, callBack);          
                });
            }

            ts.Add((callBack) =>
            {
                if (completeCallBack != null) completeCallBack();
                if (callBack != null) callBack();
            });

            ts.Start();
        }

        /// <summary>
        /// Uses the same rule as the player's photo: a cached texture younger than 24 hours is
        /// reused, otherwise up to getFriendTryCount downloads are tried, with the stale cached
        /// texture as the last resort.
        /// </summary>
        private void GetFriendPhoto(SocialFriend friend, System.Action completeCallBack)
        {
			if (friend.IsIdFailed())
			{
				if (completeCallBack != null) completeCallBack();
				return;
			}

			SocialFriend tmpProf = ProfilesHolder.GetFriendProfile(friend.ID);
			var tex = tmpProf != null ? tmpProf.fSprite.texture : null;

			if (tex != null && tmpProf.LastUpdatePhotoTimeSpan < new TimeSpan(24, 0, 0))
			{
				if (debugLogin) Debug.Log(tmpProf.FirstName + " cache PHOTO is valid, timespan: " + tmpProf.LastUpdatePhotoTimeSpan);
				friend.SetTexture(tex, false);
				if (completeCallBack != null) completeCallBack();
				return;
			}
			else
			{
				if (tmpProf != null && debugLogin) Debug.Log(tmpProf.FirstName + " cache PHOTO is not valid, timespan: " + tmpProf.LastUpdatePhotoTimeSpan);
			}

			TweenSeq ts = new TweenSeq();

            for (int i = 0; i < getFriendTryCount; i++)
            {
                ts.Add((callBack) =>
                {
                    TryGetFriendPhoto(friend, callBack);
                });
            }

            ts.Add((callBack) =>
            {
				if (friend.IsTextureBytesFailed() && tex != null) friend.SetTexture(tex, false);
				if (completeCallBack != null) completeCallBack();
				if (callBack != null) callBack();
            });

            ts.Start();
        }

        /// <summary>
        /// Requests a 64×64 square picture for this friend's ID. On an error the profile keeps
        /// failing IsTextureBytesFailed, so the next queued attempt requests the picture again.
        /// </summary>
        private void TryGetFriendPhoto(SocialFriend friend, System.Action completeCallBack)
        {
            if (friend.IsTextureBytesFailed())
            {
				if (debugLogin) Debug.Log("Try to get friend photo " + friend.FirstName);

				FB.API(friend.ID + "/picture?type=square&height=64&width=64", HttpMethod.GET, result =>
				{
					if (result.Error == null)
					{
						if (debugLogin) Debug.Log("Friend photo received, add photo to friend profile: " + friend.FirstName);
						friend.SetTexture(result.Texture, true);
					}
					else
					{
						Debug.Log("Get friend photo error: " + result.Error + " ; " + friend.FirstName + " : " + friend.ID );
					}

					if (completeCallBack != null) completeCallBack();
				});
			}
            else
            {
                if (completeCallBack != null) completeCallBack();
            }
        }

        /// <summary>
        /// The static result is cleared first, so AddFriendsToCache sees only this load's scores.
        /// The step is skipped when the profile is invalid or no LeaderBoard is assigned.
        /// </summary>
        public void QueryFriendsLeaderBoardScores(System.Action completeCallBack)
        {
            tempIdToFriendsLeaderBoard = null;

			if (!tempPlayerProfile.IsValid()||leaderBoard==null)
			{
		        if (completeCallBack != null) completeCallBack();
				return;
			}

			TweenSeq ts = new TweenSeq();

			for (int i = 0; i < getFriendTryCount; i++)
			{
				ts.Add((callBack) =>
				{
					TryQueryFriendsLeaderBoardScores(callBack);
				});
			}

			ts.Add((callBack) =>
			{
				if (completeCallBack != null) completeCallBack();
				if (callBack != null) callBack();
			});

			ts.Start();
		}

        /// <summary>
        /// The level window starts at the player's passed level, raised to at least 1, with
        /// maxLevel and count equal to it. For PassedLevel 0 all three are 1, and for 7 all three
        /// are 7.
        /// </summary>
        private void TryQueryFriendsLeaderBoardScores(System.Action completeCallBack)
        {
			int currentLevel = ProfilesHolder.PlayerProfile.PassedLevel;
			currentLevel = currentLevel <= 0 ? 1 : currentLevel;
			int maxLevel = currentLevel;
			int count = currentLevel;
			int CountTop = Mathf.Clamp(maxLeadersCount, 1, 10);

			Debug.Log("A"+currentLevel);
			Debug.Log("B"+maxLevel);
			Debug.Log("C"+count);
			Debug.Log("Count" +CountTop);

			if (tempIdToFriendsLeaderBoard == null)
			{
				// tempFriendsProfiles is passed as it stands, so it may be null when the friends
				// fetch failed. A null result leaves the dictionary null and lets the next attempt
				// query again.
				leaderBoard.GetScores(CountTop, tempFriendsProfiles, currentLevel, maxLevel, count, (
					Dictionary<string, SocialFriend> result) =>
				{
					tempIdToFriendsLeaderBoard = result;
					if (completeCallBack != null) completeCallBack();
				});
			}
			else
			{
				if (completeCallBack != null) completeCallBack();
			}
        }

        /// <summary>
        /// Copies each friend's level scores from the leaderboard result, matched by ID, then
        /// stores every friend in ProfilesHolder, whether or not it had scores.
        /// </summary>
        private void AddFriendsToCache()
        {
            if (tempFriendsProfiles == null || tempFriendsProfiles.Count == 0) return;

			bool isLeader = tempIdToFriendsLeaderBoard != null;

            foreach (var fp in tempFriendsProfiles)
            {
                if (isLeader && tempIdToFriendsLeaderBoard.ContainsKey(fp.ID)) fp.SetScores(tempIdToFriendsLeaderBoard[fp.ID].LevelsScores);
				ProfilesHolder.AddFbFriend(fp);
            }

			// GetAppRequests ran before the first login's friends were cached: match the requests to them now.
			if (askForLifeRequests != null && sendedLifeRequests != null) ProfilesHolder.SetAskSendLifeRequests(askForLifeRequests, sendedLifeRequests);

		    if (debugLogin) Debug.Log("Friend list complete");
		}

		/// <summary>
		/// Mirrors QueryFriendsLeaderBoardScores for the global top list. It uses
		/// getGlobPhotoTryCount as its attempt count and clears IdToGlobalUserLeaderBoard first.
		/// </summary>
		public void QueryGlobalLeaderBoard(System.Action completeCallBack)
		{
			IdToGlobalUserLeaderBoard = null;

			if (!tempPlayerProfile.IsValid()||leaderBoard==null)
		{
				if (completeCallBack != null) completeCallBack();
				return;
			}

			TweenSeq ts = new TweenSeq();

			for (int i = 0; i < getGlobPhotoTryCount; i++)
			{
				ts.Add((callBack) =>
				{
					TryQueryGlobalLeaderBoard(callBack);
				});
			}

			ts.Add((callBack) =>
			{
				if (completeCallBack != null) completeCallBack();
				if (callBack != null) callBack();
			});

			ts.Start();
		}

        /// <summary>
        /// Uses the same level window and leader count as the friends query, but calls GetTopRated,
        /// which takes no friend list.
        /// </summary>
        private void TryQueryGlobalLeaderBoard(System.Action completeCallBack)
        {

			int currentLevel = ProfilesHolder.PlayerProfile.PassedLevel;
			currentLevel = currentLevel <= 0 ? 1 : currentLevel;
			int maxLevel = currentLevel;
			int count = currentLevel;
			int CountTop = Mathf.Clamp(maxLeadersCount, 1, 10);

			if (IdToGlobalUserLeaderBoard == null)
			{
				if (debugLogin) Debug.Log("Try to get scores");
				leaderBoard.GetTopRated(CountTop, currentLevel, maxLevel, count, (
					Dictionary<string, SocialFriend> result) =>
				{
					Debug.Log("I M Call");
				    IdToGlobalUserLeaderBoard = result;
					if (completeCallBack != null) completeCallBack();
				});
			}
			else
			{
				if (completeCallBack != null) completeCallBack();
			}
		}

		/// <summary>
		/// Global leaders are marked updated and stored through AddFbFriend, the same call used for
		/// friends.
		/// </summary>
		private void AddGlobalUsersToCache()
		{
			if (IdToGlobalUserLeaderBoard == null || IdToGlobalUserLeaderBoard.Count == 0) return;

			foreach (var kv in IdToGlobalUserLeaderBoard)
			{
				kv.Value.SetUpdated(true, true);
				ProfilesHolder.AddFbFriend(kv.Value);
			}

			if (debugLogin) Debug.Log("Friend list complete");
		}
		#endregion

		#region unuse code
		/// <summary>
		/// Builds a list of invitable friends, each with a 130×130 picture URL, and fetches its
		/// photos through WWW instead of the Graph API. The result goes into invFriendsProfiles,
		/// which AddInvFriendsToCache copies to ProfilesHolder.
		/// </summary>
		public void GetInvFriendsTextInfo(System.Action completeCallBack)
		{
			invFriendsProfiles = null;

			if (!tempPlayerProfile.IsValid())
			{
				if (completeCallBack != null) completeCallBack();
				return;
			}

			TweenSeq ts = new TweenSeq();

			for (int i = 0; i < getFriendTryCount; i++)
			{
				ts.Add((callBack) =>
				{
					TryGetInvFriendsTextInfo(callBack);
				});
			}

			ts.Add((callBack) =>
			{
				if (completeCallBack != null) completeCallBack();
				if (callBack != null) callBack();
			});

			ts.Start();
		}

		public void TryGetInvFriendsTextInfo(System.Action completeCallBack)
		{
			if (invFriendsProfiles == null)
			{
				if (debugLogin) Debug.Log("Try to get invitable friends text info...");

				string picString = "/me/invitable_friends?limit=50&fields=id,first_name,last_name,picture.width(130).height(130).type(normal)";

				FB.API(picString, HttpMethod.GET, result =>
				{
					if (result.Error == null)
					{
						invFriendsProfiles = new List<SocialFriend>();
						IDictionary<string, object> resultDictionary = result.ResultDictionary;
						List <object> friends = (List<object>)resultDictionary["data"];

						if (debugLogin) Debug.Log("Invitable friends textinfo received, friends count: " + friends.Count);

						foreach (object friend in friends)
						{
							var friendDict = (Dictionary<string, object>)friend;
							// The picture URL is nested as picture, then data, then url in each
							// friend entry.
							var pDataDict = (Dictionary<string, object>)friendDict["picture"];
							var pUrl = (Dictionary<string, object>)pDataDict["data"];
							var pUrl1 = pUrl["url"];

							string fID = friendDict["id"].ToString();
							string fFirstName = friendDict["first_name"].ToString();
							string fLastName = friendDict["last_name"].ToString();
							string picURL = pUrl1.ToString();

							if (debugLogin) Debug.Log("Invitable Friend: " + fFirstName + " " + fLastName);

							SocialFriend fp = new SocialFriend(fID, fFirstName, fLastName, null, isGameInvitable: true, textureBytes: null, fSprite: null);
							fp.PictureUrl = picURL;
							invFriendsProfiles.Add(fp);
						}
					}
					else
					{
						Debug.Log("Invitable friends textinfo not received, error: " + result.Error);
					}

					if (completeCallBack != null) completeCallBack();
				});
			}
			else
			{
				if (completeCallBack != null) completeCallBack();
			}
		}

		private void GetInvFriendsPhotos(System.Action completeCallBack)
		{
			if (invFriendsProfiles == null || invFriendsProfiles.Count == 0)
			{
				if (completeCallBack != null) completeCallBack();
				return;
			}

			TweenSeq ts = new TweenSeq();

			foreach (var item in invFriendsProfiles)
			{
				ts.Add((callBack) =>
				{
					GetInvFriendPhoto(item, callBack);          
				});
			}

			ts.Add((callBack) =>
			{
				if (completeCallBack != null) completeCallBack();
				if (callBack != null) callBack();
			});

			ts.Start();
		}

		private void GetInvFriendPhoto(SocialFriend friend, System.Action completeCallBack)
		{
			// A friend without a picture URL has nothing to download, so the step completes at
			// once.
			if ((string.IsNullOrEmpty(friend.PictureUrl)))
			{
				if (completeCallBack != null) completeCallBack();
				return;
			}

			SocialFriend tmpProf = ProfilesHolder.GetFriendProfile(friend.ID);
			var tex = tmpProf != null ? tmpProf.fSprite.texture : null;

			if (tex != null && tmpProf.LastUpdatePhotoTimeSpan < new TimeSpan(24, 0, 0))
			{
				Debug.Log("Cache PHOTO is valid, timespan: " + tmpProf.LastUpdatePhotoTimeSpan);
				friend.SetTexture(tex, false);
				if (completeCallBack != null) completeCallBack();
				return;
			}

			TweenSeq ts = new TweenSeq();

			for (int i = 0; i < getFriendTryCount; i++)
			{
				ts.Add((callBack) =>
				{
					TryGetInvFriendPhoto(friend, callBack);
				});
			}

			ts.Add((callBack) =>
			{
				if (completeCallBack != null) completeCallBack();
				if (callBack != null) callBack();
			});

			ts.Start();
		}

		private void TryGetInvFriendPhoto(SocialFriend friend, System.Action completeCallBack)
		{
			if (friend.IsTextureBytesFailed())
			{
				if (debugLogin) Debug.Log("Try to get invitable friend photo: " + friend.FirstName); 

				StartCoroutine(GetInvFriendPhotoWWW(friend, completeCallBack));
			}
			else
			{
				if (completeCallBack != null) completeCallBack();
			}
		}

		/// <summary>
		/// Yielding the WWW object suspends the coroutine until the download finishes. Only an
		/// error-free download sets the texture.
		/// </summary>
		IEnumerator GetInvFriendPhotoWWW(SocialFriend friend, System.Action completeCallBack)
		{
			WWW www = new WWW(friend.PictureUrl);
			yield return www;

			if (www.error == null)
			{
				if (debugLogin) Debug.Log("Invitable friend photo received, add photo to invitable friend profile: " + friend.FirstName);
				friend.SetTexture(www.texture, true);
			}
			else
			{
				Debug.Log("Invitable friend photo not received, error: " + www.error);
			}

			if (completeCallBack != null) completeCallBack();
		}

		private void AddInvFriendsToCache()
		{
			if (invFriendsProfiles == null || invFriendsProfiles.Count == 0) return;

			if (debugLogin) Debug.Log("Invitable Friends list complete");

			foreach (var fp in invFriendsProfiles)
			{
				ProfilesHolder.AddFbFriend(fp);
			}

		}
		#endregion

		/// <summary>
		/// Each tick waits the interval first, so the first periodic reload starts at least 60
		/// seconds after login. The WaitForSeconds object is built once, so changing updateTime
		/// later does not change the interval. A tick while logged out is skipped.
		/// </summary>
		private IEnumerator SyncData()
		{
			updateTime = updateTime < 60 ? 60 : updateTime;

			WaitForSeconds updTime = new WaitForSeconds(updateTime);
			bool canLoad = true;

			while (syncData)
			{
				yield return updTime;
				// canLoad keeps a slow reload from overlapping the next tick.
				if (IsLogined && canLoad)
				{
					canLoad = false;
					LoadAllFBData(()=> 
					{
						canLoad = true;
					});
				}
			}	
		}

        #region Deep Link
        /// <summary>
        /// Mobile builds fetch deferred app link data, and other builds read the app link the app
        /// was opened with. Both routes report through GetAppLinkCallBack.
        /// </summary>
        public void GetAppLink()
        {
            if (Constants.IsMobile)
            {
                FB.Mobile.FetchDeferredAppLinkData(GetAppLinkCallBack);
            }
            else
            {
                FB.GetAppLink(GetAppLinkCallBack);
            }
        }

        /// <summary>
        /// A null result is logged and ends the method. Otherwise status and response are chosen in
        /// this order: error, then cancelled, then a non-empty raw result, then empty. The log line
        /// writes result.ToString().
        /// </summary>
        protected void GetAppLinkCallBack(IResult result)
        {
            string status = string.Empty;
            string response = string.Empty;

            if (result == null)
            {
                response = "Null Response\n";
                Debug.Log(response); return;
            }

            if (!string.IsNullOrEmpty(result.Error))
            {
                status = "Error - Check log for details";
                response = "Error Response:\n" + result.Error;
            }
            else if (result.Cancelled)
            {
                status = "Cancelled - Check log for details";
                response = "Cancelled Response:\n" + result.RawResult;
            }
            else if (!string.IsNullOrEmpty(result.RawResult))
            {
                status = "Success - Check log for details";
                response = "Success Response:\n" + result.RawResult;
            }
            else
            {
                response = "Empty Response\n";
            }

            Debug.Log(result.ToString());
        }
        #endregion
        #region Apprequests

        /// <summary>
        /// Sends an app request tagged with the ask data string that TryGetAppRequests sorts into
        /// askForLifeRequests when the recipient's requests are read. The callback gets false on
        /// cancel or error.
        /// </summary>
        internal void AskRequestForLife(SocialProfile friend, Action<bool> askCallBack)
        {
			Debug.Log("Ask for life : " + friend.ID);

            string message = "Send me a life";
            List<string> filters = new List<string> { friend.ID }; //suggested friends
            string data = "asklife111";
            string title = "Life???";

            FB.AppRequest(message,
                filters,
                null,
                null,
                null,
                data,
                title,
                result =>
                {
                    if (result.Cancelled)
                    {
                        Debug.Log("ask cancelled");
                        if (askCallBack != null) askCallBack(false);
                    }
                    else if (!String.IsNullOrEmpty(result.Error))
                    {
                        Debug.Log("error in ask: " + result.Error);
                        if (askCallBack != null) askCallBack(false);
                    }
                    else
                    {
                        Debug.Log("ask was sucesfull: " + result.RawResult);
                        if (askCallBack != null) askCallBack(true);
                    }
                });
        }

        /// <summary>
        /// Sends an app request tagged with the send data string that TryGetAppRequests sorts into
        /// sendedLifeRequests on the recipient's side. The callback reports success the same way as
        /// AskRequestForLife.
        /// </summary>
        internal void SendLifeRequest(SocialProfile friend, Action<bool> sendCallBack)
        {
            Debug.Log("sendlife request to : " + friend.FirstName);

            string message = "I send you a life!";
            List<string> filters = new List<string> { friend.ID }; //suggested friends
            string data = "sendlife222";
            string title = "Life!!!";

            FB.AppRequest(message,
                filters,
                null,
                null,
                null,
                data,
                title,
                result =>
                {
                    if (result.Cancelled)
                    {
                        Debug.Log("send cancelled");
                        if (sendCallBack != null) sendCallBack(false);
                    }
                    else if (!String.IsNullOrEmpty(result.Error))
                    {
                        Debug.Log("error in send: " + result.Error);
                        if (sendCallBack != null) sendCallBack(false);
                    }
                    else
                    {
                        Debug.Log("send was sucesfull: " + result.RawResult);
                        if (sendCallBack != null) sendCallBack(true);
                    }
                });
        }
        #endregion
        #region Sharing

        /// <summary>
        /// Waits for the end of the frame so the frame is fully rendered before ReadPixels copies
        /// the screen into an RGB24 texture of screen size.
        /// </summary>
        public IEnumerator TakeScreenshot(System.Action<bool> resultCallBack)
        {
            yield return new WaitForEndOfFrame();

            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

            // Read screen contents into the texture
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

        }     

       /// <summary>
       /// A cancelled dialog and an error are logged the same way. A success that returns a post ID
       /// logs that ID instead of the success message.
       /// </summary>
       public void ShareLink()
        {
            FB.ShareLink(contentURL: null,
                contentTitle: string.Empty,
                contentDescription: string.Empty,
                photoURL: null,
                callback: (result) =>
                 {
                     if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
                     {
                         Debug.Log("ShareLink Error: " + result.Error);
                     }
                     else if (!String.IsNullOrEmpty(result.PostId))
                     {
                         // Print post identifier of the shared content
                         Debug.Log(result.PostId);
                     }
                     else
                     {
                         Debug.Log("ShareLink success!");
                     }
                 });
        }       
    
        /// <summary>
        /// Handles results the same way as ShareLink: cancel or error is logged, otherwise the post
        /// ID is logged if present, then a plain success message.
        /// </summary>
        public void FeedShare()
        {
            FB.FeedShare(
                     toId: string.Empty,
                     link: null,
                     linkName: string.Empty,
                     linkCaption: string.Empty,
                     linkDescription: string.Empty,
                     picture: null,
                     mediaSource: string.Empty,
                      callback: (result) =>
                      {
                          if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
                          {
                              Debug.Log("Feed Share Error: " + result.Error);
                          }
                          else if (!String.IsNullOrEmpty(result.PostId))
                          {
                              Debug.Log(result.PostId);

                          }
                          else
                          {
                              Debug.Log("Feed Share success!");
                          }
                      });         
        }

        /// <summary>
        /// Builds an HTML page whose Open Graph tags carry the title, description, image size and
        /// image URL, then uploads it with the texture. The page and picture share one time-stamped
        /// base name, so a player's uploads made at different times get different names. The
        /// texture must be non-null because its width and height are written into the page.
        /// </summary>
        public void PostChallenge(string title, string description, Texture2D challTexture, Action<bool> resultCallBack)
        {
            string path = WebLeaderBoard.Instance.mainFolder;
            string uploadFolder = path + "upload/";
            string playerID = ProfilesHolder.PlayerProfile.ID;

            string infoFileName = CreateTimeString(playerID, null);
            string pictureFileName = infoFileName + ".png";
            string htmlFileName = infoFileName + ".html";
            string appID = Facebook.Unity.FB.AppId;

            // og:url and og:image point into the upload folder, while the body's img tag uses the
            // bare picture file name, which resolves to the same folder as the page.
            string htmlTemplate = "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n    <title> Your comrades need you!</title>\r\n        <meta property = \"og:title\" content = \"";
            htmlTemplate += title;
            htmlTemplate += "\"/>\r\n\r\n        <meta property = \"og:description\" content = \"";
            htmlTemplate += description;
            htmlTemplate += "\"/>\r\n        <meta property = \"og:type\" content = \"website\"/>\r\n\r\n        <meta property = \"og:url\" content = \"";
            htmlTemplate += uploadFolder + htmlFileName;
            htmlTemplate += "\"/>\r\n\r\n        <meta property = \"og:image:width\" content = \"";
            htmlTemplate += challTexture.width;
            htmlTemplate += "\"/>\r\n\r\n        <meta property = \"og:image:height\" content = \"";
            htmlTemplate += challTexture.height;
            htmlTemplate += "\"/>\r\n\r\n        <meta property = \"og:image\" content = \"";
            htmlTemplate += uploadFolder + pictureFileName;
            htmlTemplate += "\"/>\r\n\r\n        <meta property = \"fb:app_id\" content = \"";
            htmlTemplate += appID;
            htmlTemplate += "\" />\r\n        </head>\r\n        <body>\r\n        <h1> ";
            htmlTemplate += title;
            htmlTemplate += "</h1>\r\n        <p>";
            htmlTemplate += description;
            htmlTemplate += "</p >\r\n        <img src = \"";
            htmlTemplate += pictureFileName;
            htmlTemplate += "\"/>\r\n</body>\r\n</html> ";

            leaderBoard.UploadLink(htmlTemplate, challTexture, pictureFileName, htmlFileName,
                (yes) =>
                {
                    // The link is shared only after both files have been uploaded; the caller gets
                    // the share's outcome, or false when an upload failed.
                    if (yes) FB.ShareLink(new System.Uri(uploadFolder + htmlFileName), callback: (result) =>
                    {
                        if (resultCallBack != null) resultCallBack(!result.Cancelled && String.IsNullOrEmpty(result.Error));
                    });
                    else if (resultCallBack != null) resultCallBack(false);
                });
        }



		/// <summary>
		/// Returns null, and drops the cached base image, when the player has no sprite. Canvas is
		/// 512×256. The player's photo is scaled to 128×128 and alpha-blended onto the left half
		/// over the background. The friend's photo goes at the same size on the right half, and
		/// both total scores are baked in at y=50.
		/// </summary>
		public Texture2D CreateChallengeTexture(SocialProfile sPlayer, SocialProfile sFriend, int level)
		{
            if (sPlayer == null || sPlayer.fSprite == null)
            {
                preChallengeTexture = null;
                return null;
            }

            int width = 512;
			int height = 256;

			int picSize = 128;
	
			// Without a background the new texture's own pixels act as the background for
			// blending.
			bool nobk = (challengeBackGround == null);
            
			// The base image uses PlayerProfile's sprite, not sPlayer's. sPlayer's ID only names
			// the cache entry.
			Texture2D playerTex = ProfilesHolder.PlayerProfile.fSprite.texture;

			int pw = picSize;
			int ph = picSize; 
            
            // Centre of the left quarter, shifted 20 pixels up: bx = 512/4 − 128/2 = 64 and by =
            // (256 − 128)/2 + 20 = 84, so the photo covers x 64..191 and y 84..211.
            int bx = width / 4 - pw / 2;
            int by = (height - ph) / 2 + 20;

            // The base is rebuilt only when no base exists or its name does not contain this
            // player's ID. Otherwise the earlier drawing is reused.
            if (preChallengeTexture == null || !preChallengeTexture.name.Contains(sPlayer.ID))
			{
				preChallengeTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);

                // CopyTexture copies the whole texture, so the background must have the same
                // 512×256 size and a compatible format.
                if(!nobk) Graphics.CopyTexture(challengeBackGround, preChallengeTexture);

				for (int y = 0; y < ph; y++)
				{
					for (int x = 0; x < pw; x++)
					{
						Color bg = nobk ? preChallengeTexture.GetPixel(x + bx, y + by) : challengeBackGround.GetPixel(x + bx, y + by);
                        // Sampling with normalised coordinates scales any source size to 128×128.
                        // A 64×64 photo is stretched to twice its size.
                        Color col = playerTex.GetPixelBilinear((float)x / pw, (float)y / ph);

						// Standard alpha blend. With alpha 0.25 the pixel is a quarter photo and
						// three quarters background.
						Color c = col.a * col + (1 - col.a) * bg;
					    preChallengeTexture.SetPixel(x + bx, y + by, c);
					}
				}

				preChallengeTexture.Apply();
                preChallengeTexture.name = sPlayer.ID;     
			}

            // When there is no friend, or the friend has no sprite, challengeTexture is returned
            // as it was left by the previous call, or null if none was made.
            if (sFriend != null && sFriend.fSprite)
            {
                Texture2D friendTex = sFriend.fSprite.texture;

                int fw = friendTex.width; //we do not change friend pic size
                int fh = friendTex.height;

                // Mirror of the player's position: fx = 3·512/4 − 64 = 320, so the friend's photo
                // covers x 320..447 at the same height.
                int fx = 3 * width / 4 - pw / 2;
                int fy = (height - ph) / 2 + 20;
                
                challengeTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
                Graphics.CopyTexture(preChallengeTexture, challengeTexture);

                for (int y = 0; y < ph; y++)
                {
                    for (int x = 0; x < pw; x++)
                    {
                        Color bg = preChallengeTexture.GetPixel(x + fx, y + fy);
                        Color fc = friendTex.GetPixelBilinear((float)x / pw, (float)y / ph);
                        
                        Color col = fc.a * fc + (1 - fc.a) * bg;
                        challengeTexture.SetPixel(x + fx, y + fy, col);
                    }
                }

                challengeTexture.Apply();

                var scoreP = sPlayer.FullScore.ToString();
                var scoreF = sFriend.FullScore.ToString();

                // Scores are centred on x 128 and 384, the centres of the two photos, and drawn in
                // each glyph's own colour.
                BakeLetters(new int2(width / 4, 50), challengeTexture, scoresFont, scoreP, true);
                BakeLetters(new int2(width * 3 / 4, 50), challengeTexture, scoresFont, scoreF, true);
            }

			return challengeTexture;
        }

        /// <summary>
        /// Copies the celebration background, which must match 512×256, then writes five
        /// left-aligned lines at x=215, stepping down from y=180 to y=50. The name and the heading
        /// line use colR, and the level and score lines use colG. Returns null for a player without
        /// a sprite.
        /// </summary>
        public Texture2D CreateCelebrateTexture(SocialPlayer sPlayer, int level)
        {
			if (sPlayer == null || sPlayer.fSprite == null)
			{
				preChallengeTexture = null;
				return null;
			}

			int width = 512;
			int height = 256;

			celebrateTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
			Graphics.CopyTexture(celebrateBackGround, celebrateTexture);

			var colR = new Color(221.0f / 255, 15.0f / 255, 1.0f / 255);
			var colG = new Color(94.0f / 255, 170.0f / 255, 0.0f / 255);

			BakeLetters(new int2(215, 180), celebrateTexture, defaultFont, sPlayer.FirstName, colR, true, false);
			BakeLetters(new int2(215, 150), celebrateTexture, defaultFont, "celebrate level", colR, true, false);
			BakeLetters(new int2(215, 110), celebrateTexture, defaultFont, "i complete the", colG, true, false);
			BakeLetters(new int2(215, 80), celebrateTexture, defaultFont, "level " + level, colG, true, false);
			BakeLetters(new int2(215, 50), celebrateTexture, defaultFont, "score " + sPlayer.GetLevelScore(level).ToString(), colG, true, false);

			return celebrateTexture;
        }

        /// <summary>
        /// Draws a string glyph by glyph from the font's atlas texture, moving right by each
        /// glyph's advance. When centring, half of the total advance is subtracted first. For
        /// advances 10, 12 and 8, half is 15, so the text starts 15 pixels left of pos.X.
        /// </summary>
        private void BakeLetters(int2 pos, Texture2D bkgTexture, Font font, string letters, Color fColor, bool useColor, bool center)
        {
            char[] cs = letters.ToCharArray();
            var tex = (Texture2D)font.material.mainTexture;
            int advPos = 0;

            CharacterInfo ci;
            int half = 0;

            if (center)
            {
                for (int j = 0; j < cs.Length; j++)
                {
                    font.GetCharacterInfo(cs[j], out ci);
                    half += ci.advance;
                }
                half = half / 2;
            }

            for (int i = 0; i < cs.Length; i++)
            {
                font.GetCharacterInfo(cs[i], out ci);
                BakeChar(pos, advPos - half, ci.uvBottomLeft, ci.uvBottomRight, ci.uvTopRight, new int2(ci.minX, ci.minY), bkgTexture, tex, fColor, useColor);
                advPos += ci.advance;
            }
        }

        /// <summary>
        /// Draws in white with useColor false, so each texel keeps the atlas colour weighted by its
        /// own alpha.
        /// </summary>
        private void BakeLetters(int2 pos, Texture2D bkgTexture, Font font, string letters, bool center)
        {
            BakeLetters(pos, bkgTexture, font, letters, Color.white, false, center);
        }
           
        /// <summary>
        /// Copies one glyph from the atlas onto the background. Its UV corners are turned into
        /// texel corners, its offset comes from minX and minY, and each texel is blended by its
        /// alpha.
        /// </summary>
        private void BakeChar(int2 startPos, int advPos, Vector2 botLeft, Vector2 botRight, Vector2 topRight, int2 V0pos, Texture2D bkgTexture, Texture2D charTexture, Color fColor, bool useColor)
        {
            float w = charTexture.width;
            float h = charTexture.height;
            int widthBkg = bkgTexture.width;
            int heightBkg = bkgTexture.height;

            // UVs are fractions of the atlas. On a 256-pixel-wide atlas a u of 0.25 rounds to
            // texel 64.
            int2 bl = new int2(Mathf.RoundToInt(botLeft.x * w), Mathf.RoundToInt(botLeft.y * h));
            int2 tr = new int2(Mathf.RoundToInt(topRight.x * w), Mathf.RoundToInt(topRight.y * h));
            int2 br = new int2(Mathf.RoundToInt(botRight.x * w), Mathf.RoundToInt(botRight.y * h));
            // Despite its name, top is the glyph's bottom edge (bottom-left to bottom-right) and
            // right is its right edge. Example: bl (10,20), br (18,20), tr (18,32) give m = 8 and
            // n = 12, so 9×13 texels are walked, and i = 4, j = 6 samples texel (14,26).
            int2 top = br - bl;
            int2 right = tr - br;
            int m = top.ChessLength;
            int n = right.ChessLength;
            int bkgX = 0, bkgY = 0;
            int posX = startPos.X + advPos + V0pos.X;
            int posY = startPos.Y + V0pos.Y;

            for (int j = 0; j <= n; ++j)
            {
                for (int i = 0; i <= m; ++i)
                {
                    // Walks the glyph rectangle in the font atlas along its bottom and right
                    // edges, so rotated (flipped) glyphs are sampled correctly. m and n are the
                    // chessboard lengths of those edges; a zero-width glyph (a space) has m or n
                    // zero and samples its single texel.
                    int2 p = bl + top * i / Math.Max(m, 1) + right * j / Math.Max(n, 1);

                    bkgX = posX + i;
                    bkgY = posY + j;

                    // Pixels past the right or top edge of the background are skipped, so text
                    // near that edge is clipped.
                    if (bkgX < widthBkg && bkgY < heightBkg)
                    {
                        var bcol = bkgTexture.GetPixel(bkgX, bkgY);
                        var col = charTexture.GetPixel(p.X, p.Y);

                        // With useColor, fColor is painted with the glyph's alpha as coverage.
                        // Without it, the atlas colour is premultiplied by its alpha before
                        // blending.
                        var mix = useColor ? fColor * col.a + bcol * (1 - col.a) : col * col.a + bcol * (1 - col.a);

                        bkgTexture.SetPixel(bkgX, bkgY, mix);
                    }
                }
            }

            // Uploads to the GPU once per glyph, after all of its pixels are set.
            bkgTexture.Apply();
        }

        /// <summary>
        /// Appends the current local time to the prefix, from milliseconds up to the year, each
        /// part preceded by an underscore, and then adds the suffix. A null prefix or suffix counts
        /// as empty. Two calls in the same millisecond give the same string.
        /// </summary>
        public static string CreateTimeString(string prefix, string suffix)
        {
            DateTime timeNow = DateTime.Now;
            if (prefix == null) prefix = string.Empty;
            if (suffix == null) suffix = string.Empty;

            string time = "_" + timeNow.Millisecond + "_" + timeNow.Second + "_" + timeNow.Minute + "_" + timeNow.Hour + "_" + timeNow.Day + "_" + timeNow.Month + "_" + timeNow.Year;
            string result = prefix + time + suffix;
            return result;
        }
        #endregion



    }
}
