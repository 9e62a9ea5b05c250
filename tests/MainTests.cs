/*
 * Drives the main, share and Loading scenes: Facebook login and logout, the login bonus, the
 * leaderboard tabs and their error handling, the play, pause and quit buttons, offline panels,
 * sharing, the cross-promotion grid, the install ping and the splash screen. LogIn loads main,
 * clicks login and waits for the greeting. Requested polls the shared server log over several
 * frames. OwnServer writes the given files into a new temporary directory, starts a GameServer on
 * it and routes HttpClient traffic to it through a proxy. Tests that use it then see only those
 * files until the using block ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The jobs of scenes main, share and Loading, as the example builds the scenes.
public class MainTests : SceneTest
{
    /// <summary>
    /// Missing objects come back from Find as null, so Label throws on a path the scene lacks.
    /// </summary>
    static string Label(string path) => Find(path).GetComponent<Text>().text;
    static string Scene => SceneManager.GetActiveScene().name;

    void LogIn()
    {
        Load("main");
        Assert.True(Engine.Click("FaceBookLogin"));
        // The greeting appears only after the login finishes, so the test runs frames until the
        // name shows.
        Assert.True(Engine.RunUntil(() => Label("Canvas/lbluserName") == "Hi, Ada Stone"));
    }

    /// <summary>
    /// Unlike a single check, this keeps running frames until a log entry contains the fragment, or
    /// until RunUntil gives up.
    /// </summary>
    static bool Requested(string part) => Engine.RunUntil(() => { lock (Server.Log) return Server.Log.Exists(l => l.Contains(part)); });

    // A server stand-in answering from the given files only; the code's hosts reach it from now on.
    static GameServer OwnServer(Dictionary<string, string> files)
    {
        // A fresh Guid folder keeps runs from sharing files. Keys are relative paths starting with
        // a host folder, so their parent directories are created first.
        string dir = Path.Combine(Path.GetTempPath(), "m3data-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (KeyValuePair<string, string> f in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f.Key)));
            File.WriteAllText(Path.Combine(dir, f.Key), f.Value);
        }
        GameServer server = GameServer.Start(dir);
        // HttpClient.DefaultProxy is process-wide, so every later HttpClient request goes to this
        // server's port.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        return server;
    }

    [Fact]
    public void FacebookLogin_ShowsProfileAndBonus_LogoutRestoresButtons()
    {
        LogIn();
        Assert.True(Engine.RunUntil(() => FaceBookManager.Instance.ProfilePic != null
            && Find("Canvas/ProfilePicImg").GetComponent<Image>().sprite == FaceBookManager.Instance.ProfilePic));
        // After login the guest button is removed, the AfterFb bonus panel appears and the login
        // button image is hidden.
        Assert.Null(Find("Canvas/guestbtn"));
        Assert.NotNull(Find("Canvas/AfterFb"));
        Assert.False(Find("Canvas/FaceBookLogin").GetComponent<Image>().enabled);
        Assert.Equal("Ada Stone", PlayerPrefs.GetString("usernamepref"));
        // UserName holds the Facebook id, which is the fbid used in the score requests.
        Assert.Equal("1001", PlayerPrefs.GetString("UserName"));
        Assert.Equal(1, PlayerPrefs.GetInt("Facebook_Logged"));
        Assert.True(Engine.Click("AfterFbclose"));

        Assert.True(Engine.Click("FaceBookLogout"));
        // Logout clears Facebook_Logged and restores the guest and login buttons.
        Assert.Equal(0, PlayerPrefs.GetInt("Facebook_Logged"));
        Assert.Null(Find("Canvas/FaceBookLogout"));
        Assert.NotNull(Find("Canvas/guestbtn"));
        Assert.True(Find("Canvas/FaceBookLogin").GetComponent<Image>().enabled);

        Assert.True(Engine.Click("FaceBookLogin"));
        // Logging in again does not show the AfterFb bonus panel a second time.
        Assert.True(Engine.RunUntil(() => Find("Canvas/guestbtn") == null));
        Assert.Null(Find("Canvas/AfterFb"));
    }

    [Fact]
    public void LoginBonus_AddsGemsShowsAdAndSavesScore()
    {
        LogIn();
        Assert.True(Engine.Click("AfterFbclose"));
        // Closing the bonus panel adds 30 gems, sets clamepref to 1, shows an ad and saves the
        // score with the id and name.
        Assert.Equal(30, PlayerPrefs.GetInt("Gems"));
        Assert.Equal(1, PlayerPrefs.GetInt("clamepref"));
        Assert.True(Logged("SHOW AD XXX"));
        Assert.Null(Find("Canvas/AfterFb"));
        Assert.True(Requested("save_score.php fbid=1001 name=Ada Stone"));
    }

    [Fact]
    public void MenuLeaderboard_ListsServerOrderAndHidesRest()
    {
        LogIn();
        Assert.True(Engine.Click("ProfileClk"));
        Assert.True(Engine.Click("LeaderClk"));
        string rows = "Canvas/MainLeaderPanel/LeaderPanel/";
        Assert.True(Engine.RunUntil(() => Label(rows + "Row1/LName-Text") == "Ben Carter"));
        Assert.Equal("380", Label(rows + "Row1/LScore-Text"));
        Assert.Equal("Cleo Diaz", Label(rows + "Row4/LName-Text"));
        Assert.Equal("250", Label(rows + "Row4/LScore-Text"));
        // Only the returned entries get rows, and Row5 does not exist.
        Assert.Null(Find(rows + "Row5"));
    }

    [Fact]
    public void ProfileClk_NotLoggedIn_ShowsNotFb()
    {
        Load("main");
        Assert.True(Engine.Click("ProfileClk"));
        Assert.NotNull(Find("Canvas/NotFb"));
        Assert.Null(Find("Canvas/MainLeaderPanel"));
        Assert.True(Engine.Click("NoFbClk"));
        Assert.Null(Find("Canvas/NotFb"));
    }

    [Theory]
    [InlineData("RankClk", "Gems", "RankPanel", "RankBtn", "get_max_gems.php", 5, "Ada Stone", "420", "Evan Kim", "60")]
    [InlineData("CurrentClk", "Level", "CurrentlvlPanel", "CurrentlBtn", "get_level_leader.php?clevel=7&fbid=1001", 4, "Ben Carter", "9800", "Cleo Diaz", "2300")]
    [InlineData("WeekClk", "Levels", "WeeklvlPanel", "WeeklvlBtn", "get_max_week_count.php", 4, "Cleo Diaz", "14", "Evan Kim", "3")]
    public void LeaderboardTab_ShowsItsPanelAndRankedRows(string tab, string info, string panel, string mark, string request,
        int count, string firstName, string firstScore, string lastName, string lastScore)
    {
        LogIn();
        // finalLevel decides the clevel in the current-level request, which is why that case
        // expects clevel=7.
        PlayerPrefs.SetInt("finalLevel", 7);
        Assert.True(Engine.Click("ProfileClk"));
        Assert.True(Engine.Click(tab));
        string board = "Canvas/MainLeaderPanel/", rows = board + panel + "/Row";
        Assert.Equal(info, Label(board + "txtInfo"));
        // Only the chosen tab's panel and its selection mark exist. The other two of each are
        // absent.
        foreach (string p in new[] { "RankPanel", "CurrentlvlPanel", "WeeklvlPanel" })
            Assert.Equal(p == panel, Find(board + p) != null);
        foreach (string m in new[] { "RankClk/RankBtn", "CurrentClk/CurrentlBtn", "WeekClk/WeeklvlBtn" })
            Assert.Equal(m.EndsWith(mark), Find(board + m) != null);

        Assert.True(Requested("leaderboard.example/Fb_Login/" + request));
        Assert.True(Engine.RunUntil(() => Label(rows + "1/LName-Text") == firstName));
        Assert.Equal(firstScore, Label(rows + "1/LScore-Text"));
        for (int i = 1; i <= count; i++)
            Assert.Equal("" + i, Label(rows + i + "/LIndex-Text"));
        Assert.Equal(lastName, Label(rows + count + "/LName-Text"));
        Assert.Equal(lastScore, Label(rows + count + "/LScore-Text"));
        Assert.Null(Find(rows + (count + 1)));
    }

    [Theory]
    [InlineData("RankClk", "RankPanel")]
    [InlineData("CurrentClk", "CurrentlvlPanel")]
    [InlineData("WeekClk", "WeeklvlPanel")]
    [InlineData("LeaderClk", "LeaderPanel")]
    public void Leaderboard_ServerError_LoggedRowsUnchanged(string button, string panel)
    {
        LogIn();
        Assert.True(Engine.Click("ProfileClk"));
        // An empty file set makes every request fail with 404. The error is logged and the rows
        // keep their "-" placeholder.
        using (OwnServer(new Dictionary<string, string>()))
        {
            Assert.True(Engine.Click(button));
            Assert.True(Engine.RunUntil(() => Logged("There was an error getting the high score: 404")));
            Engine.Run(0.1f);
            Assert.Equal("-", Label("Canvas/MainLeaderPanel/" + panel + "/Row1/LName-Text"));
        }
    }

    [Theory]
    [InlineData("RankClk", "RankPanel")]
    [InlineData("LeaderClk", "LeaderPanel")]
    public void Leaderboard_MalformedEntries_Skipped(string button, string panel)
    {
        LogIn();
        Assert.True(Engine.Click("ProfileClk"));
        // Entries are separated by commas and need an @ and a #. The one with no @, the one with
        // no #, and the empty pieces are dropped, leaving two rows out of seven pieces.
        string list = "no-at-sign,1001@Ada Stone#42%,1002@no-hash,,1003@Cleo Diaz#7%,";
        var files = new Dictionary<string, string> {
            { "leaderboard.example/Fb_Login/get_max_gems.php", list }, { "scores.example/Fb_Login/get_max_gems.php", list } };
        using (OwnServer(files))
        {
            Assert.True(Engine.Click(button));
            string rows = "Canvas/MainLeaderPanel/" + panel + "/Row";
            Assert.True(Engine.RunUntil(() => Label(rows + "1/LName-Text") == "Ada Stone"));
            Assert.Equal("Cleo Diaz", Label(rows + "2/LName-Text"));
            Assert.Equal("7", Label(rows + "2/LScore-Text"));
            Assert.Null(Find(rows + "3"));
        }
    }

    [Fact]
    public void PlayAndMenuButtons()
    {
        Load("main");
        Assert.True(Engine.Click("Canvas/Settings"));
        Assert.NotNull(Find("CanvasGlobal/Settings"));
        Assert.True(Engine.Click("QuitOkBtnClick"));
        Assert.True(Logged("Application.Quit"));

        Assert.True(Engine.Click("Play"));
        // The scene is still main at 0.6 s and has become Loading by 0.8 s.
        Engine.Run(0.6f);
        Assert.Equal("main", Scene);
        Engine.Run(0.2f);
        Assert.Equal("Loading", Scene);
    }

    [Theory]
    [InlineData(GameState.Playing, true)]
    [InlineData(GameState.Map, false)]
    public void Pause_OpensMenuPauseOnlyWhilePlaying(GameState state, bool shown)
    {
        Load("main");
        // gameStatus is set directly, so the pause menu can be checked in both states without
        // playing a level.
        LevelManager.THIS.gameStatus = state;
        Assert.True(Engine.Click("Pause"));
        Assert.Equal(shown, Find("CanvasGlobal/MenuPause") != null);
    }

    [Fact]
    public void Offline_ShowsNoInternetInsteadOfLoginLeaderboardAndPlay()
    {
        Load("main");
        Assert.Null(Find("Canvas/MainNoInternetConnection"));
        Engine.Online = false;
        // The no-connection banner appears one frame after going offline.
        Engine.Frame();
        Assert.NotNull(Find("Canvas/MainNoInternetConnection"));
        foreach (string button in new[] { "FaceBookLogin", "ProfileClk" })
        {
            // Offline, both login and profile open the no-internet panel instead of acting, and
            // login is never recorded.
            Assert.True(Engine.Click(button));
            Assert.NotNull(Find("Canvas/NoInternetPanel"));
            Assert.True(Engine.Click("nointerclk"));
            Assert.Null(Find("Canvas/NoInternetPanel"));
        }
        Assert.Equal(0, PlayerPrefs.GetInt("Facebook_Logged"));
        Assert.True(Engine.Click("Play"));
        // Offline, Play does not leave main within a second.
        Engine.Run(1f);
        Assert.Equal("main", Scene);
    }

    [Fact]
    public void ShareInviteAndFeed_ReachFacebook()
    {
        LogIn();
        Assert.True(Engine.Click("Share"));
        Assert.True(Engine.Click("Invite"));
        Assert.True(Engine.Click("ShareWithUsers"));
        Assert.True(Logged("FB.ShareLink: https://play.google.com/store/apps/details?id=com.example.match3puzzle"));
        Assert.True(Logged("FB.AppRequest: Invite friends \"Come and play with me!\" data  to 1002,1003,1004"));
        Assert.True(Logged("FB.FeedShare: https://play.google.com/store/apps/details?id=com.example.match3puzzle"));
    }

    [Fact]
    public void CrossPromotion_BuildsAppGridAndOpensLinks()
    {
        Load("main");
        Transform content = Find("Canvas/MoreGames/Container/Content").transform;
        // The test waits for all seven tiles and for the last tile's icon texture to be wider than
        // 4 pixels.
        Assert.True(Engine.RunUntil(() => content.childCount == 7 && content.GetChild(6).GetChild(2).GetComponent<Image>().sprite.texture.width > 4));
        // Tiles are laid out five per row, 230 apart. Index 5 starts the second row at x = -460, y
        // = -300.
        float[] x = { -460, -230, 0, 230, 460, -460, -230 };
        for (int i = 0; i < 7; i++)
        {
            Assert.Equal("" + i, content.GetChild(i).name);
            Assert.Equal(x[i], content.GetChild(i).localPosition.x);
            Assert.Equal(i < 5 ? 0 : -300, content.GetChild(i).localPosition.y);
        }
        Assert.Equal("Bubble Pop", content.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("Cookie Jam", content.GetChild(6).GetChild(1).GetComponent<Text>().text);

        Assert.True(Engine.Click("5"));
        // A tile click opens exactly one link.
        Assert.Single(Engine.Logs, l => l.StartsWith("OpenURL:"));
        Assert.True(Logged("OpenURL: https://play.google.com/store/apps/details?id=com.example.starswap"));
        Assert.True(Engine.Click("BtnClick"));
        Assert.True(Logged("OpenURL: http://privacy.example/2018/02/privacy-policy.html"));

        Transform container = Find("Canvas/MoreGames/Container").transform;
        Engine.Key(KeyCode.Mouse2);
        Engine.Frame();
        // Mouse2 moves the container to y 0.2, and Mouse0 brings it back to 0.
        Assert.Equal(0.2f, container.position.y, 3);
        Engine.Key(KeyCode.Mouse0);
        Engine.Frame();
        Assert.Equal(0f, container.position.y, 3);
    }

    // No ad list (a 404), an empty answer, or one that is not JSON: the template stays alone.
    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("<html><body>Bad Gateway</body></html>")]
    public void CrossPromotion_NoAdList_ShowsNoApps(string body)
    {
        var files = new Dictionary<string, string>();
        // With null no file is written, so the request gets a 404. Empty and non-JSON bodies are
        // served as given.
        if (body != null) files.Add("appservice.example/prank_adservice/getalladsnew.php", body);
        using (GameServer server = OwnServer(files))
        {
            Load("main");
            Assert.True(Engine.RunUntil(() => { lock (server.Log) return server.Log.Exists(l => l.Contains("getalladsnew.php")); }));
            // Half a second passes with no exception logged, and Content keeps only its template
            // child.
            Assert.False(Engine.RunUntil(() => Logged("Exception:"), 0.5f));
        }
        Assert.Equal(1, Find("Canvas/MoreGames/Container/Content").transform.childCount);
    }

    [Fact]
    public void InstallPing_PostsOnceOnly()
    {
        Load("main");
        Assert.True(Engine.RunUntil(() => Logged("Count++")));
        Assert.True(Logged("count updated"));
        Assert.True(Requested("updatedownloadcount.php packagename=com.example.match3puzzle"));
        // The first launch posts the download count and stores "true" under instaled1.
        Assert.Equal("true", PlayerPrefs.GetString("instaled1"));

        Load("main");
        Transform content = Find("Canvas/MoreGames/Container/Content").transform;
        // Waiting for the grid on the second load gives startup time to send any ping. Only one
        // Count++ may appear overall.
        Assert.True(Engine.RunUntil(() => content.childCount == 7));
        Engine.Run(0.2f);
        Assert.Single(Engine.Logs, l => l == "Count++");
    }

    [Fact]
    public void ShareScene_SharesTextAndOpensRatePages()
    {
        Load("share");
        Assert.True(Engine.Click("OnAndroidTextSharingClick"));
        Engine.Frame();
        // Text sharing goes through an Android intent with a subject, the store link as text, and
        // a startActivity call.
        Assert.True(Logged("android.content.Intent.putExtra(android.content.Intent.EXTRA_SUBJECT, Subject text)"));
        Assert.True(Logged("EXTRA_TEXT, https://play.google.com/store/apps/details?id=com.example.match3puzzle)"));
        Assert.True(Logged("currentActivity.startActivity"));
        Assert.True(Engine.Click("RateUs"));
        Assert.True(Engine.Click("ReadMore"));
        Assert.True(Logged("OpenURL: market://details?id=com.example.match3puzzle"));
        Assert.True(Logged("OpenURL: http://privacy.example/2018/06/privacy-policy.html"));
    }

    [Fact]
    public void Splash_FirstLaunch_StartsGameAfterASecond()
    {
        Load("Loading");
        Engine.Run(0.1f);
        // On first launch the keyword panel is shown. startclk shows an ad, stores start = 1 and
        // shows the loading image.
        Assert.NotNull(Find("Canvas/KeywordPanel"));
        Assert.True(Engine.Click("startclk"));
        Assert.True(Logged("SHOW AD XXX"));
        Assert.Equal(1, PlayerPrefs.GetInt("start"));
        Assert.NotNull(Find("Canvas/loading"));
        Engine.Run(0.9f);
        Assert.Equal("Loading", Scene);
        // The game scene is loaded between 0.9 and 1.1 s after the click.
        Engine.Run(0.2f);
        Assert.Equal("game", Scene);
    }

    [Fact]
    public void Splash_LaterLaunch_SliderFollowsAsyncLoad()
    {
        PlayerPrefs.SetInt("start", 1);
        Load("Loading");
        // With start already 1, the keyword panel is skipped and Contimg is shown.
        Assert.Null(Find("Canvas/KeywordPanel"));
        Assert.NotNull(Find("Canvas/Contimg"));
        Slider slider = Find("Canvas/loadingScreenObj/Slider").GetComponent<Slider>();
        Assert.Equal(0f, slider.value);
        Engine.Frame();
        // The slider follows the async load, going from 0 to 1 in one frame once game is active.
        Assert.Equal(1f, slider.value);
        Assert.Equal("game", Scene);

        // Cont loads the map itself after 1 s when the async load is slower than that.
        PlayerPrefs.SetInt("start", 0);
        Load("Loading");
        // Contimg is switched on by hand because start = 0 hides it, and the Cont path needs it.
        Find("Canvas").transform.Find("Contimg").gameObject.SetActive(true);
        Assert.True(Engine.Click("Cont"));
        // Cont shows Loading1, and the map is loaded about a second later.
        Assert.NotNull(Find("Canvas/Loading1"));
        Engine.Run(0.9f);
        Assert.Equal("Loading", Scene);
        Engine.Run(0.2f);
        Assert.Equal("game", Scene);
    }
}
