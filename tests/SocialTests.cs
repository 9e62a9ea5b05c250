using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using Example;
using Facebook.Unity;
using Mirelix;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The social scene (src/Mirelix): its jobs through the scene as the example builds it, then the rules and error paths.
public class SocialTests : SceneTest
{
    public SocialTests()
    {
        // xUnit builds a new instance for every test, so this clears statics that an earlier test
        // in the same process left behind.
        NewProcess();
    }

    // What a fresh app start has: no profiles held, no login handlers of an earlier scene.
    static void NewProcess()
    {
        // Both fields are private statics, so reflection is the only way to reset them; null is
        // what a fresh start holds before any load.
        foreach (string f in new[] { "playerProfile", "cachedFriendList" })
            typeof(ProfilesHolder).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Dropping the handlers keeps a test's login from also running callbacks that a previous
        // scene instance subscribed.
        FBholder.LoginEvent = null;
        FBholder.LogoutEvent = null;
    }

    /// <summary>
    /// Reads the Text under the login button, which switches between "Connect" and "Disconnect"
    /// with the login state.
    /// </summary>
    static string LoginText => GameObject.Find("LoginButton").GetComponentInChildren<Text>().text;

    static void Click(string name)
    {
        // Engine.Click reports false when no active button has the name, so a missing or hidden
        // button fails here with its name and not later on a null.
        Assert.True(Engine.Click(name), "no active button " + name);
        // One frame lets the click handlers' effects show before the caller asserts.
        Engine.Frame();
    }

    // Login through the scene's button; the World chain ends with the global top list.
    static void Login()
    {
        Click("LoginButton");
        // Fails rather than hangs if the chain never logs its final call.
        Assert.True(Engine.RunUntil(() => Logged("I M Call")), "login chain did not finish");
        // An extra frame after the last log so the UI reflects the finished chain.
        Engine.Frame();
    }

    /// <summary>
    /// Rows come back in hierarchy order, which is the order on screen, so the joined strings below
    /// compare rank order.
    /// </summary>
    static FriendsLine[] Rows => FriendsWindowController.Instance.FriendsParent.GetComponentsInChildren<FriendsLine>();

    static string Names => string.Join(" ", Rows.Select(r => r.friendName.text));

    /// <summary>
    /// child names a Text under each row, such as "Position" or "Score"; values are joined with
    /// spaces in row order.
    /// </summary>
    static string Texts(string child) => string.Join(" ", Rows.Select(r => r.transform.Find(child).GetComponent<Text>().text));

    static string Caption(string window) => GameObject.Find(window).transform.Find("Caption").GetComponent<Text>().text;

    /// <summary>
    /// Counts log lines containing part, so repeated messages such as retry logs can be counted
    /// exactly.
    /// </summary>
    static int Count(string part) => Engine.Logs.Count(l => l.Contains(part));

    static bool ServerGot(string part)
    {
        // The server log is read under the same lock object, so the search does not overlap
        // requests being recorded while the test runs.
        lock (Server.Log) return Server.Log.Exists(l => l.Contains(part));
    }

    // A server stand-in whose leaderboard answers are all `body` (an error element, or empty).
    GameServer BadServer(string body)
    {
        // The files go under Persist in a folder named after the leaderboard host, with one file
        // per action the tests call plus the upload script, each holding body.
        string root = Path.Combine(Persist, "baddata");
        string dir = Path.Combine(root, "www.leaderboard-host.example", "score");
        Directory.CreateDirectory(dir);
        foreach (string a in new[] { "getsocs", "dbtoxml", "saveplf", "dbcount", "createscoretable", "fillrand" })
            File.WriteAllText(Path.Combine(dir, "index.php." + a), body);
        File.WriteAllText(Path.Combine(dir, "file_upload.php"), body);
        GameServer bad = GameServer.Start(root);
        // Pointing HttpClient's default proxy at the new server routes the leaderboard host's
        // requests to it instead of the sample data.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + bad.Port);
        return bad;
    }

    const string ErrorXml = "<?xml version=\"1.0\"?><leaderboard><error>db down</error></leaderboard>";

    [Fact]
    public void LoginLoadsPlayerFriendsScoresAndGlobalList_LogoutReconnects()
    {
        Load("social");
        // Before login the button offers "Connect"; after the chain it must show "Disconnect".
        Assert.Equal("Connect", LoginText);
        Login();

        Assert.Equal("Disconnect", LoginText);
        SocialPlayer me = ProfilesHolder.PlayerProfile;
        Assert.Equal("1001 Ada Stone", me.ID + " " + me.FirstName + " " + me.LastName);
        // The profile photo arrived and was turned into a sprite with a 32-pixel-wide texture.
        Assert.Equal(32, me.fSprite.texture.width);
        Assert.True(Logged("FriendsTextInfo received, friends count: 3"));
        Assert.True(Logged("Friend photo received, add photo to friend profile: Cleo"));
        Assert.True(Logged("send life request:  Object ID: 501_1001"));
        // The three friend ids are sent space-separated, which URL-encodes as %20.
        Assert.True(ServerGot("action=getsocs&socids=1002%201003%201004"));
        Assert.True(ServerGot("action=saveplf firstname=Ada lastname=Stone socid=1001"));
        Assert.True(ServerGot("action=dbtoxml&pcount=5"));
        // Player and friend profiles are cached as files named after the logged-in id and the
        // profile id.
        foreach (string f in new[] { "myprof_1001_1001.dat", "friend_1001_1002.dat", "friend_1001_2001.dat" })
            Assert.True(File.Exists(Path.Combine(Persist, f)), f);

        // A second click on the same button logs out: the state flag clears and the last-login
        // pref is stored as 0.
        Click("LoginButton");
        Assert.Equal("Connect", LoginText);
        Assert.False(FBholder.IsLogined);
        Assert.Equal(0, PlayerPrefs.GetInt("_fblastlogined_"));
    }

    [Fact]
    public void OfflineLoginIsLoggedAndChangesNothing()
    {
        Load("social");
        // With the engine offline the click only logs the connection error; no profile is loaded
        // and the button text stays.
        Engine.Online = false;
        Click("LoginButton");
        Engine.Run(1);
        Assert.True(Logged("Error. Check internet connection!"));
        Assert.False(FBholder.IsLogined);
        Assert.Null(ProfilesHolder.PlayerProfile);
        Assert.Equal("Connect", LoginText);
    }

    [Fact]
    public void FailedLoginRetriesTenTimesThenResetsTheCount()
    {
        // A graph file that does not exist makes every login attempt fail.
        FB.GraphFile = Path.Combine(Persist, "missing.json");
        Load("social");
        Click("LoginButton");
        Assert.True(Engine.RunUntil(() => Logged("loginTryCount : 0")));
        Engine.Run(0.5f);
        // One click yields 11 "not logged in" lines in total, ending with the logged try count at
        // 0.
        Assert.Equal(11, Count("facebook is not logged in"));
        Assert.Equal("Connect", LoginText);
        int before = Engine.Logs.Count;
        Click("LoginButton");
        // Only logs after the second click are searched, so the first try count found belongs to
        // the new run; it reads 10, so the count was restored, and the run again adds 11 failures
        // for 22 in all.
        Assert.True(Engine.RunUntil(() => Engine.Logs.Skip(before).Any(l => l.Contains("loginTryCount"))));
        Assert.Contains("loginTryCount : 10", Engine.Logs.Skip(before).First(l => l.Contains("loginTryCount")));
        Engine.Run(0.5f);
        Assert.Equal(22, Count("facebook is not logged in"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NextStartLoadsPlayerAndFriendsFromCache_PlayerNotAFriend(bool playerFileAmongFriends)
    {
        Load("social");
        Login();
        // In the true case the player's own cache file also sits among the friend files, and the
        // list below must still show Ada only once.
        if (playerFileAmongFriends)
            File.Copy(Path.Combine(Persist, "myprof_1001_1001.dat"), Path.Combine(Persist, "friend_1001_1001.dat"));

        // Reset keeps Persist, so the cached files survive the simulated restart while scenes,
        // statics and handlers are rebuilt.
        Engine.Reset(Persist);
        Example.Scenes.RegisterAll();
        NewProcess();
        FB.GraphFile = FB.GraphFile; // a new app: no session
        Load("social");

        // No session exists, yet the player and the photo come from the cache files.
        Assert.False(FBholder.IsLogined);
        Assert.Equal("Ada", ProfilesHolder.PlayerProfile.FirstName);
        Assert.NotNull(ProfilesHolder.PlayerProfile.fSprite);
        Click("ShowFullScoreLeaderBoard");
        // The demo game scored the cached player's level 1 at once (10000 or more).
        Assert.Equal("Ada Mia Noah Lena Ben Dan Cleo", Names);
        Assert.All(Rows, r => Assert.NotNull(r.friendImage.sprite));
    }

    [Fact]
    public void FullScoreRatingRanksFriendsGlobalUsersAndPlayer()
    {
        Load("social");
        Login();
        // 2500 puts the player between Lena at 2740 and Ben at 2260, so Ada ranks fourth of seven.
        ProfilesHolder.PlayerProfile.SetLevelScore(1, 2500);
        Click("ShowFullScoreLeaderBoard");

        Assert.Equal("Score rating", FriendsWindowController.Instance.caption.text);
        Assert.Equal("Mia Noah Lena Ada Ben Dan Cleo", Names);
        Assert.Equal("1 2 3 4 5 6 7", Texts("Position"));
        Assert.Equal("4260 3810 2740 2500 2260 1830 1600", Texts("Score"));
        // Seven rows need scrolling, so the scroll indicator is active.
        Assert.True(FriendsWindowController.Instance.ScrollFlag.activeSelf);

        Click("Close");
        Assert.Null(GameObject.Find("FriendsWindow(Clone)"));
        // The singleton reference reads as false once the window is destroyed, using Unity's null
        // check for destroyed objects.
        Assert.False(FriendsWindowController.Instance);
    }

    [Theory]
    [InlineData(0, 1, 450, "Level 1 rating", "Mia Noah Lena Ada Dan Ben Cleo", "900 800 500 450 420 300 250")]
    [InlineData(3, 3, 600, "Level 3 rating", "Mia Noah Ada Ben Lena Cleo Dan", "990 640 600 520 480 400 260")]
    public void LevelRatingRanksByThePassedLevel_NoneGivesLevel1(int passed, int level, int myScore, string caption, string names, string scores)
    {
        Load("social");
        Login();
        // With passed at 0 plevel stays unset and the rating uses level 1; with 3 it uses level 3,
        // and the score set for that level places Ada among the others.
        if (passed > 0) PlayerPrefs.SetInt("plevel", passed);
        ProfilesHolder.PlayerProfile.SetLevelScore(level, myScore);
        Click("ShowLevelRating");

        Assert.NotNull(GameObject.Find("RatingWindow(Clone)"));
        Assert.Equal(caption, FriendsWindowController.Instance.caption.text);
        Assert.Equal(names, Names);
        Assert.Equal(scores, Texts("Score"));
    }

    [Fact]
    public void AskSendThenGetAndOkTheLivesFromRequests()
    {
        Load("social");
        Login();
        // The life-request list shows only the three friends, not global users.
        Click("ShowFriendsLiveRequest");
        Assert.Equal("Lifes Request", FriendsWindowController.Instance.caption.text);
        Assert.Equal("Ben Cleo Dan", Names);
        Click("Ask");
        Click("Send");
        Engine.Frame();
        // Ask and Send each go out as an app request to the first friend, 1002, with their own
        // title, message and data.
        Assert.True(Logged("FB.AppRequest: Life??? \"Send me a life\" data asklife111 to 1002"));
        Assert.True(Logged("FB.AppRequest: Life!!! \"I send you a life!\" data sendlife222 to 1002"));
        Assert.True(Logged("send was sucesfull"));
        Click("Close");

        Click("ShowFriendsMessages");
        Assert.Equal("Ben Cleo", Names);
        // The sample requests give Ben a sent life and Cleo an asked life, one each, shown on two
        // lines.
        Assert.Equal("Send you" + Environment.NewLine + "a life (1)", Rows[0].GetComponent<FriendsMessagesLine>().messageText.text);
        Assert.Equal("Ask you" + Environment.NewLine + "a life (1)", Rows[1].GetComponent<FriendsMessagesLine>().messageText.text);
        Click("Get");
        // A life is added only after the request deletion succeeds; then the counter reaches 1 and
        // a success window opens.
        Assert.True(Engine.RunUntil(() => Logged("DelRequestCalllback success")));
        Engine.Frame();
        Assert.Equal(1, ProfilesHolder.PlayerProfile.LivesCount);
        Assert.True(Logged("LivesCount: 1"));
        Assert.Equal("Success!!!", Caption("MessageWindow(Clone)"));
        // The row's Get button is disabled so the same life cannot be taken twice.
        Assert.False(Rows[0].GetComponent<FriendsMessagesLine>().getButton.interactable);
        // The message window closes on its own within about 3.2 seconds.
        Engine.Run(3.2f);
        Assert.Null(GameObject.Find("MessageWindow(Clone)"));

        FriendsMessagesLine asked = Rows[1].GetComponent<FriendsMessagesLine>();
        // Ok hides the asking friend's row at once, and its request is deleted in the background
        // as the second success.
        Click("Ok");
        Assert.False(asked.gameObject.activeSelf);
        Assert.True(Engine.RunUntil(() => Count("DelRequestCalllback success") == 2));
    }

    [Fact]
    public void GetWhoseDeleteFailsShowsErrorAndAddsNoLife()
    {
        Load("social");
        Login();
        // Going offline after login makes the delete request fail, so Get shows an error window,
        // adds no life and stays clickable.
        Engine.Online = false;
        Click("ShowFriendsMessages");
        Click("Get");
        Assert.True(Engine.RunUntil(() => Logged("DelRequestCalllback error")));
        Engine.Frame();
        Assert.Equal("Error!!!", Caption("MessageWindow(Clone)"));
        Assert.Equal(0, ProfilesHolder.PlayerProfile.LivesCount);
        Assert.False(Logged("LivesCount:"));
        Assert.True(Rows[0].GetComponent<FriendsMessagesLine>().getButton.interactable);
    }

    [Theory]
    [InlineData(0, "I challenge you!!!")]
    [InlineData(5000, "I celebrate!!!")]
    public void ChallengeOrCelebrateBakesImage_YesUploadsAndShares(int myScore, string title)
    {
        Load("social");
        Login();
        // A score of 0 on level 1 gives the challenge text; 5000 gives the celebrate text.
        ProfilesHolder.PlayerProfile.SetLevelScore(1, myScore);
        Click("ShowLevelRating");
        FriendsLine first = Rows[0];

        Click("Challenge");
        PostMessagesWindowController post = GameObject.Find("FacebookPostWindow(Clone)").GetComponent<PostMessagesWindowController>();
        Assert.Equal(title, post.publishText.text);
        Texture2D baked = post.publishImage.sprite.texture;
        // The baked share image is 512 by 256 pixels.
        Assert.Equal("512x256", baked.width + "x" + baked.height);
        if (myScore == 0)
        {
            // Player photo in the left quarter, the friend's in the right one.
            AssertColor(ProfilesHolder.PlayerProfile.fSprite.texture.GetPixelBilinear(0.5f, 0.5f), baked.GetPixel(128, 148));
            AssertColor(first.friendImage.sprite.texture.GetPixelBilinear(0.5f, 0.5f), baked.GetPixel(384, 148));
        }

        // No and Cancel both close the post window without uploading, and Challenge reopens it for
        // the next answer.
        foreach (string answer in new[] { "No", "Cancel" })
        {
            Click(answer);
            Assert.Null(GameObject.Find("FacebookPostWindow(Clone)"));
            Click("Challenge");
        }
        Engine.Run(1);
        // After a second of running with no Yes, nothing has reached the upload script.
        Assert.False(ServerGot("file_upload.php"));

        Click("Yes");
        // Yes uploads the page and picture and shares a link under the upload folder that starts
        // with the player id.
        Assert.True(Engine.RunUntil(() => Logged("FB.ShareLink: http://www.leaderboard-host.example/score/upload/1001_")));
        Assert.True(ServerGot(".html> ("));
        Assert.True(ServerGot(".png> ("));
        Assert.True(Engine.RunUntil(() => GameObject.Find("MessageWindow(Clone)") != null));
        Assert.Equal("Sucess", Caption("MessageWindow(Clone)"));
    }

    static void AssertColor(Color want, Color got)
    {
        // Colors match when the summed absolute RGB difference is under 0.02, which allows for
        // resampling while baking.
        Assert.True(Mathf.Abs(want.r - got.r) + Mathf.Abs(want.g - got.g) + Mathf.Abs(want.b - got.b) < 0.02f, want + " != " + got);
    }

    [Fact]
    public void ShareLinkAndFeedShareReachFacebook()
    {
        Load("social");
        // Both shares run without login; each logs a line starting with the example id, hence two
        // such lines.
        Click("ShareLink");
        Click("FeedShare");
        Engine.Frame();
        Assert.True(Logged("FB.ShareLink: "));
        Assert.True(Logged("FB.FeedShare: "));
        Assert.Equal(2, Engine.Logs.Count(l => l.StartsWith("1001_")));
    }

    // Runs one leaderboard call and waits for its answer.
    static T Await<T>(Action<Action<T>> call)
    {
        // The callback sets locals captured by the lambda, and the engine runs until it fires; a
        // call that never answers fails the test rather than returning the default.
        bool done = false;
        T got = default(T);
        call(r => { got = r; done = true; });
        Assert.True(Engine.RunUntil(() => done), "no answer");
        return got;
    }

    // body: what every leaderboard call is answered with (null: the sample data); logged: its error log.
    [Theory]
    [InlineData(null, null)]
    [InlineData(ErrorXml, "leader board error: db down")]
    [InlineData("", "Leader board error : empty response.")]
    [InlineData("<html><body>Bad Gateway<hr></body></html>", "Leader board error : The 'hr' start tag")]
    [InlineData("<html><body>Bad Gateway</body></html>", "leader board error: <html>")]
    public void WebLeaderBoardCallsSendTheirActionsAndReadTheAnswers(string body, string logged)
    {
        Load("social");
        GameServer bad = body == null ? null : BadServer(body);
        try
        {
            WebLeaderBoard lb = WebLeaderBoard.Instance;
            // String results join the error flag and the result, so "False True" means no error
            // and a true result.
            bool ok = body == null;
            var top = Await<Dictionary<string, SocialFriend>>(c => lb.GetTopRated(5, 1, 1, 1, c));
            var socs = Await<Dictionary<string, SocialFriend>>(c => lb.GetScores(5, new List<string> { "1002", "1003" }, 2, 2, 2, c));
            // The picture bytes are sent as a file named after the player id.
            var saved = Await<string>(c => lb.SavePlayerForm("1001", "Ada", "Stone", new List<int> { 5, 6 }, 11, new byte[] { 1, 2, 3 }, (e, r) => c(e + " " + r)));
            var count = Await<string>(c => lb.RecordsCount((e, n) => c(e + " " + n)));
            var table = Await<string>(c => lb.CreateTable((e, r) => c(e + " " + r)));
            var rand = Await<string>(c => lb.AddRandomRecords((e, r) => c(e + " " + r), 3));
            var link = Await<bool>(c => lb.UploadLink("<html/>", new Texture2D(8, 8), "p.png", "p.html", c));
            var png = Await<Texture>(c => lb.GetPngFromServer(lb.mainFolder + "picture.png", (r, t) => c(t)));

            if (ok)
            {
                Assert.Equal("Mia 4260, Noah 3810, Lena 2740", string.Join(", ", top.Values.Select(u => u.FirstName + " " + u.FullScore)));
                Assert.Equal(2260, socs["1002"].FullScore);
                Assert.Equal("False True", saved);
                Assert.Equal("False 6", count);
                Assert.Equal("False True", table);
                Assert.Equal("False True", rand);
                Assert.True(link);
                Assert.Equal(8, png.width);
                // Offline, saving reports an error and a false result without reaching any server.
                Engine.Online = false;
                Assert.Equal("True False", Await<string>(c => lb.SavePlayerForm("1001", "Ada", "Stone", null, 0, new byte[0], (e, r) => c(e + " " + r))));
            }
            else
            {
                // Every bad body gives null maps, false results and a zero count, and logs its
                // error with no unhandled exception.
                Assert.Null(top);
                Assert.Null(socs);
                Assert.Equal("True False", saved);
                Assert.Equal("True 0", count);
                Assert.Equal("True False", table);
                Assert.Equal("True False", rand);
                Assert.False(link);
                Assert.True(Logged(logged), logged);
                Assert.False(Logged("Exception:"));
            }
            // Whichever server answered, each call must have sent the same actions and parameters,
            // so requests are built the same way regardless of the answer.
            string all = string.Join("\n", (bad ?? Server).Log);
            foreach (string part in new[] { "action=dbtoxml&pcount=5&levela=l1", "action=getsocs&socids=1002%201003%20&pcount=5&levela=l2",
                "action=saveplf firstname=Ada lastname=Stone socid=1001 scores=5,6 score=11 file=<1001.txt>", "action=dbcount",
                "action=createscoretable", "action=fillrand&pcount=3", "file_upload.php file=<p.html>" })
                Assert.Contains(part, all);
        }
        finally
        {
            if (bad != null) bad.Dispose();
        }
    }

    [Fact]
    public void LoginChainCompletesOnBadLeaderBoardAnswers()
    {
        Load("social");
        using (GameServer bad = BadServer(ErrorXml))
        {
            // Friends mode makes the chain query friend scores; with error answers it still ends
            // Free and logs the finished friend list.
            FBholder.Instance.leaderBoardType = LeaderBoardType.Friends;
            Click("LoginButton");
            Assert.True(Engine.RunUntil(() => FBholder.fbState == FBState.Free && Logged("Friend list complete")));
            // Ten getsocs requests reach the bad server before the chain gives up on that step.
            Assert.Equal(10, bad.Log.Count(l => l.Contains("action=getsocs")));
            Assert.True(bad.Log.Exists(l => l.Contains("action=saveplf")));
        }
        Click("ShowFullScoreLeaderBoard");
        // Without scores the order is not fixed, so names are sorted before comparing, and every
        // score shows 0.
        Assert.Equal("Ada Ben Cleo Dan", string.Join(" ", Rows.Select(r => r.friendName.text).OrderBy(n => n)));
        Assert.Equal("0 0 0 0", Texts("Score"));
    }

    [Fact]
    public void DemoGameScoresALevelEvery30Seconds()
    {
        Load("social");
        Engine.Run(1);
        // Before login the demo game waits and logs that it has no profile.
        Assert.True(Logged("Wait player profile"));
        Login();
        // Within ten seconds after login the first level is passed; another thirty passes the
        // second.
        Engine.Run(10);
        Assert.Equal(1, PlayerPrefs.GetInt("plevel"));
        Engine.Run(30);
        Assert.Equal(2, PlayerPrefs.GetInt("plevel"));
        List<int> scores = ProfilesHolder.PlayerProfile.LevelsScores;
        Assert.Equal(2, scores.Count);
        // Each demo score lies between 10000 and 100000 and is logged for its level.
        Assert.All(scores, s => Assert.InRange(s, 10000, 100000));
        Assert.True(Logged("SetLevelScore(int level, int lScore)2 : " + scores[1]));
    }

    [Fact]
    public void AppLinkInvitableFriendsAndInvite()
    {
        Load("social");
        Click("GetAppLink");
        Engine.Frame();
        // The app link is read without login; the invitable friends need the session.
        Assert.True(Logged("https://game.example/applink?level=5"));
        Login();
        Click("GetInvFriendsTextInfo");
        Assert.True(Engine.RunUntil(() => Logged("Invitable: inv-2002")));
        Assert.True(Logged("Invitable friends textinfo received, friends count: 2"));
        Assert.True(Logged("Invitable: inv-2001 Eva Frost http://graph.example/pictures/inv-2001.png"));
        Click("InviteRequestFriend");
        Assert.True(Engine.RunUntil(() => Logged("invite was sucesfull")));
        // Invite sends an app request to the first invitable friend, inv-2001.
        Assert.True(Logged("FB.AppRequest: Check Snow Game! \"You should really try this game.\" data data to inv-2001"));
    }

    [Fact]
    public void NextLoadsShare()
    {
        Load("social");
        Click("NextClk");
        Engine.Frame();
        // The Next button switches the active scene to "share".
        Assert.Equal("share", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("2024-03-01T10:20:30+0000", "2024-03-01 10:20:30")]
    [InlineData("when-it-was-a-b-c", "now")]
    public void AppRequestParsesCreatedTime(string text, string want)
    {
        DateTime got = AppRequest.ParseFBCreatedTime(text);
        // Text that cannot be parsed falls back to the current time, checked as at most a minute
        // in the past.
        if (want == "now") Assert.InRange((DateTime.Now - got).TotalSeconds, 0, 60);
        else Assert.Equal(want, got.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    [Theory]
    [InlineData("5,6,70", "5 6 70")]
    [InlineData("1,x,3", null)]
    public void LBItemDataReadsTheScoreList_BadListGivesNull(string scores, string want)
    {
        // The score list is comma-separated; any item that is not a number makes scores null and
        // logs "error scores".
        LBItemData item = new LBItemData("Ada", "Stone", "1001", scores, "");
        Assert.Equal(want, item.scores == null ? null : string.Join(" ", item.scores));
        if (want == null) Assert.True(Logged("error scores"));
    }

    [Fact]
    public void PictureFieldEncodesUrlSafeAndDecodesBack()
    {
        foreach (byte[] bytes in new[] { new byte[] { 251, 255, 190, 252 }, new byte[] { 252, 254 } })
        {
            // Encoded text must avoid '=', '+' and '/' and decode back to the same bytes.
            string text = WebLeaderBoard.Encode(bytes);
            Assert.DoesNotContain('=', text);
            Assert.DoesNotContain('+', text);
            Assert.DoesNotContain('/', text);
            Assert.Equal(bytes, WebLeaderBoard.Decode(text));
        }
        // A five-character input is rejected with ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() => WebLeaderBoard.Decode("abcde"));
    }
}
