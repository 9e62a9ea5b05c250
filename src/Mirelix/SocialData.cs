/*
 * Keeps a static, in-memory cache of the local player's profile and the profiles of that player's
 * friends, and writes each profile to its own .dat file in Application.persistentDataPath. The id
 * of the last player is stored in PlayerPrefs, which lets SetCachedPlayerProfile rebuild the cache
 * from those files at start-up. SetFBPlayerProfile and AddFbFriend merge incoming profiles into
 * the cache, save them, and attach score callbacks that save them again on later changes.
 * RawSocialProfile is the serializable data that is written to disk. SocialProfile, SocialPlayer
 * and SocialFriend add sprites, update flags, scores, lives and life requests on top of it.
 * AppRequest is built from a parsed dictionary and is deleted through FBholder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;


namespace Mirelix
{
    /// <summary>
    /// All state is static, so one player profile and one friend dictionary exist per process.
    /// Every public entry point reads or replaces cachedFriendList and PlayerProfile in place.
    /// </summary>
    public class ProfilesHolder
    {
        // cached scores file prefix
        static string friendPrefix = "friend_";
        /// <summary>
        /// File names are built as prefix + MyLastId + "_" + profile ID + dotExtension. With last
        /// id "42", the player's own file is "myprof_42_42.dat" and friend "7" is stored as
        /// "friend_42_7.dat".
        /// </summary>
        static string myPrefix = "myprof_";
        // cached scores file extension
        static string extension = "dat";
        /// <summary>
        /// extension is compared against Path.GetExtension output, which includes the dot, through
        /// Contains. dotExtension is the form that gets appended when a name is built.
        /// </summary>
        static string dotExtension = ".dat";
        // saved id key
        static string myIDKey = "myFBIdKey";
        // use compressor or not
        static bool compress = true;
        /// <summary>
        /// Contain all playing friend objects
        /// [friendID-playingFriendProfile]
        /// </summary>
        static Dictionary<string, SocialFriend> cachedFriendList;
        // player profile
        static SocialPlayer playerProfile;

        // get profile
        private static string MyLastId
        {
            // Returns the empty string when the key has never been written. GetSavedProfiles then
            // treats that as "no saved profile".
            get { return PlayerPrefs.HasKey(myIDKey) ? PlayerPrefs.GetString(myIDKey) : string.Empty; }
            // Null or empty values are ignored, so this property can replace the stored id but can
            // never clear it.
            set { if (value != null && value != string.Empty) PlayerPrefs.SetString(myIDKey, value); }
        }

        /// <summary>
        /// The setter is private, so only the load and merge methods in this class replace the
        /// player profile. Other code can only mutate the object it gets.
        /// </summary>
        public static SocialPlayer PlayerProfile { get => playerProfile; private set => playerProfile = value; }

        /// <summary>
        /// Invokes on any profile change
        /// </summary>
        public static Action<SocialProfile> OnChange;
        /// <summary>
        /// Invokes when new profile added
        /// </summary>
        public static Action<SocialProfile> OnAdd;
        /// <summary>
        /// Invokes when new profile removed
        /// </summary>
        public static Action<SocialProfile> OnRemove;
        /// <summary>
        /// Invokes when Profile is load and another Profile is load
        /// </summary>
        public static Action<SocialProfile> OnChangeProfile;

        #region only for inspector
        // for inspector! Remove all chached data for last myID
        static Action clearCachedData;
        // for inspector! Remove last player profile
        static Action removePlayerProfile;
        // for inspector! Remove all friend file for last myID
        static Action removeFriendFiles;
        #endregion
        #region public functions
        // load cached profiles
        internal static void SetCachedPlayerProfile()
        {
            SocialPlayer profile;
            // Reads both the friend files and the player file that belong to the last stored id.
            // The player profile comes back through the out parameter.
            cachedFriendList = GetSavedProfiles(MyLastId, out profile);

            if (profile == null)
            {
                cachedFriendList = null;
                return;
            }

            // The friend dictionary must not hold the player's own entry. AddFbFriend enforces the
            // same rule by rejecting a friend whose ID equals the player's.
            if (cachedFriendList.ContainsKey(profile.ID)) cachedFriendList.Remove(profile.ID);
            PlayerProfile = profile;

            if (FBholder.Instance.debugCacheLoad)
            {
                Debug.Log("Player info: " + PlayerProfile);
            }

            // Listeners are notified before the save callbacks are attached, so a score change
            // made inside a listener is not written to disk by these callbacks.
            if (OnChangeProfile != null) OnChangeProfile(PlayerProfile);
            // From here on, every SetLevelScore, SetLevelsScores or AddLive on the player rewrites
            // the player's file through SavePlayerToDisk.
            PlayerProfile.OnChangeLevelsScores = () => { SavePlayerToDisk(); };
            PlayerProfile.OnChangeLivesCount = () => { SavePlayerToDisk(); };
        }
        /// <summary>
        /// Change cashed profile data
        /// if old profile is the same ad new - update it
        /// if old and new profile is different file - overwrite it
        /// Save new profile to disk
        /// </summary>
        internal static void SetFBPlayerProfile(SocialPlayer plProfile)
        {
            if (FBholder.Instance.debugLogin) Debug.Log("Try set new player profile");
            // IsValid also demands non-empty TextureBytes, so an incoming profile without picture
            // bytes is dropped without any change or log entry.
            if (plProfile == null || !plProfile.IsValid()) return;
            // The copy does not carry the private textureUpdated flag, so the incoming flag is
            // captured first and reapplied through SetUpdated after the merge.
            SocialPlayer newPlayerProfile = new SocialPlayer(plProfile);
            bool plTextUpdated = plProfile.TextureUpdated;

            //Check ID New and old to decide wether last use was the similar FB ID
            if (PlayerProfile == null || newPlayerProfile.ID != PlayerProfile.ID)
            {
                // if we have new user - load last using user's info and friends list
                SocialPlayer pr;
                // Reached when nothing is loaded yet or the id has changed. The disk data of the
                // new id replaces the current player and friends. If that id has no saved player
                // file, the friend cache is cleared as well.
                Dictionary<string, SocialFriend> cachedFBFriendList = GetSavedProfiles(newPlayerProfile.ID, out pr);
                PlayerProfile = pr; //get last accessed player profile from disk  
                if (PlayerProfile == null)
                { //there's no last accessed profile
                    cachedFriendList = null;
                }
                else
                { //there is last accessed profile then use fb friends
                    cachedFriendList = cachedFBFriendList;
                }
            }


            // When a profile for this id already exists in memory or on disk, only the name and
            // picture are taken from the incoming data. Saved scores and lives are kept.
            if (PlayerProfile != null)
            {
                //only information needs to be updated
                PlayerProfile.UpdateFB(newPlayerProfile.FirstName, newPlayerProfile.LastName, newPlayerProfile.TextureBytes);
            }
            else
            {
                // full change profiles. As PlayerProfile = null   
                PlayerProfile = newPlayerProfile;
            }

            if (PlayerProfile != null)
            {
                PlayerProfile.OnChangeLevelsScores = () => { SavePlayerToDisk(); };
                // MyLastId must be updated before SavePlayerToDisk, because the file name is built
                // from it. Otherwise the profile would be written under the previous id.
                MyLastId = PlayerProfile.ID;
            }
            // PlayerProfile cannot be null here, because the else branch above assigned the new
            // copy. The scores timestamp is always refreshed, while the photo timestamp is
            // refreshed only if the incoming texture was marked updated.
            PlayerProfile.SetUpdated(plTextUpdated, true);

            if (FBholder.Instance.debugLogin)
            {
                Debug.Log("Set new player profile succes: " + PlayerProfile.ID);
            }

            if (OnChangeProfile != null) OnChangeProfile(PlayerProfile);
            // This save also runs when nothing changed, so the player's file exists as soon as a
            // valid profile has been set.
            SavePlayerToDisk();
        }
        // if profile is exist return true
        internal static bool ContainFriend(string friendID)
        {
            return cachedFriendList != null && cachedFriendList.ContainsKey(friendID);
        }
        // return friend profile by id or null
        internal static SocialFriend GetFriend(string friendID)
        {
            return cachedFriendList == null || !cachedFriendList.ContainsKey(friendID) ? null : cachedFriendList[friendID];
        }
        /// <summary>
        /// Get all friends from cached game friends
        /// </summary>
        internal static List<SocialFriend> GetGameFriends()
        {
            // Returns null, not an empty list, when the cache is empty. When there are entries but
            // none has IsFriend set, the result is an empty list.
            if (cachedFriendList == null || cachedFriendList.Count == 0) return null;
            List<SocialFriend> fList = new List<SocialFriend>();
            foreach (var key in cachedFriendList.Keys)
                if (cachedFriendList[key].IsFriend) fList.Add(cachedFriendList[key]);
            return fList;
        }
        internal static List<SocialFriend> GetAllUsers()
        {
            if (cachedFriendList == null || cachedFriendList.Count == 0) return null;

            // Unlike GetGameFriends, this includes entries whose IsFriend is false.
            List<SocialFriend> fList = new List<SocialFriend>(cachedFriendList.Count);
            foreach (var key in cachedFriendList.Keys)
                fList.Add(cachedFriendList[key]);
            return fList;
        }
        /// <summary>
        /// add new or update friend profile
        /// save friend on disk on any case
        /// </summary>
        internal static void AddFbFriend(SocialFriend friend)
        {
            // A friend can be added only after a valid player profile is set, because the player's
            // id is part of every friend file name.
            if (friend == null || !friend.IsValid() || PlayerProfile == null || !PlayerProfile.IsValid()) return;
            SocialFriend newFriendProfile = new SocialFriend(friend);
            bool friendTextureUpdated = friend.TextureUpdated;

            // The dictionary is created before the self-check below, so adding the player's own id
            // still leaves an empty dictionary instead of null.
            if (cachedFriendList == null) cachedFriendList = new Dictionary<string, SocialFriend>();

            string friendID = newFriendProfile.ID;
            if (newFriendProfile.ID == PlayerProfile.ID)
            {
                return;
            }

            // An existing cached object is updated in place. This keeps any FLine binding and any
            // life-request lists attached to it.
            if (cachedFriendList.ContainsKey(friendID))
            {
                SocialFriend currentFriend = cachedFriendList[friendID];
                currentFriend.Update(newFriendProfile);
                if (OnChange != null) OnChange(newFriendProfile);
            }
            else
            {
                cachedFriendList[friendID] = newFriendProfile;
                if (OnAdd != null) OnAdd(newFriendProfile);
            }
            // From here on the cached instance is the one that gets timestamped, wired and saved,
            // whether it was just added or already present.
            newFriendProfile = cachedFriendList[friendID];
            newFriendProfile.SetUpdated(friendTextureUpdated, true);

            string filePrefix = friendPrefix;
            // The callback captures this friend's cached object and the friend prefix. Later
            // SetScores calls on it rewrite only this friend's file.
            newFriendProfile.OnChangeLevelsScores = () => { SaveToDisk(newFriendProfile, filePrefix); };
            SaveToDisk(newFriendProfile, filePrefix);
        }
        /// <summary>
        /// Load profile by Playe ID from disk, use cachedFriendsList as first 
        /// </summary>
        internal static SocialPlayer GetPlayerProfile(string playerID)
        {
            SocialPlayer profile = null;
            // Exact match on IDs, as in SetFBPlayerProfile.
            if (PlayerProfile != null && PlayerProfile.ID == playerID) return PlayerProfile;

            // Scans every file in the folder. When more than one name matches, the last match in
            // directory order wins.
            string[] files = Directory.GetFiles(Application.persistentDataPath);
            if (files == null || files.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < files.Length; i++)
            {
                string fName = Path.GetFileName(files[i]);
                string ext = Path.GetExtension(fName);
                // The match is a substring test on the name. Both "myprof_" followed by the id and
                // a name containing ".dat" as extension are required.
                if (fName.Contains(myPrefix + playerID) && ext.Contains(extension))
                {
                    RawSocialProfile savedProfile = FileWorker.LoadDataFromAppPersistFile<RawSocialProfile>(fName, true, compress);
                    if (savedProfile != null)
                    {
                        profile = new SocialPlayer(savedProfile);
                    }
                }
            }

            return profile;
        }
        /// <summary>
        /// Load profile by Friend ID from disk, use cachedFriendsList as first 
        /// </summary>
        internal static SocialFriend GetFriendProfile(string fId)
        {
            // Unlike GetPlayerProfile, this looks only in memory and never reads files.
            if (cachedFriendList == null) return null;

            SocialFriend profile = null;
            if (cachedFriendList.ContainsKey(fId)) profile = cachedFriendList[fId];
            return profile;
        }
        /// <summary>
        /// finds user ask and request list to cached
        /// </summary>
        internal static void SetAskSendLifeRequests(List<AppRequest> aflRequests, List<AppRequest> slRequests)
        {
            // Both request lists are rebuilt from scratch for each game friend, so earlier entries
            // are dropped even when an argument is null.
            List<SocialFriend> fList = GetGameFriends();
            bool aflr = aflRequests != null;
            bool slr = slRequests != null;
            if (fList != null)
            {
                foreach (SocialFriend friend in fList)
                {
                    friend.sendedLifes = new List<AppRequest>();
                    friend.askedLifes = new List<AppRequest>();
                    if (aflr)
                    {
                        foreach (AppRequest ar in aflRequests)
                        {
                            // Asks and sends are both matched on the sender id. For friend "7",
                            // every request in aflRequests with fromID "7" goes into askedLifes
                            // and every one in slRequests goes into sendedLifes.
                            if (ar.fromID == friend.ID) friend.askedLifes.Add(ar);
                        }
                    }
                    if (slr)
                    {
                        foreach (AppRequest ar in slRequests)
                        {
                            if (ar.fromID == friend.ID) friend.sendedLifes.Add(ar);
                        }
                    }
                }
            }
        }
        #endregion public functions
        #region private functions
        /// <summary>
        /// load all profiles from disk
        /// needs myID to identify all saved profiles as our friends profiles
        /// </summary>
        private static Dictionary<string, SocialFriend> GetSavedProfiles(string myId, out SocialPlayer myOutProfile)
        {
            myOutProfile = null;
            // A single space is treated the same as a missing id.
            if (string.IsNullOrEmpty(myId) || myId == " ")
            {
                Debug.Log("Saved profile ID not found.");
                return null;
            }

            string[] files = Directory.GetFiles(Application.persistentDataPath);
            if (files == null || files.Length == 0)
            {
                Debug.Log("Saved profile files not found.");
                return null;
            }

            if (FBholder.Instance.debugCacheLoad) Debug.Log("Get all saved profiles.");
            // Capacity is sized by the total file count, which is an upper bound on matching
            // friends.
            Dictionary<string, SocialFriend> outList = new Dictionary<string, SocialFriend>(files.Length);
            SocialFriend myFriendProf;
            RawSocialProfile savedProfile;

            for (int i = 0; i < files.Length; i++)
            {
                string fName = Path.GetFileName(files[i]);
                string ext = Path.GetExtension(fName);

                if (FBholder.Instance.debugCacheLoad) Debug.Log(i + ")Load file from disk. File name: " + fName + " ; extension: " + ext);

                // Friend files are tested first. With myId "42", "friend_42_7.dat" becomes the
                // friend entry for id 7. Unreadable files, for which FileWorker returns null, are
                // skipped.
                if (fName.Contains(friendPrefix + myId) && ext.Contains(extension))
                {
                    savedProfile = FileWorker.LoadDataFromAppPersistFile<RawSocialProfile>(fName, true, compress);
                    if (savedProfile == null) continue;
                    myFriendProf = new SocialFriend(savedProfile);

                    if (FBholder.Instance.debugCacheLoad) Debug.Log(savedProfile.ToString());

                    // When two files give the same friend ID, the later file in directory order
                    // replaces the earlier one.
                    if (outList.ContainsKey(myFriendProf.ID)) outList[myFriendProf.ID] = myFriendProf;
                    else outList.Add(myFriendProf.ID, myFriendProf);
                }
                else if (fName.Contains(myPrefix + myId) && ext.Contains(extension))
                {
                    // If several player files match, the last one read becomes the returned
                    // profile.
                    savedProfile = FileWorker.LoadDataFromAppPersistFile<RawSocialProfile>(fName, true, compress);
                    if (savedProfile == null) continue;
                    myOutProfile = new SocialPlayer(savedProfile);
                    if (FBholder.Instance.debugCacheLoad) Debug.Log("My profile: " + myOutProfile.ID);
                }
            }

            if (FBholder.Instance.debugCacheLoad) Debug.Log("Loaded cached friends: " + outList.Count + " ; my cached profile: " + (PlayerProfile != null ? PlayerProfile.ID : "null"));
            return outList;
        }
        /// <summary>
        /// Save player and all friends to disk
        /// </summary>
        private static void SaveToDisk()
        {
            // Writes the player file first. A null player is skipped by the single-profile
            // overload, and friends are still written.
            SaveToDisk(PlayerProfile, myPrefix);
            if (cachedFriendList == null || cachedFriendList.Count == 0) return;
            foreach (SocialFriend friend in cachedFriendList.Values)
            {
                SaveToDisk(friend, friendPrefix);
            }
        }
        /// <summary>
        /// Save player to disk
        /// </summary>
        private static void SavePlayerToDisk()
        {
            SaveToDisk(PlayerProfile, myPrefix);
        }
        /// <summary>
        /// Save selected profiles list to disk with needed prefix
        /// </summary>
        private static void SaveToDisk(List<SocialFriend> fList, string filePrefix)
        {
            if (fList == null || fList.Count == 0) return;
            fList.ForEach(f =>
            {
                SaveToDisk(f, filePrefix);
            });
        }
        /// <summary>
        /// Save any selected profile with needed prefix
        /// </summary>
        private static void SaveToDisk(RawSocialProfile f, string filePrefix)
        {
            if (f == null) return;
            // A fresh RawSocialProfile copy is serialized, so only the base data fields go to
            // disk. Sprites, UI lines, callbacks and request lists are not written.
            FileWorker.SaveDataToAppPersist(filePrefix + MyLastId + "_" + f.ID + dotExtension, new RawSocialProfile(f), compress);
        }
        /// <summary>
        /// simple Remove saved profile from disk and cashed
        /// </summary>
        private static void DeleteFriend(string id, string firstName, string lastName, bool deleteFromList, bool deleteFromDisk, string playerID)
        {
            string fID = id;
            // A second key is formed by joining first and last name, and both it and the id are
            // removed from the dictionary and matched in file names.
            string fIDname = firstName + lastName;

            if (deleteFromList && cachedFriendList != null)
            {
                if (cachedFriendList.ContainsKey(fID)) cachedFriendList.Remove(fID);
                if (cachedFriendList.ContainsKey(fIDname)) cachedFriendList.Remove(fIDname);
            }

            if (deleteFromDisk)
            {
                string[] files = Directory.GetFiles(Application.persistentDataPath);
                if (files == null || files.Length == 0) return;
                for (int i = 0; i < files.Length; i++)
                {
                    string fName = Path.GetFileName(files[i]);
                    string ext = Path.GetExtension(fName);

                    if (fName.Contains(friendPrefix + playerID) && ext.Contains(extension))
                    {
                        // Any friend file of the given player whose name contains either key is
                        // deleted. This is a substring test on the whole file name.
                        if (fName.Contains(fID) || fName.Contains(fIDname)) File.Delete(files[i]);
                    }
                }
            }
        }

        // remove old profiles
        private static void RemoveOldProfiles()
        {
        }
        #endregion private functions(Mono behaviorr functions)
    }

    // only new players data
    public class SocialPlayer : SocialProfile
    {
        public int currentLevel;
        /// <summary>
        /// PassedLevel is stored under this fixed PlayerPrefs key, so all SocialPlayer instances
        /// share one value, whatever profile id they carry.
        /// </summary>
        readonly string passedLevelKey = "plevel";
      
        public Action OnChangeLivesCount;

        /// <summary>
        /// FullScore is recomputed locally after the base constructor, so the player's total always
        /// equals the sum of LevelsScores at construction.
        /// </summary>
        public SocialPlayer(string fId, string firstName, string lastName, List<int> levelsScores, byte[] textureBytes, Sprite fSprite) : base(fId, firstName, lastName, levelsScores, true, textureBytes, fSprite)
        {
            CalcFullScore();
        }

        public SocialPlayer(string fId, string firstName, string lastName, List<int> levelsScores, byte[] textureBytes) : base(fId, firstName, lastName, levelsScores, true, textureBytes)
        {
            CalcFullScore();
        }

        public SocialPlayer(RawSocialProfile fData) : base(fData)
        {
            CalcFullScore();
        }

        public SocialPlayer() : base() { }

        public int PassedLevel
        {
            get
            {
                if (PlayerPrefs.HasKey(passedLevelKey))
                {
                    return PlayerPrefs.GetInt(passedLevelKey);
                }
                else
                {
                    // The first read writes 0 into PlayerPrefs, so the key exists afterwards.
                    PlayerPrefs.SetInt(passedLevelKey, 0);
                    return 0;
                }
            }

            set
            {
                PlayerPrefs.SetInt(passedLevelKey, value);
            }
        }

        /// <summary>
        /// Levels are 1-based, so level must be at least 1. Missing slots are padded with zeros.
        /// </summary>
        public void SetLevelScore(int level, int lScore)
        {
            if (LevelsScores == null) LevelsScores = new List<int>();
            int c = LevelsScores.Count;
            if (c < level)
            {
                // For example, with 2 stored scores and level 5, three zeros are added. The list
                // grows to 5 entries, and index 4 then receives lScore.
                LevelsScores.AddRange(new int[level - c]);
            }
            LevelsScores[level - 1] = lScore;
            CalcFullScore();
            Debug.Log("SetLevelScore(int level, int lScore)" + level + " : " + lScore);

            // The player's handler, attached by ProfilesHolder, saves the player file after each
            // change.
            if (OnChangeLevelsScores != null) OnChangeLevelsScores();
        }

        public void SetLevelsScores(List<int> lScores)
        {
            // The argument is copied into a new list, so later changes by the caller do not affect
            // the stored scores. Null becomes an empty list.
            LevelsScores = lScores == null ? new List<int>() : new List<int>(lScores);
            CalcFullScore();
            if (OnChangeLevelsScores != null) OnChangeLevelsScores();
        }

        public void AddLive()
        {
            // The player's OnChangeLivesCount handler, attached in SetCachedPlayerProfile, saves
            // the new count to disk.
            LivesCount++;
            Debug.Log("LivesCount: " + LivesCount);

            if (OnChangeLivesCount != null) OnChangeLivesCount();
        }

        /// <summary>
        /// FullScore is the plain sum of LevelsScores. For example, scores 3, 0 and 5 give 8, and a
        /// null list gives 0.
        /// </summary>
        protected void CalcFullScore()
        {
            FullScore = 0;
            if (LevelsScores != null)
                for (int i = 0; i < LevelsScores.Count; i++) FullScore += LevelsScores[i];
        }
        /// <summary>
        /// update FB profile fields
        /// </summary>
        public void UpdateFB(string firstName, string lastName, byte[] texBytes)
        {
            // Names are always overwritten, even with null or empty values. The texture bytes are
            // replaced only when the new array is non-empty.
            FirstName = firstName;
            LastName = lastName;
            if (texBytes != null && texBytes.Length > 0)
            {
                TextureBytes = texBytes;
            }
            // The sprite is rebuilt from whatever bytes are now held, so a kept old texture still
            // yields a fresh sprite. LoadImage resizes the 4x4 texture to the image's size.
            if (TextureBytes != null && TextureBytes.Length > 0)
            {
                Texture2D t = new Texture2D(4, 4);
                t.LoadImage(TextureBytes);
                fSprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }

            this.UpdateGUI();
        }
    }

    /// <summary>
    /// The friend variant adds pending life requests, which SetAskSendLifeRequests rebuilds and the
    /// Delete methods consume from the head.
    /// </summary>
    public class SocialFriend : SocialProfile
    {
        /// <summary>
        /// Requests this friend sent to the player. They are filled only by
        /// ProfilesHolder.SetAskSendLifeRequests and may be null before it runs.
        /// </summary>
        public List<AppRequest> sendedLifes;
        public List<AppRequest> askedLifes;
        public SocialFriend(string fId, string firstName, string lastName, List<int> levelsScores, bool isGameInvitable, byte[] textureBytes, Sprite fSprite) : base(fId, firstName, lastName, levelsScores, isGameInvitable, textureBytes, fSprite)
        {
        }

        public SocialFriend(string fId, string firstName, string lastName, List<int> levelsScores, bool isGameFriend, byte[] textureBytes) : base(fId, firstName, lastName, levelsScores, isGameFriend, textureBytes)
        {
        }

        public SocialFriend(RawSocialProfile fData) : base(fData)
        {
        }

        public SocialFriend() : base() { }

        #region added team player experience
        /// <summary>
        /// Removes one request at a time from the head of sendedLifes. The entry is removed only
        /// after the delete call reports success through the callback.
        /// </summary>
        public void DeleteSendedLifeRequest(Action<bool> completeCallBack)
        {
            if (sendedLifes == null || sendedLifes.Count == 0)
            {
                if (completeCallBack != null) completeCallBack(false);
                Debug.Log("sended lives = null");
                return;
            }
            // A null head entry is dropped at once, and false is reported to the caller.
            if (sendedLifes[0] == null) { sendedLifes.RemoveAt(0); if (completeCallBack != null) completeCallBack(false); return; }
            sendedLifes[0].Delete((bool success) =>
            {
                // On failure the head stays in place, so the next call retries the same request.
                if (success) sendedLifes.RemoveAt(0);
                if (completeCallBack != null) completeCallBack(success);
            });
        }

        public void DeleteAskForLifeRequest(Action<bool> completeCallBack)
        {
            if (askedLifes == null || askedLifes.Count == 0)
            {
                if (completeCallBack != null) completeCallBack(false);
                Debug.Log("asked lifes == null");
                return;
            }
            if (askedLifes[0] == null)
            {
                askedLifes.RemoveAt(0);
                if (completeCallBack != null) completeCallBack(false);
                return;
            }

            askedLifes[0].Delete((bool success) =>
            {
                if (success) askedLifes.RemoveAt(0);
                if (completeCallBack != null) completeCallBack(success);
            });
        }

        public void DeleteAllAskForLifeRequest()
        {
            // Null or empty lists end the call without starting a sequence.
            if (askedLifes == null || askedLifes.Count == 0)
            {
                Debug.Log("asked lifes == null");
                return;
            }
            // The sequence runs the queued deletes one after another. Null entries are not queued
            // and stay in the list.
            TweenSeq ts = new TweenSeq();
            // Each delete is queued as a step of the sequence; the next starts once it answers.
            foreach(AppRequest request in askedLifes)
            {
                if (request != null)
                {
                    ts.Add((Action callBack) =>
                    {
                        request.Delete((bool success) =>
                        {
                            // The request is removed whether or not the delete succeeded, and
                            // callBack moves the sequence on in either case.
                            askedLifes.Remove(request);
                            callBack();
                        });
                    });
                }
            }
            // Nothing is deleted until Start runs the queued steps.
            ts.Start();
        }

        #endregion


        /// <summary>
        /// The caller's list is stored directly, so later changes to it show up in this profile.
        /// OnChangeLevelsScores then saves this friend's file when ProfilesHolder has attached it.
        /// </summary>
        public void SetScores(List<int> scores)
        {
            LevelsScores = scores;
            FullScore = ClassExt.Sum(LevelsScores);
            if (OnChangeLevelsScores != null) OnChangeLevelsScores();
        }

        public void Update(RawSocialProfile fData)
        {
            // ID is left as is, so the dictionary key in ProfilesHolder stays valid. Name, score,
            // friend flag and level list are taken from fData.
            FirstName = fData.FirstName;
            LastName = fData.LastName;
            // The sprite is rebuilt only when fData carries bytes. Otherwise the current sprite
            // stays.
            if (fData.TextureBytes != null)
            {
                Texture2D t = new Texture2D(4, 4);
                t.LoadImage(fData.TextureBytes);
                fSprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
            FullScore = fData.FullScore;
            IsFriend = fData.IsFriend;
            LevelsScores = fData.LevelsScores;

            // Pushes the new name and sprite into the bound FriendsLine, if one is set.
            UpdateGUI();
        }
    }

    /// <summary>
    /// Adds a display sprite, an optional FriendsLine UI binding, per-session update flags and a
    /// score-change callback to the stored data.
    /// </summary>
    public class SocialProfile : RawSocialProfile
    {
        public Sprite fSprite;
        /// <summary>
        /// Set through FLine. When it is null, UpdateGUI does nothing.
        /// </summary>
        FriendsLine fLine;
        private bool infoUpdated = false;
        /// <summary>
        /// Both flags start false for every new instance, including copies, and change only through
        /// SetUpdated and SetTexture.
        /// </summary>
        private bool textureUpdated = false;
        public Action OnChangeLevelsScores;

        public SocialProfile(string fId, string firstName, string lastName, List<int> levelsScores, bool isInvitable, byte[] textureBytes, Sprite fSprite) : base(fId, firstName, lastName, levelsScores, isInvitable, textureBytes)
        {
            this.fSprite = fSprite;
            // A given sprite wins over textureBytes; TextureBytes holds its encoded bytes.
            if (fSprite != null && fSprite.texture != null)
            {
                TextureBytes = fSprite.texture.EncodeToPNG();
            }
            else if (textureBytes != null)
            {
                Texture2D t = new Texture2D(4, 4);
                t.LoadImage(textureBytes);
                this.fSprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
        }

        public SocialProfile(string fId, string firstName, string lastName, List<int> levelsScores, bool isInvitable, byte[] textureBytes) : base(fId, firstName, lastName, levelsScores, isInvitable, textureBytes)
        {
        }

        public SocialProfile(RawSocialProfile fData) : base(fData)
        {
            // Loaded or copied profiles get a sprite built from their stored bytes. When bytes are
            // absent, fSprite stays null.
            if (TextureBytes != null)
            {
                Texture2D t = new Texture2D(4, 4);
                t.LoadImage(TextureBytes);
                this.fSprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
            }
        }

        public SocialProfile() : base() { }

        /// <summary>
        /// Assigning a line fills its name and image at once. Later name or sprite changes reach it
        /// through UpdateGUI.
        /// </summary>
        public FriendsLine FLine
        {
            get => fLine; set
            {
                fLine = value; fLine.friendName.text = FirstName;
                fLine.friendImage.sprite = fSprite;
            }
        }

        /// <summary>
        /// Was profile updated in this session
        /// </summary>
        public bool InfoUpdated => infoUpdated;
        /// <summary>
        /// Was texture updated in this session
        /// </summary>
        public bool TextureUpdated => textureUpdated;
        /// <summary>
        /// UpdatePhotoTimeStamp - for texture
        /// updateScoresTimeStamp - for info and scores
        /// </summary>
        public void SetUpdated(bool updatePhotoTimeStamp, bool updateScoresTimeStamp)
        {
            // Both timestamps get the same string. It is written in the current culture's format,
            // which Convert.ToDateTime later reads back in the same culture.
            string strNow = DateTime.Now.ToString();
            if (updatePhotoTimeStamp) LastUpdatePhotoTime = strNow;
            if (updateScoresTimeStamp) LastUpdateScoresTime = strNow;

            // infoUpdated is set on every call and is never cleared. textureUpdated mirrors the
            // photo argument, so a call with false clears it.
            infoUpdated = true;
            textureUpdated = updatePhotoTimeStamp;
        }

        /// <summary>
        /// update texture if tex != null and setUpdated = true
        /// </summary>
        public void SetTexture(Texture2D tex, bool setTextureUpdated)
        {
            // A non-null texture replaces both the stored PNG bytes and the sprite. A null texture
            // only clears the updated flag.
            if (tex != null)
            {
                this.TextureBytes = tex.EncodeToPNG();
                fSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                textureUpdated = setTextureUpdated;
            }
            else
            {
                textureUpdated = false;
            }
        }

        /// <summary>
        /// Called after name or picture changes so a bound FriendsLine shows the current values.
        /// </summary>
        protected void UpdateGUI()
        {
            if (fLine)
            {
                fLine.friendName.text = FirstName;
                fLine.friendImage.sprite = fSprite;
            }
        }
    }

    /// <summary>
    /// This is the data that is serialized to the .dat files. All fields are private and are
    /// reached through the properties below.
    /// </summary>
    [System.Serializable]
    public class RawSocialProfile
    {
        string firstName;
        string lastName;
        string fId;
        int fullScore;
        bool isFriend;
        byte[] textureBytes;
        List<int> levelsScores;
        string pictureUrl;
        int livesCount;
        string lastUpdatePhotoTime;
        string lastUpdateScoresTime;


        /// <summary>
        /// TextureBytes and LevelsScores are stored as given, with no copy and no sprite. FullScore
        /// is taken from ClassExt.Sum over the given list.
        /// </summary>
        public RawSocialProfile(string fId, string firstName, string lastName, List<int> levelsScores, bool isGameFriend, byte[] textureBytes)
        {
            FirstName = firstName;
            LastName = lastName;
            ID = fId;
            FullScore = ClassExt.Sum(levelsScores);
            IsFriend = isGameFriend;
            LevelsScores = levelsScores;
            TextureBytes = textureBytes;
        }

        /// <summary>
        /// LevelsScores and TextureBytes are assigned by reference, so a copy shares the same list
        /// and array with its source. Clearing SetLevelsScores replaces the list, while
        /// SetLevelScore edits the shared one.
        /// </summary>
        public RawSocialProfile(RawSocialProfile userProfile)
        {
            FirstName = userProfile.FirstName;
            LastName = userProfile.LastName;
            ID = userProfile.ID;
            FullScore = userProfile.FullScore;
            IsFriend = userProfile.IsFriend;
            LevelsScores = userProfile.LevelsScores;
            TextureBytes = userProfile.TextureBytes;
            PictureUrl = userProfile.PictureUrl;
            LastUpdatePhotoTime = userProfile.LastUpdatePhotoTime;
            LastUpdateScoresTime = userProfile.LastUpdateScoresTime;
            LivesCount = userProfile.LivesCount;
        }

        public RawSocialProfile()
        {
        }

        public string FirstName { get => firstName; protected set => firstName = value; }
        public string LastName { get => lastName; protected set => lastName = value; }
        public string ID { get { return fId; } private set { fId = value; } }
        public int FullScore { get => fullScore; protected set => fullScore = value; }
        public bool IsFriend { get => isFriend; protected set => isFriend = value; }
        public byte[] TextureBytes { get => textureBytes; protected set => textureBytes = value; }
        public List<int> LevelsScores { get => levelsScores; internal set => levelsScores = value; }
        public string PictureUrl { get => pictureUrl; internal set => pictureUrl = value; }

        public int LivesCount { get => livesCount; protected set => livesCount = value; }

        /// <summary>
        /// when texture were updated (In the session or if load from memory)
        /// </summary>
        public string LastUpdatePhotoTime
        {
            get
            {
                // An empty timestamp is replaced with a fixed default date on first read.
                // Never-updated profiles therefore report a large elapsed time.
                if (string.IsNullOrEmpty(lastUpdatePhotoTime)) lastUpdatePhotoTime = new DateTime(2017, 1, 1).ToString();
                return lastUpdatePhotoTime;
            }
            // protected internal lets both subclasses and ProfilesHolder's assembly set the
            // timestamp.
            protected internal set => lastUpdatePhotoTime = value;
        }

        /// <summary>
        ///  when scores and firstname were updated (In the session or if load from memory)
        /// </summary>
        public string LastUpdateScoresTime
        {
            get
            {
                if (string.IsNullOrEmpty(lastUpdateScoresTime)) lastUpdateScoresTime = new DateTime(2017, 1, 1).ToString();
                return lastUpdateScoresTime;
            }
            protected internal set => lastUpdateScoresTime = value;
        }
        /// <summary>
        /// Last texture loading time time span
        /// </summary>
        public TimeSpan LastUpdatePhotoTimeSpan
        {
            get
            {
                // The stored string is parsed with the current culture. The result is the time
                // elapsed from then until DateTime.Now.
                DateTime dt = Convert.ToDateTime(LastUpdatePhotoTime);
                return DateTime.Now - dt;
            }
        }

        /// <summary>
        /// Last user info update (firstName, last name, scores) time span
        /// </summary>
        public TimeSpan LastUpdateScoresTimeSpan
        {
            get
            {
                DateTime dt = Convert.ToDateTime(LastUpdateScoresTime);
                return DateTime.Now - dt;
            }
        }

        public bool IsTextureBytesFailed()
        {
            return TextureBytes == null || TextureBytes.Length == 0;
        }

        public bool IsIdFailed()
        {
            return string.IsNullOrEmpty(ID);
        }

        public bool IsFirstNameFailed()
        {
            return string.IsNullOrEmpty(FirstName);
        }

        /// <summary>
        /// A profile counts as valid only when it has texture bytes, an ID and a first name. A
        /// missing picture alone makes it invalid.
        /// </summary>
        public bool IsValid()
        {
            return !IsTextureBytesFailed() && !IsIdFailed() && !IsFirstNameFailed();
        }
        /// <summary>
        /// get level score by level number, min - 1
        /// </summary>
        /// <returns></returns>
        public int GetLevelScore(int level)
        {
            // level is 1-based. Values below 1 or above the stored count return 0. With 3 scores,
            // level 3 reads index 2 and level 4 returns 0.
            if (LevelsScores == null || LevelsScores.Count < level ||level <1) return 0;
            int index = level - 1;
            // After the check above the index is already in range, so the clamp does not change
            // it.
            index = Mathf.Clamp(index, 0, LevelsScores.Count - 1);
            return LevelsScores[index];
        }
        // for debug
        public override string ToString()
        {
            return "First name: " + FirstName + "; last name: " + LastName + "; id:  " + ID + "; last updated:  " + LastUpdatePhotoTime + "; lifesCount: " + livesCount;
        }
    }

    // Contains all info from app request 
    // ID - message/object ID
    // from - sender who are you
    // id - sender ID
    // name - sender name
    // message - recipient - text from sender to 
    // id - users id to auto fill request dialog
    // name - users name to auto fill request dialog
    [System.Serializable]
    public class AppRequest
    {
        /// <summary>
        /// The fields keep the sender, the recipient, the object id used for deletion, the message
        /// and the data payload of one request.
        /// </summary>
        public string fromName;
        public string fromID;
        public string obID;
        public string message;
        public string data;
        public string toName;
        public string toID;
        public DateTime createdTime;
        /// <summary>
        /// This holds the raw "created_time" text. createdTime is the parsed value, or the
        /// construction time for locally built requests.
        /// </summary>
        string created_time;



        /// <summary>
        /// Used for requests built in code. The creation time is the local time of construction.
        /// </summary>
        public AppRequest(string fromName, string fromID, string obID, string message, string data, string toName, string toID)
        {
            this.fromName = fromName;
            this.fromID = fromID;
            this.obID = obID;
            this.message = message;
            this.data = data;
            this.toName = toName;
            this.toID = toID;
            this.createdTime = DateTime.Now;
        }

        public AppRequest(Dictionary<string, object> jsonDict)
        {
            var d = jsonDict;

            // The "to", "id", "message" and "created_time" keys are read with the indexer, so they
            // must be present. "from" and "data" are optional and default to empty values.
            var to = d["to"] as Dictionary<string, object>;

            data = string.Empty;
            if (d.ContainsKey("data"))
            {
                data = d["data"] as string;
            }

            // When there is no "from" key, this empty dictionary makes fromName and fromID stay
            // empty strings.
            Dictionary<string, object> from = new Dictionary<string, object>();
            if (d.ContainsKey("from"))
            {
                from = d["from"] as Dictionary<string, object>;
            }

            fromName = string.Empty;
            if (from.ContainsKey("name"))
                fromName = from["name"] as string;

            fromID = string.Empty;
            if (from.ContainsKey("id"))
                fromID = from["id"] as string;

            // obID is the id passed to FBholder when the request is deleted.
            obID = d["id"] as string;

            message = d["message"] as string;

            toName = to["name"] as string;

            toID = to["id"] as string;

            created_time = d["created_time"] as string;
            // The raw text is kept and also converted into createdTime.
            this.createdTime = ParseFBCreatedTime(this.created_time);
        }

        public void Delete()
        {
            // The call is made only when an FBholder instance exists. Otherwise nothing happens
            // and no callback is invoked.
            if (FBholder.Instance) FBholder.Instance.DeleteAppRequest(obID, null);
        }

        public void Delete(Action<bool> completeCallBack)
        {
            if (FBholder.Instance) FBholder.Instance.DeleteAppRequest(obID, completeCallBack);
        }

        public override string ToString()
        {
            return "Object ID: " + obID + " ; Sender message: " + message + " ; Sender name: " + fromName + " ; Sender ID: " + fromID + " ; Recipient name: " + toName + " ; Recipient ID: " + toID + " ; Data: " + data + " ; CreatedTime Time:" + this.createdTime;
        }

        /// <summary>
        /// Expects text shaped like yyyy-MM-ddTHH:mm:ss followed by an offset. Only the first six
        /// numeric parts are used.
        /// </summary>
        public static DateTime ParseFBCreatedTime(string fbCreatedTime)
        {
            int year;
            int month;
            int day;
            int hour;
            int minute;
            int second;

            // Splitting on '+', '-', 'T' and ':' gives year, month, day, hour, minute and second
            // as elements 0 to 5. The offset, if any, lands in later elements and is ignored.
            string[] arr = fbCreatedTime.Split('+', '-', 'T', ':');

            // All six parts must parse as integers. The resulting DateTime carries no offset and
            // keeps the written clock values.
            if (int.TryParse(arr[0], out year) &&
                int.TryParse(arr[1], out month) &&
                int.TryParse(arr[2], out day) &&
                int.TryParse(arr[3], out hour) &&
                int.TryParse(arr[4], out minute) &&
                int.TryParse(arr[5], out second))
            {
                return new DateTime(year, month, day, hour, minute, second);
            }
            else
            {
                // Any part that fails to parse falls back to the current local time instead of
                // throwing.
                return DateTime.Now;
            }
        }
    }

}
