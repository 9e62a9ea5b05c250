// The main menu, the Loading splash and the share scene, named and wired as their scripts find them.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the main menu: managers and saving at the root, then a hidden settings layer with
        /// the share buttons. After that comes the menu canvas, whose GUIEvents script is handed
        /// every panel and picture it shows or hides.
        /// </summary>
        static void Main()
        {
            // Managers the menu's buttons call (FaceBookManager and MySQLController make themselves).
            Managers();
            Ui.Obj("SaveJson", null).AddComponent<SaveJson>();

            GameObject global = Ui.Obj("CanvasGlobal", null);
            // The settings layer starts hidden and carries the same share buttons as the share
            // scene.
            GameObject settings = Ui.Obj("Settings", global, false);
            ShareButtons(settings);
            Ui.Text("MenuPause", global, "Paused", false);

            GameObject canvas = Ui.Obj("Canvas", null);
            GUIEvents gui = canvas.AddComponent<GUIEvents>();
            gui.MainNoInternetConnection = Ui.Text("MainNoInternetConnection", canvas, "No internet connection").gameObject;
            gui.lbluserName = Ui.Text("lbluserName", canvas, "Hi, Guest").gameObject;
            gui.ProfilePicImg = Ui.Image("ProfilePicImg", canvas).gameObject;
            // The login button starts visible and the logout button hidden, matching a guest who
            // has not logged in.
            gui.BtnLoggedIn = Ui.Button("FaceBookLogin", canvas, gui.FaceBookLogin).gameObject;
            gui.BtnLoggedOut = Ui.Button("FaceBookLogout", canvas, gui.FaceBookLogout, false).gameObject;
            gui.text = Ui.Text("FbText", canvas, "Connect to Facebook: +30 gems").gameObject;
            gui.image = Ui.Image("FbImage", canvas).gameObject;
            gui.guestbtn = Ui.Image("guestbtn", canvas).gameObject;
            gui.countbtn = Ui.Image("countbtn", canvas, false).gameObject;
            Ui.Button("Play", canvas, gui.Play);
            Ui.Button("Settings", canvas, gui.Settings);
            Ui.Button("Pause", canvas, gui.Pause);
            Ui.Button("QuitOkBtnClick", canvas, gui.QuitOkBtnClick);
            Ui.Button("ProfileClk", canvas, gui.ProfileClk);
            Ui.Button("Share", canvas, gui.Share);
            Ui.Button("Invite", canvas, gui.Invite);
            Ui.Button("ShareWithUsers", canvas, gui.ShareWithUsers);
            gui.PrivacyPanel = Ui.Obj("PrivacyPanel", canvas, false);

            // Each popup comes from Panel, so it starts hidden and holds one message text; its
            // button is added as a child afterwards.
            gui.NotFb = Panel("NotFb", canvas, "Log in with Facebook to see the leaderboard");
            Ui.Button("NoFbClk", gui.NotFb, gui.NoFbClk);
            gui.AfterFb = Panel("AfterFb", canvas, "Thanks for logging in: 30 gems for you");
            Ui.Button("AfterFbclose", gui.AfterFb, gui.AfterFbclose);
            gui.NoInternetPanel = Panel("NoInternetPanel", canvas, "No internet connection");
            Ui.Button("nointerclk", gui.NoInternetPanel, gui.nointerclk);

            // The leaderboard window: friends' gems list (GUIEvents) and the three tabs (PaneManage).
            GameObject board = Ui.Obj("MainLeaderPanel", canvas, false);
            gui.MainLeaderPanel = board;
            gui.ProfilePicImg1 = Ui.Image("ProfilePicImg1", board).gameObject;
            Ui.Button("LeaderClose", board, gui.LeaderClose);
            Ui.Button("LeaderClk", board, gui.LeaderClk);
            // The friends' list starts hidden, and its rows have no index text, unlike the three
            // ranked tab lists.
            gui.LeaderPanel = Ui.Obj("LeaderPanel", board, false);
            gui.LeaderPanel.AddComponent<MaxGemsListScript1>().items = Rows(gui.LeaderPanel, false);

            PaneManage pane = board.AddComponent<PaneManage>();
            pane.txtInfo = Ui.Text("txtInfo", board, "Gems");
            // The rank tab's selected mark starts visible and the other two start hidden, matching
            // the rank panel being the only one of the three shown at start.
            pane.RankBtn = Tab("RankClk", "RankBtn", board, pane.RankClk, true);
            pane.CurrentlBtn = Tab("CurrentClk", "CurrentlBtn", board, pane.CurrentClk, false);
            pane.WeeklvlBtn = Tab("WeekClk", "WeeklvlBtn", board, pane.WeekClk, false);
            pane.RankPanel = Ui.Obj("RankPanel", board);
            pane.RankPanel.AddComponent<MaxGemsListScript>().items = Rows(pane.RankPanel, true);
            pane.CurrentlvlPanel = Ui.Obj("CurrentlvlPanel", board, false);
            pane.CurrentlvlPanel.AddComponent<MaxlvListScript>().items = Rows(pane.CurrentlvlPanel, true);
            pane.WeeklvlPanel = Ui.Obj("WeeklvlPanel", board, false);
            pane.WeeklvlPanel.AddComponent<MaxWeekListScript>().items = Rows(pane.WeeklvlPanel, true);

            // Cross-promotion: one template app button in the container's content row.
            GameObject more = Ui.Obj("MoreGames", canvas);
            more.AddComponent<AudioSource>();
            Jsonstring apps = more.AddComponent<Jsonstring>();
            apps.mainContainer = Ui.Obj("Container", more);
            // One template app button named 0 inside Content, placed 460 units left of its anchor.
            GameObject app = Ui.Button("0", Ui.Obj("Content", apps.mainContainer), null).gameObject;
            app.GetComponent<RectTransform>().anchoredPosition = new Vector2(-460, 0);
            Ui.Image("Frame", app);
            Ui.Text("AppName", app, "App");
            Ui.Image("Icon", app);
            Ui.Button("BtnClick", more, apps.BtnClick);
        }

        static void Loading()
        {
            GameObject canvas = Ui.Obj("Canvas", null);
            // The splash script takes the consent panel, the hidden loading texts, the continue
            // picture, and the loading screen with its slider.
            keyword splash = canvas.AddComponent<keyword>();
            splash.KeywordPanel = Panel("KeywordPanel", canvas, "By playing you accept the privacy policy");
            Ui.Button("startclk", splash.KeywordPanel, splash.startclk);
            splash.loading = Ui.Text("loading", canvas, "Loading...", false).gameObject;
            splash.Contimg = Ui.Image("Contimg", canvas, false).gameObject;
            // The continue button sits inside the hidden Contimg and gets an Animator on its own
            // object.
            Ui.Button("Cont", splash.Contimg, splash.cunClkbtn).gameObject.AddComponent<Animator>();
            splash.Loading1 = Ui.Text("Loading1", canvas, "Loading...", false).gameObject;
            splash.loadingScreenObj = Ui.Obj("loadingScreenObj", canvas, false);
            splash.slider = Ui.Obj("Slider", splash.loadingScreenObj).AddComponent<Slider>();
        }

        static void Share()
        {
            // The share scene holds only the three share buttons on a root canvas.
            ShareButtons(Ui.Obj("Canvas", null));
        }

        static void ShareButtons(GameObject parent)
        {
            // Used both by the main menu, under its hidden settings layer, and by the share scene;
            // ShareAndRate goes on the parent itself.
            ShareAndRate share = parent.AddComponent<ShareAndRate>();
            Ui.Button("OnAndroidTextSharingClick", parent, share.OnAndroidTextSharingClick);
            Ui.Button("RateUs", parent, share.RateUs);
            Ui.Button("ReadMore", parent, share.ReadMore);
        }

        static GameObject Panel(string name, GameObject parent, string message)
        {
            // The panel is an image that starts hidden, with a child text named Message. The
            // caller gets the panel object, not the text.
            GameObject panel = Ui.Image(name, parent, false).gameObject;
            Ui.Text("Message", panel, message);
            return panel;
        }

        // A tab button with its "selected" mark, the object PaneManage shows for the open tab.
        static GameObject Tab(string name, string mark, GameObject parent, UnityEngine.Events.UnityAction onClick, bool selected)
        {
            // Returns the mark, not the button. Tab("RankClk", "RankBtn", board, pane.RankClk,
            // true) makes a button RankClk with a visible child RankBtn, and that child is what
            // PaneManage stores.
            return Ui.Image(mark, Ui.Button(name, parent, onClick).gameObject, selected).gameObject;
        }

        // Leaderboard rows as the list scripts find their children.
        static Transform[] Rows(GameObject list, bool ranked)
        {
            // Always six rows, Row1 to Row6, each with placeholder name - and score 0. Ranked rows
            // also get an index text reading -, and every row has a profile picture holding a raw
            // image.
            Transform[] rows = new Transform[6];
            for (int i = 0; i < rows.Length; i++)
            {
                GameObject row = Ui.Image("Row" + (i + 1), list).gameObject;
                if (ranked) Ui.Text("LIndex-Text", row, "-");
                Ui.Text("LName-Text", row, "-");
                Ui.Text("LScore-Text", row, "0");
                Ui.Raw("Image", Ui.Image("LProfile-Image", row).gameObject);
                rows[i] = row.transform;
            }
            return rows;
        }
    }
}
