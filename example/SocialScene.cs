// The social scene (src/Mirelix): Facebook holder, web leaderboard, demo game, GUI with its popups and rows.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirelix;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the social scene. The web leaderboard comes first because the Facebook holder is
        /// handed it. Then come the demo game, the GUI and its popup canvas, a tools panel, and the
        /// window and row prefabs the GUI opens.
        /// </summary>
        static void Social()
        {
            WebLeaderBoard board = Ui.Obj("WebLeaderBoard", null).AddComponent<WebLeaderBoard>();
            board.defaultSprite = Ui.Blank("defaultSprite");

            FBholder fb = Ui.Obj("FBholder", null).AddComponent<FBholder>();
            // The holder uses the world leaderboard type and gets two 512 by 256 backgrounds and
            // three named fonts.
            fb.leaderBoardType = LeaderBoardType.World;
            fb.leaderBoard = board;
            fb.challengeBackGround = Background("challengeBackGround");
            fb.celebrateBackGround = Background("celebrateBackGround");
            fb.scoresFont = new Font("scoresFont");
            fb.levelFont = new Font("levelFont");
            fb.defaultFont = new Font("defaultFont");

            Ui.Obj("SimpleGameController", null).AddComponent<SimpleGameController>();

            GameObject canvas = Ui.Obj("Canvas", null);
            canvas.AddComponent<Canvas>();
            GUIController gui = canvas.AddComponent<GUIController>();
            // Popups get their own root object with a separate Canvas, which the GUI holds as
            // popup.
            GameObject popups = Ui.Obj("PopUpCanvas", null);
            gui.popup = popups.AddComponent<Canvas>();
            gui.GUIrefreshers = new UnityEvent();

            // FBholder swaps FBlogin and FBlogOut on this button (GUIController.Start and its login events).
            gui.loginButton = Ui.Button("LoginButton", canvas, null);
            Ui.Text("Text", gui.loginButton.gameObject, "Connect");
            Ui.Button("ShowFullScoreLeaderBoard", canvas, gui.ShowFullScoreLeaderBoard);
            Ui.Button("ShowLevelRating", canvas, gui.ShowLevelRating);
            Ui.Button("ShowFriendsLiveRequest", canvas, gui.ShowFriendsLiveRequest);
            Ui.Button("ShowFriendsMessages", canvas, gui.ShowFriendsMessages);
            Ui.Button("ShareLink", canvas, gui.ShareLink);
            Ui.Button("FeedShare", canvas, gui.FeedShare);
            Ui.Button("NextClk", canvas, gui.NextClk);

            // The host's test panel: calls no inspector button could make (they take callbacks).
            GameObject tools = Ui.Obj("Tools", null);
            Ui.Button("GetAppLink", tools, fb.GetAppLink);
            // Passes no callback, so this button only logs the invitable friends.
            Ui.Button("GetInvFriendsTextInfo", tools, () => Invitable(null));
            // Invites only the first invitable friend, and nobody when the list is empty.
            Ui.Button("InviteRequestFriend", tools, () => Invitable(list =>
            {
                if (list.Count > 0) FBholder.Instance.InviteRequestFriend(list[0], null);
            }));
            // Logs the returned users' first names and full scores joined by commas, or null when
            // no dictionary comes back.
            Ui.Button("GetTopRated", tools, () => WebLeaderBoard.Instance.GetTopRated(5, 1, 1, 1, users =>
                Debug.Log("Top rated: " + (users == null ? "null" : string.Join(", ", users.Values.Select(u => u.FirstName + " " + u.FullScore))))));
            Ui.Button("RecordsCount", tools, () => WebLeaderBoard.Instance.RecordsCount((err, n) =>
                Debug.Log("Records count: " + n + " error " + err)));
            Ui.Button("CreateTable", tools, () => WebLeaderBoard.Instance.CreateTable((err, ok) =>
                Debug.Log("Create table: " + ok + " error " + err)));
            Ui.Button("AddRandomRecords", tools, () => WebLeaderBoard.Instance.AddRandomRecords((err, ok) =>
                Debug.Log("Random records: " + ok + " error " + err)));
            // Asks for picture.png under the leaderboard's main folder and logs the texture size
            // only when a texture arrives.
            Ui.Button("GetPngFromServer", tools, () => WebLeaderBoard.Instance.GetPngFromServer(
                WebLeaderBoard.Instance.mainFolder + "picture.png", (ok, tex) =>
                Debug.Log("PNG from server: " + ok + (tex != null ? " " + tex.width + "x" + tex.height : ""))));

            // Each row prefab is made once and shared: both friends windows get the same four
            // rows, so the rows must exist before the windows.
            GameObject leaderRow = Row<FriendsLeaderBoardLine>("FriendsLeaderBoardLine");
            GameObject ratingRow = Row<FriendsLevelRatingLine>("FriendsLevelRatingLine");
            GameObject lifeRow = Row<FriendsLifeRequestLine>("FriendsLifeRequestLine");
            GameObject messageRow = Row<FriendsMessagesLine>("FriendsMessagesLine");
            gui.FriendWindowPrefab = FriendsWindow("FriendsWindow", leaderRow, ratingRow, lifeRow, messageRow);
            gui.RatingPrefab = FriendsWindow("RatingWindow", leaderRow, ratingRow, lifeRow, messageRow);
            gui.MessageWindowPrefab = MessageWindow("MessageWindow", false);
            gui.FacebookPostWindowPrefab = MessageWindow("FacebookPostWindow", true);
        }

        static Texture2D Background(string name)
        {
            // A blank 512 by 256 texture carrying the given name.
            Texture2D tex = new Texture2D(512, 256);
            tex.name = name;
            return tex;
        }

        /// <summary>
        /// A window with a caption, a close button wired to Cancel_Click, a parent for friend rows,
        /// a hidden scroll flag and all four row prefabs. The built object is turned into a prefab
        /// before it is returned.
        /// </summary>
        static GameObject FriendsWindow(string name, GameObject leaderRow, GameObject ratingRow, GameObject lifeRow, GameObject messageRow)
        {
            GameObject w = Ui.Image(name, null).gameObject;
            FriendsWindowController c = w.AddComponent<FriendsWindowController>();
            c.caption = Ui.Text("Caption", w);
            Ui.Button("Close", w, c.Cancel_Click);
            c.FriendsParent = Ui.Obj("FriendsParent", w).transform;
            c.ScrollFlag = Ui.Image("ScrollFlag", w, false).gameObject;
            c.friendLeaderBoardPrefab = leaderRow;
            c.friendRatingPrefab = ratingRow;
            c.friendLiveRequestPrefab = lifeRow;
            c.friendMessagesPrefab = messageRow;
            return Engine.Prefab(w);
        }

        static GameObject MessageWindow(string name, bool publish)
        {
            GameObject w = Ui.Image(name, null).gameObject;
            PostMessagesWindowController c = w.AddComponent<PostMessagesWindowController>();
            c.caption = Ui.Text("Caption", w);
            c.message = Ui.Text("Message", w);
            // Only the Facebook post window gets the publish picture and text; the plain message
            // window leaves them unset.
            if (publish)
            {
                c.publishImage = Ui.Image("PublishImage", w);
                c.publishText = Ui.Text("PublishText", w);
            }
            c.yesButton = Ui.Button("Yes", w, c.Yes_Click);
            c.noButton = Ui.Button("No", w, c.No_Click);
            c.cancelButton = Ui.Button("Cancel", w, c.Cancel_Click);
            return Engine.Prefab(w);
        }

        // A row prefab: background, place (rated rows), photo, name, score and the row's own texts and buttons.
        static GameObject Row<T>(string name) where T : FriendsLine
        {
            GameObject go = Ui.Image(name, null).gameObject;
            T line = go.AddComponent<T>();
            // Only leaderboard rows count as rated and get position and score texts. These are
            // made around the photo and name, so the children run Position, Photo, Name, Score. A
            // messages row instead gets Photo, Name, Message, Ok and Get.
            bool rated = line is FriendsLeaderBoardLine;
            Text place = rated ? Ui.Text("Position", go) : null;
            line.friendImage = Ui.Image("Photo", go);
            line.friendName = Ui.Text("Name", go);
            Text score = rated ? Ui.Text("Score", go) : null;
            if (line is FriendsLeaderBoardLine l) { l.positionText = place; l.scoreText = score; }
            // The rows' buttons are all made without listeners.
            if (line is FriendsLevelRatingLine r) r.challengeButton = Ui.Button("Challenge", go, null);
            if (line is FriendsLifeRequestLine a)
            {
                a.askButton = Ui.Button("Ask", go, null);
                a.sendButton = Ui.Button("Send", go, null);
            }
            if (line is FriendsMessagesLine m)
            {
                m.messageText = Ui.Text("Message", go);
                m.okButton = Ui.Button("Ok", go, null);
                m.getButton = Ui.Button("Get", go, null);
            }
            return Engine.Prefab(go);
        }

        // Reads the invitable friends (FBholder keeps them in a private list no script hands out) and logs them.
        static void Invitable(System.Action<List<SocialFriend>> then)
        {
            FBholder fb = FBholder.Instance;
            // Without a login it only logs a message and never calls then.
            if (!FBholder.IsLogined) { Debug.Log("Log in first"); return; }
            fb.GetInvFriendsTextInfo(() =>
            {
                // The list is read by field name once the friends info returns, and a null list
                // ends the callback here. When then is given, it receives the same list that was
                // just logged.
                var list = (List<SocialFriend>)typeof(FBholder).GetField("invFriendsProfiles", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fb);
                if (list == null) return;
                foreach (SocialFriend f in list) Debug.Log("Invitable: " + f.ID + " " + f.FirstName + " " + f.LastName + " " + f.PictureUrl);
                if (then != null) then(list);
            });
        }
    }
}
