/*
 * Builds the rows of the friends popup for one of six tabs. The static tabType is set by the
 * caller before the window opens, and RefreshWindow reads it to pick the builder. Every builder
 * first removes the FriendsLine rows already under FriendsParent, then instantiates one prefab row
 * per entry and stores that row in the matching SocialFriend's FLine. It then shows ScrollFlag
 * when there are more than six rows. Row buttons capture their friend and call FBholder for life
 * requests and posts, and GUIController for result messages.
 */
using Mirelix;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Mirelix
{
    public class FriendsWindowController : PopUpsController
    {
        public Transform FriendsParent;
        public GameObject ScrollFlag;
        private int friendsCount;
        public GameObject friendLeaderBoardPrefab;
        public GameObject friendMessagesPrefab;
        public GameObject friendLiveRequestPrefab;
        public GameObject friendRatingPrefab;
        public Text caption;
        /// <summary>
        /// Single live instance, set by the first Awake.
        /// </summary>
        public static FriendsWindowController Instance;
        /// <summary>
        /// Static so GUIController can choose the tab before the window prefab is instantiated.
        /// RefreshWindow then reads it.
        /// </summary>
        public static TabType tabType = TabType.FriendFullScoreLeaderBoard;
        private static int CurrentLevel{ get { return SimpleGameController.currentLevel; } }

        private void Awake()
        {
            // A second controller destroys its own GameObject and leaves the first as Instance.
            if (Instance)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }
        }

        public override void RefreshWindow()
        {
            // With no player profile no tab is built, but base.RefreshWindow still runs.
            if (ProfilesHolder.PlayerProfile != null)
            {
                switch (tabType)
                {
                    case TabType.FriendFullScoreLeaderBoard:
                        CreateFullScoreLeaderBoardTab(true);
                        break;

                    case TabType.GlobalFullScoreLeaderBoard:
                        CreateFullScoreLeaderBoardTab(false);
                        break;

                    case TabType.FriendLevelRating:
                         // Level tabs show the player's PassedLevel;
                         // CreateLevelScoreLeaderBoardTab raises values below 1 to 1.
                         CreateLevelScoreLeaderBoardTab(true, ProfilesHolder.PlayerProfile.PassedLevel);
                        break;

                    case TabType.GlobalLevelRating:
                        CreateLevelScoreLeaderBoardTab(false, ProfilesHolder.PlayerProfile.PassedLevel);
                        break;

                    case TabType.AskSend:
                        CreateAskSendTab();
                        break;

                    case TabType.Messages:
                        CreateMessagesTab();
                        break;

                    default:
                        break;
                }
            }

            base.RefreshWindow();
        }

        public void Cancel_Click()
        {
            CloseWindow();
        }

        internal void CreateAskSendTab()
        {
            caption.text = "Lifes Request";

            // clear before create
            FriendsLine[] flns = FriendsParent.GetComponentsInChildren<FriendsLine>();
            // DestroyImmediate removes the old rows at once, so they do not sit beside the new
            // rows until the end of the frame.
            foreach (FriendsLine fln in flns) DestroyImmediate(fln.gameObject);

            List<SocialFriend> friends = ProfilesHolder.GetGameFriends();

            if (friends != null)
            {
                friends.ForEach(f =>
                {
                    GameObject fLineGo = Instantiate(friendLiveRequestPrefab);
                    // The row is created without a parent, so its world scale equals this value.
                    // SetParent keeps the world transform by default, which leaves the row at a
                    // local scale of about one under FriendsParent.
                    fLineGo.transform.localScale = FriendsParent.transform.lossyScale;
                    fLineGo.transform.SetParent(FriendsParent.transform);
                    FriendsLifeRequestLine fLine = fLineGo.GetComponent<FriendsLifeRequestLine>();
                    // The friend keeps a reference to its row.
                    f.FLine = fLine;

                    // Each lambda captures its own friend f, so every row's buttons act on that
                    // row's friend. Both calls pass no completion callback.
                    fLine.askButton.onClick.AddListener(() =>
                    {
                        FBholder.Instance.AskRequestForLife(f, null);
                    });

                    fLine.sendButton.onClick.AddListener(() =>
                    {
                        FBholder.Instance.SendLifeRequest(f, null);
                    });

                });
            }

            // The flag depends on the friend count, e.g. 7 friends show it and 6 hide it; a null
            // list hides it.
            if (ScrollFlag) ScrollFlag.SetActive(friends != null && friends.Count > 6);
        }

        internal void CreateMessagesTab()
        {
            caption.text = "Messages";

            FriendsLine[] flns = FriendsParent.GetComponentsInChildren<FriendsLine>();
            foreach (FriendsLine fln in flns) DestroyImmediate(fln.gameObject);

            List<SocialFriend> friends = ProfilesHolder.GetGameFriends();

            // Hidden before the null check, so a null friend list leaves the flag off.
            if (ScrollFlag) ScrollFlag.SetActive(false);
            if (friends == null) return;

            // Counts rows, not friends: a friend with both sent and asked lives adds two rows.
            int counter = 0;
            friends.ForEach(f =>
            {
                if (f.sendedLifes != null && f.sendedLifes.Count != 0)
                {
                    counter++;
                    GameObject fSendedLineGo = Instantiate(friendMessagesPrefab);
                    fSendedLineGo.transform.localScale = FriendsParent.transform.lossyScale;
                    fSendedLineGo.transform.SetParent(FriendsParent.transform);
                    FriendsMessagesLine fL = fSendedLineGo.GetComponent<FriendsMessagesLine>();
                    // The text includes the current number of pending lives, e.g. 2 gives "a life
                    // (2)".
                    fL.messageText.text = "Send you" + Environment.NewLine + "a life (" + f.sendedLifes.Count + ")";
                    // When a friend has both kinds of message, the asked-life row built below
                    // replaces this reference.
                    f.FLine = fL;
                    fL.okButton.gameObject.SetActive(false);
                    fL.getButton.onClick.AddListener(() =>
                    {
                        // Disabled while the request runs, so repeated taps do not start more
                        // requests.
                        fL.getButton.interactable = false;
                        f.DeleteSendedLifeRequest(success =>
                        {
                            if (success)
                            {
                                // A life is added only after the request reports success. The text
                                // and button then use the list's current count, and the button
                                // stays enabled only while lives remain.
                                ProfilesHolder.PlayerProfile.AddLive();
                                fL.messageText.text = "Send you" + Environment.NewLine + "a life (" + f.sendedLifes.Count + ")";
                                fL.getButton.interactable = (f.sendedLifes.Count > 0);
                                GUIController.Instance.ShowMessage("Success!!!", "Life added succesfully.", 3f, null);
                            }
                            else
                            {
                                // On failure the button comes back if any sent lives remain, so
                                // the player can retry.
                                fL.getButton.interactable = (f.sendedLifes.Count > 0);
                                GUIController.Instance.ShowMessage("Error!!!", "Check facebook connection.", 3f, null);
                            }
                        });
                    });
                }

                if (f.askedLifes != null && f.askedLifes.Count != 0)
                {
                    counter++;
                    GameObject fAskLineGo = Instantiate(friendMessagesPrefab);
                    fAskLineGo.transform.localScale = FriendsParent.transform.lossyScale;
                    fAskLineGo.transform.SetParent(FriendsParent.transform);
                    FriendsMessagesLine fL = fAskLineGo.GetComponent<FriendsMessagesLine>();
                    fL.messageText.text = "Ask you" + Environment.NewLine + "a life (" + f.askedLifes.Count + ")";
                    f.FLine = fL;
                    fL.getButton.gameObject.SetActive(false);
                    fL.okButton.gameObject.SetActive(true);
                    // The tap starts the delete with an empty callback and hides the row at once,
                    // whatever the result.
                    fL.okButton.onClick.AddListener(() =>
                    {
                        f.DeleteAskForLifeRequest(success =>
                        {
                        });

                        fAskLineGo.SetActive(false);
                    });
                }
            });
            ScrollFlag.SetActive(counter > 6);
        }

        internal void CreateFullScoreLeaderBoardTab(bool onlyGameFriends)
        {
            caption.text = "Score rating";

            // clear before create
            FriendsLine[] flns = FriendsParent.GetComponentsInChildren<FriendsLine>();
            foreach (FriendsLine fln in flns) DestroyImmediate(fln.gameObject);

            // True uses game friends only; false uses all users.
            List<SocialFriend> fri = onlyGameFriends ? ProfilesHolder.GetGameFriends() : ProfilesHolder.GetAllUsers();

            if (fri == null)
            {
                ScrollFlag.SetActive(false);
                return;
            }

            // The player is added as a SocialFriend so the player's own row is ranked with the
            // others.
            fri.Add(new SocialFriend(ProfilesHolder.PlayerProfile));
            // The parameters are swapped, so the comparison reads second.CompareTo(first) and
            // sorts by FullScore in descending order. For 50 and 80 it returns 1, so 80 comes
            // first. A null element gets -1 when second and 1 when first, which moves it after
            // every non-null element.
            fri.Sort((b, a) => { if (a == null && b == null) { return 0; } else if (a == null) { return -1; } else if (b == null) { return 1; } else return a.FullScore.CompareTo(b.FullScore); });
            int place = 0;
            fri.ForEach(f =>
            {
                GameObject fLineGo = Instantiate(friendLeaderBoardPrefab);
                fLineGo.transform.localScale = FriendsParent.transform.lossyScale;
                fLineGo.transform.SetParent(FriendsParent.transform);
                FriendsLeaderBoardLine fLine = fLineGo.GetComponent<FriendsLeaderBoardLine>();
                f.FLine = fLine;

                // The place is incremented before use, so the first row shows 1.
                fLine.SetPosition(++place);
                fLine.SetScore(f.FullScore);
            });
            // The count includes the added player row.
            ScrollFlag.SetActive(fri.Count > 6);
        }

        internal void CreateLevelScoreLeaderBoardTab(bool onlyGameFriends, int level)
        {
            // Levels below 1 become 1, e.g. 0 or -3 gives level 1.
            level = level < 1 ? 1 : level;
            caption.text = "Level " + level + " rating";

            // clear before create
            FriendsLine[] flns = FriendsParent.GetComponentsInChildren<FriendsLine>();

            Debug.Log("Passed level: "+ProfilesHolder.PlayerProfile.PassedLevel + " " + ProfilesHolder.PlayerProfile.GetLevelScore(ProfilesHolder.PlayerProfile.PassedLevel));

            foreach (FriendsLine fln in flns) DestroyImmediate(fln.gameObject);

            List<SocialFriend> fri = onlyGameFriends ? ProfilesHolder.GetGameFriends() : ProfilesHolder.GetAllUsers();

            if (fri == null)
            {
                if (ScrollFlag)ScrollFlag.SetActive(false);
                return;
            }
            fri.Add(new SocialFriend(ProfilesHolder.PlayerProfile));
            // Same descending, nulls-last ordering as the full-score tab, using the score for this
            // level.
            fri.Sort((b, a) => { if (a == null && b == null) { return 0; } else if (a == null) { return -1; } else if (b == null) { return 1; } else return a.GetLevelScore(level).CompareTo(b.GetLevelScore(level)); });
            int place = 0;
            fri.ForEach(f =>
            {
                GameObject fLineGo = Instantiate(friendRatingPrefab);
                fLineGo.transform.localScale = FriendsParent.transform.lossyScale;
                fLineGo.transform.SetParent(FriendsParent.transform);
                FriendsLevelRatingLine fLine = fLineGo.GetComponent<FriendsLevelRatingLine>();
                f.FLine = fLine;
                fLine.SetPosition(++place);
                fLine.SetScore(f.GetLevelScore(level));
                fLine.challengeButton.onClick.AddListener(() =>
                {
                    // The line with the player's ID is the player's own row. Its button posts a
                    // celebration; on every other row it posts a challenge to that friend.
                    if (f.ID == ProfilesHolder.PlayerProfile.ID) //celebrate 
                    {
                        Texture2D celebrateTexture = FBholder.Instance.CreateCelebrateTexture(ProfilesHolder.PlayerProfile, level);
                        // The sprite covers the whole texture with a centred pivot. A null texture
                        // gives a null sprite, so the dialog gets no image.
                        Sprite sp = celebrateTexture != null ? Sprite.Create(celebrateTexture, new Rect(0f, 0f, celebrateTexture.width, celebrateTexture.height), new Vector2(0.5f, 0.5f)) : null;
                        string postMessage = "Are you sure you want to publish this post?";
                        string publishTitle = "I celebrate!!!";
                        string publishDescription = "Good day";
                        // The cancel and no handlers are empty but not null, so GUIController
                        // shows those buttons. Only yes posts, and PostMessage reports the result.
                        GUIController.Instance.ShowFacebookPostMessage("Facebook", postMessage, sp, publishTitle, () =>
                        {
                            FBholder.Instance.PostChallenge(publishTitle, publishDescription, celebrateTexture, PostMessage);

                        }, () =>
                        {
                            // all cancelled
                        }, () =>
                        {
                            // cancel
                        });
                    }
                    else //challenge
                    {
                        // Built from the player, the friend on this row and the level.
                        Texture2D chalTexture = FBholder.Instance.CreateChallengeTexture(ProfilesHolder.PlayerProfile, f, level);
                        Sprite sp = chalTexture != null ? Sprite.Create(chalTexture, new Rect(0f, 0f, chalTexture.width, chalTexture.height), new Vector2(0.5f, 0.5f)) : null;
                        string postMessage = "Are you sure you want to publish this post?";
                        string publishTitle = "I challenge you!!!";
                        string publishDescription = "Good day";
                        GUIController.Instance.ShowFacebookPostMessage("Facebook", postMessage, sp, publishTitle, () =>
                        {
                            FBholder.Instance.PostChallenge(publishTitle, publishDescription, chalTexture, PostMessage);

                        }, () =>
                        {
                            // all cancelled
                        }, () =>
                        {
                            // cancel
                        });
                    }
                });
            });
            if (ScrollFlag) ScrollFlag.SetActive(fri.Count > 6);
        }

        private void PostMessage(bool postGood)
        {
            // This local caption hides the caption Text field.
            string caption = postGood ? "Sucess" : "Error";
            string message = postGood ? "Your message posted." : "Your message not posted.";
            // The result message closes itself after 2 seconds.
            GUIController.Instance.ShowMessage(caption, message, 2f, null);
        }
	}
}
