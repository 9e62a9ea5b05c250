/*
 * Manages the popups shown on the popup canvas and the social login button. Each popup prefab is
 * instantiated under the canvas and stretched to it. It is then given open and close handlers that
 * add it to PopupsList and, on close, remove and destroy it before running the caller's callbacks.
 * Message and post windows show one button per non-null callback and route the chosen Answer to
 * that callback. Timed messages close themselves from a coroutine. FBholder's login and logout
 * events switch the login button's listener between FBlogin and FBlogOut.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Mirelix
{
    public class GUIController : MonoBehaviour
    {
        [Space(8), Header("PopUpCanvas")]
        public Canvas popup;

        [Space(8), Header("PopUp windows prefabs")]
        public GameObject FriendWindowPrefab;
        public GameObject RatingPrefab;
        public GameObject MessageWindowPrefab;
        public GameObject FacebookPostWindowPrefab;

        public Button loginButton;
        [Space(8), Header("Opened popUp windows")]
        public List<GameObject> PopupsList;
        [Space(8), Header("Refresh handlers")]
        public UnityEvent GUIrefreshers; // handlers to update gui
        public static GUIController Instance;

        private void Awake()
        {
            // Any later controller destroys its own GameObject, keeping the first as Instance.
            if (Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }
        }

		private void Start()
		{
            // A new list replaces whatever the field held before Start.
            PopupsList = new List<GameObject>();
            FBholder.LoginEvent += OnLoginFaceBook;
            FBholder.LogoutEvent += OnLogoutFaceBook;
            // The button starts as a login button; the event handlers below swap its listener.
            loginButton.onClick.AddListener(FBholder.Instance.FBlogin);
        }

        private void OnLogoutFaceBook()
        {
            if (loginButton)
            {
                Text text = loginButton.GetComponentInChildren<Text>();
                text.text = "Connect";
                // UnityEvent listeners compare delegates by method and target, so this removes the
                // FBlogOut listener added on login.
                loginButton.onClick.RemoveListener(FBholder.Instance.FBlogOut);
                loginButton.onClick.AddListener(FBholder.Instance.FBlogin);
            }

        }

        private void OnLoginFaceBook(bool isLogined, string error)
        {
            if (loginButton)
            {
                Text text = loginButton.GetComponentInChildren<Text>();

                if (isLogined)
                {
                    // Swaps listeners so that a tap after a successful login logs out.
                    loginButton.onClick.RemoveListener(FBholder.Instance.FBlogin);
                    loginButton.onClick.AddListener(FBholder.Instance.FBlogOut);
                    text.text = "Disconnect";
                }
                else
                {
                    text.text = "Connect";
                    loginButton.onClick.RemoveListener(FBholder.Instance.FBlogOut);
                    // The button may already hold the login listener (from Start or an earlier
                    // failed attempt), so it is removed first to keep just one.
                    loginButton.onClick.RemoveListener(FBholder.Instance.FBlogin);
                    loginButton.onClick.AddListener(FBholder.Instance.FBlogin);
                }
            }
        }

        void PopUpOpenH(GameObject gO)
        {
            // The list holds no duplicates, so repeated open calls register a window once.
            if (PopupsList.IndexOf(gO) == -1)
                PopupsList.Add(gO);
        }

        void PopUpCloseH(GameObject gO)
        {
            // Only registered windows are destroyed; an unregistered object is left alone.
            if (PopupsList.IndexOf(gO) != -1)
            {
                PopupsList.Remove(gO);
                Destroy(gO);
            }
        }

        internal bool HasNoPopUp
        {
            // True when no popup is registered as open.
            get { return PopupsList.Count == 0; }
        }

        internal void RefreshGui()
        {
            GUIrefreshers.Invoke();
        }

        private void ShowPopup(GameObject popup_prefab, Vector3 position, Transform parent, Action closeCallBack)
        {
            // After SetParent the local position and scale are set again, because SetParent keeps
            // the world transform.
            GameObject pu = Instantiate(popup_prefab, position, Quaternion.identity);
            pu.transform.SetParent(parent);
            pu.transform.localPosition = position;
            pu.transform.localScale = Vector3.one;
            RectTransform rt = pu.GetComponent<RectTransform>();
            // Zero offsets put the window's edges on its anchors, so a window anchored to its
            // parent's corners fills the canvas.
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            IPopUp pUp = pu.GetComponent<IPopUp>();
            // Window buttons stay disabled until the window's own open handling runs.
            pUp.SetControlActivity(false);
            // The close handler unregisters and destroys the window before the caller's callback
            // runs.
            pUp.PopUpInit(PopUpOpenH, g =>
            {
                PopUpCloseH(g);
                if (closeCallBack != null) closeCallBack();
            }); // if we want to control window from inside

            // Called after PopUpInit so the open and close handlers are set before the window
            // opens.
            pUp.OpenHandler();
        }

        private void ShowPopup(GameObject popup_prefab, Vector3 position, Transform parent, Action openCallBack, Action closeCallBack)
        {
            GameObject pu = Instantiate(popup_prefab, position, Quaternion.identity);
            pu.transform.SetParent(parent);
            pu.transform.localPosition = position;
            pu.transform.localScale = Vector3.one;
            RectTransform rt = pu.GetComponent<RectTransform>();
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            IPopUp pUp = pu.GetComponent<IPopUp>();
            pUp.SetControlActivity(false);
            // Same as the overload above, but the open handler also runs openCallBack after
            // registering the window.
            pUp.PopUpInit(g => { PopUpOpenH(g); if (openCallBack != null) openCallBack(); }, g =>
            {
                PopUpCloseH(g);
                if (closeCallBack != null) closeCallBack();
            }); // if we want to control window from inside

            pUp.OpenHandler();
        }

        public void ShowPopup(PopWindow pWindow, Action closeCallBack)
        {
            Vector3 position = Vector3.zero;
            Transform parent = popup.transform;

            // Vertical opens the friends window and Horizontal the rating window; any other value
            // opens nothing.
            switch (pWindow)
            {
                case PopWindow.Vertical:
                    ShowPopup(FriendWindowPrefab, position, parent, closeCallBack);
                    break;

                case PopWindow.Horizontal:
                    ShowPopup(RatingPrefab, position, parent, closeCallBack);
                    break;
            }
        }

        public void ShowPopup(PopWindow pWindow, Action openCallBack, Action closeCallBack)
        {
            Vector3 position = Vector3.zero;
            Transform parent = popup.transform;

            switch (pWindow)
            {
                case PopWindow.Vertical:
                    ShowPopup(FriendWindowPrefab, position, parent, openCallBack, closeCallBack);
                    break;

                case PopWindow.Horizontal:
                    ShowPopup(RatingPrefab, position, parent, openCallBack, closeCallBack);
                    break;
            }
        }

        public void SetControlActivity(bool activity)
        {
            // GetComponentsInChildren skips inactive objects by default, so only active buttons
            // change.
            Button[] buttons = GetComponentsInChildren<UnityEngine.UI.Button>();

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = activity;
            }
        }

        public void ShowFriendsMessages()
        {
            // The tab is set before the popup is created because the window reads it when it
            // refreshes.
            FriendsWindowController.tabType = TabType.Messages;
            ShowPopup(PopWindow.Vertical, null);
        }

        public void ShowFriendsLiveRequest()
        {
            FriendsWindowController.tabType = TabType.AskSend;
            ShowPopup(PopWindow.Vertical, null);
        }

        public void ShowFullScoreLeaderBoard()
        {
            // The leaderboard type in FBholder decides between friends-only and global rows.
            FriendsWindowController.tabType = FBholder.Instance.leaderBoardType == LeaderBoardType.Friends ? TabType.FriendFullScoreLeaderBoard : TabType.GlobalFullScoreLeaderBoard;
            ShowPopup(PopWindow.Vertical, null, null);
        }

        public void ShowLevelRating()
        {
            FriendsWindowController.tabType = FBholder.Instance.leaderBoardType == LeaderBoardType.Friends ? TabType.FriendLevelRating : TabType.GlobalLevelRating;
            ShowPopup(PopWindow.Horizontal, null);
        }

        public void ShareLink()
        {
            FBholder.Instance.ShareLink();
        }

        public void FeedShare()
        {
            FBholder.Instance.FeedShare();
        }

        internal void ShowMessageWithCloseButton(string caption, string message, Action cancelCallBack)
        {
            // Only cancel has a callback, so only the cancel button is shown.
            ShowMessageWithYesNoCloseButton(caption, message, null, cancelCallBack, null);
        }

        internal void ShowMessageWithYesCloseButton(string caption, string message, Action yesCallBack, Action cancelCallBack)
        {
            ShowMessageWithYesNoCloseButton(caption, message, yesCallBack, cancelCallBack, null);
        }

        internal void ShowMessageWithYesNoButton(string caption, string message, Action yesCallBack, Action noCallBack)
        {
            ShowMessageWithYesNoCloseButton(caption, message, yesCallBack, null, noCallBack);
        }

        internal void ShowMessageWithYesNoCloseButton(string caption, string message, Action yesCallBack, Action cancelCallBack, Action noCallBack)
        {
            Transform parent = popup.transform;
            Vector3 position = Vector3.zero;

            GameObject pu = Instantiate(MessageWindowPrefab, position, Quaternion.identity);
            pu.transform.SetParent(parent);
            pu.transform.localPosition = position;
            pu.transform.localScale = Vector3.one;
            RectTransform rt = pu.GetComponent<RectTransform>();
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;

            PostMessagesWindowController pUp = pu.GetComponent<PostMessagesWindowController>();
            pUp.SetControlActivity(false);
            // The window is unregistered and destroyed first; then its Answer picks the callback.
            // An answer other than Yes, Cancel or No runs nothing.
            pUp.PopUpInit(PopUpOpenH, g =>
            {
                PopUpCloseH(g);

                switch (pUp.Answer)
                {
                    case MessageAnswer.Yes:
                        if (yesCallBack != null) yesCallBack();
                        break;
                    case MessageAnswer.Cancel:
                        if (cancelCallBack != null) cancelCallBack();
                        break;
                    case MessageAnswer.No:
                        if (noCallBack != null) noCallBack();
                        break;
                    default:
                        break;
                }
            });

            // Each button is visible only when its callback is non-null. With all three null the
            // window has no buttons.
            pUp.yesButton.gameObject.SetActive(yesCallBack != null);
            pUp.cancelButton.gameObject.SetActive(cancelCallBack != null);
            pUp.noButton.gameObject.SetActive(noCallBack != null);

            // Text is set before OpenHandler so the window opens with its content in place.
            pUp.Message = message;
            pUp.Caption = caption;
            pUp.OpenHandler();
        }

        public void ShowMessage(string caption, string message, float showTime, Action completeCallBack)
        {
            // Runs on this MonoBehaviour, so the timer stops if this object is disabled or
            // destroyed.
            StartCoroutine(ShowMessageC(caption, message, showTime, completeCallBack));
        }

        IEnumerator ShowMessageC(string caption, string message, float showTime, Action completeCallBack)
        {
            Transform parent = popup.transform;
            Vector3 position = Vector3.zero;

            GameObject pu = Instantiate(MessageWindowPrefab, position, Quaternion.identity);
            pu.transform.SetParent(parent);
            pu.transform.localPosition = position;
            pu.transform.localScale = Vector3.one;
            RectTransform rt = pu.GetComponent<RectTransform>();
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;

            PostMessagesWindowController pUp = pu.GetComponent<PostMessagesWindowController>();
            pUp.SetControlActivity(false);
            // Here the callback runs before the window is unregistered, the reverse of the other
            // message windows.
            pUp.PopUpInit(PopUpOpenH, g =>
            {
                if (completeCallBack != null) completeCallBack();
                PopUpCloseH(g);
            });

            // All buttons are hidden, so the timer below is what closes the window.
            pUp.yesButton.gameObject.SetActive(false);
            pUp.cancelButton.gameObject.SetActive(false);
            pUp.noButton.gameObject.SetActive(false);

            pUp.Message = message;
            pUp.Caption = caption;
            pUp.OpenHandler();

            // WaitForSeconds uses scaled time, e.g. 3 closes the window after 3 seconds of game
            // time.
            yield return new WaitForSeconds(showTime);
            pUp.CloseWindow();
        }

        public void NextClk()
        {
            // Loads the scene by name, so a scene called "share" must be in the build.
            SceneManager.LoadScene("share");
        }

        public void ShowFacebookPostMessage(string caption, string message, Sprite publishSprite, string publishMessage, Action yesCallBack, Action cancelCallBack, Action noCallBack)
        {
            Transform parent = popup.transform;
            Vector3 position = Vector3.zero;

            GameObject pu = Instantiate(FacebookPostWindowPrefab, position, Quaternion.identity);
            pu.transform.SetParent(parent);
            pu.transform.localPosition = position;
            pu.transform.localScale = Vector3.one;
            RectTransform rt = pu.GetComponent<RectTransform>();
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;

            PostMessagesWindowController pUp = pu.GetComponent<PostMessagesWindowController>();
            pUp.SetControlActivity(false);
            pUp.PopUpInit(PopUpOpenH, g =>
            {
                PopUpCloseH(g);

                switch (pUp.Answer)
                {
                    case MessageAnswer.Yes:
                        if (yesCallBack != null) yesCallBack();
                        break;
                    case MessageAnswer.Cancel:
                        if (cancelCallBack != null) cancelCallBack();
                        break;
                    case MessageAnswer.No:
                        if (noCallBack != null) noCallBack();
                        break;
                    default:
                        break;
                }

            });

            pUp.yesButton.gameObject.SetActive(yesCallBack != null);
            pUp.cancelButton.gameObject.SetActive(cancelCallBack != null);
            pUp.noButton.gameObject.SetActive(noCallBack != null);

            pUp.Message = message;
            pUp.Caption = caption;
            pUp.publishImage.sprite = publishSprite;
            // Sizes the image to the sprite's pixel size.
            pUp.publishImage.SetNativeSize();
            pUp.publishText.text = publishMessage;
            pUp.OpenHandler();
        }
    } // end of class
} // end of namespace
