/*
 * Drives the map scene through simulated frames and button clicks, then checks the visible UI,
 * PlayerPrefs values and requests in the shared server log. The helpers resolve objects by
 * slash-separated path, read text and prefs, and click a button and then advance one frame. Map
 * loads the scene at a level and runs one frame, so Start-time setup is visible before anything is
 * asserted. Anything the scene reads on load, such as PlayerPrefs keys or Engine.Online, must be
 * set before Map. The tests cover the fortune wheel, reward offers, continue-for-ad, leaderboards,
 * daily and milestone rewards, cloud reveals, settings, navigation, the banner, the tutorial and
 * animation timing.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Scene "game" (the map): its jobs through the scene as the example builds it.
public class GameTests : SceneTest
{
    // An object by path from a root, inactive ones too ("CanvasGlobal/Nointernet").
    static GameObject Obj(string path)
    {
        // The first segment goes through GameObject.Find, which only returns active objects, so
        // the root must be active. Transform.Find also finds inactive children, so deeper segments
        // may be hidden. For "CanvasGlobal/Nointernet", the root CanvasGlobal is found first, then
        // its child Nointernet. A missing segment leaves a null transform and throws on the next
        // access.
        string[] parts = path.Split('/');
        Transform t = GameObject.Find(parts[0]).transform;
        for (int i = 1; i < parts.Length; i++) t = t.Find(parts[i]);
        return t.gameObject;
    }

    /// <summary>
    /// This reads activeSelf, not activeInHierarchy, so a child whose own flag is on still counts
    /// as active under a hidden parent.
    /// </summary>
    static bool Active(string path) { return Obj(path).activeSelf; }
    static string TextOf(string path) { return Obj(path).GetComponent<Text>().text; }
    static int Pref(string key) { return PlayerPrefs.GetInt(key); }
    /// <summary>
    /// The log is read under its own lock, so the scan sees a stable list. A match is any entry
    /// containing the fragment, so "save_score.php fbid=1001" matches however the rest of that line
    /// reads.
    /// </summary>
    static bool Served(string part) { lock (Server.Log) return Server.Log.Exists(l => l.Contains(part)); }
    /// <summary>
    /// The Chest component sits on TurnButton and is looked up again on every access, so a reloaded
    /// scene never leaves a stale reference.
    /// </summary>
    static Chest Wheel { get { return Obj("Canvas/FortuneWheel/TurnButton").GetComponent<Chest>(); } }

    static void Click(string name)
    {
        // Engine.Click reports false when no active button of that name exists, so a hidden button
        // fails here with its name instead of passing silently.
        Assert.True(Engine.Click(name), "no active button " + name);
        // The frame lets effects that the click defers to the next frame settle before the caller
        // asserts.
        Engine.Frame();
    }

    // What the main scene's Facebook login leaves behind.
    static void LogIn()
    {
        FB.Init();
        FB.LogInWithReadPermissions();
        // The logged-in flag and display name are written directly, so map tests can run without
        // loading the main scene.
        FaceBookManager.Instance.IsLoggedIn = true;
        PlayerPrefs.SetString("usernamepref", "Ada Stone");
    }

    // The map after its first frame (Start has run).
    void Map(int level = 1)
    {
        Load("game", level);
        // Without this frame, objects that Start enables or disables would still show their scene
        // defaults.
        Engine.Frame();
    }

    void OpenWheel(bool locked)
    {
        // Storing the current time in ticks as the last opening puts the wheel in cooldown from
        // now. With false the key stays unset and the wheel opens ready to spin.
        if (locked) PlayerPrefs.SetString("LastChestOpen", DateTime.Now.Ticks.ToString());
        Map();
        Click("FortuneWheelBtn");
    }

    [Fact]
    public void WheelSpinsGrantsItsSectorAndLocksUntilTheCooldownPasses()
    {
        LogIn();
        OpenWheel(false);
        // The +1img badge on the map button marks a spin as available. It is cleared once the spin
        // starts its cooldown.
        Assert.True(Active("Canvas/FortuneWheelBtn/+1img"));
        Click("TurnButton");
        // 4.2 seconds of simulated time lets the spin animation finish and the award be given.
        Engine.Run(4.2f);
        Chest chest = Wheel;
        Assert.True(Active("Canvas/FortuneWheel/spinerewardPanel"));
        Assert.StartsWith("You Get ", TextOf("Canvas/FortuneWheel/spinerewardPanel/CurrentCoinsText"));
        // The sector is random, so the test adds up gems and every BoostType pref. Any award makes
        // the sum positive.
        int granted = Pref("Gems");
        foreach (BoostType b in Enum.GetValues(typeof(BoostType))) granted += Pref("" + b);
        Assert.True(granted > 0);
        // The wheel stops on a multiple of 30 degrees, one of the twelve sectors listed in
        // EverySectorGrantsItsReward.
        Assert.Equal(0, Mathf.RoundToInt(Obj("Canvas/FortuneWheel/Circle").transform.eulerAngles.z) % 30);
        Assert.False(chest.GetComponent<Button>().interactable);
        // Right after the award the button is locked and the timer shows under ten seconds left,
        // in the form hours, minutes, seconds.
        Assert.Matches(new Regex(@"^0h 00m 0\ds$"), chest.chestTimer.text);
        Assert.False(Active("Canvas/FortuneWheelBtn/+1img"));

        Click("spinerewardclk");
        Assert.False(Active("Canvas/FortuneWheel/spinerewardPanel"));
        Assert.True(Active("Canvas/FortuneWheel/FreeSpinBtn"));
        // Closing the reward sends the score to the server under the logged-in id. RunUntil keeps
        // running frames because the request finishes later.
        Assert.True(Engine.RunUntil(() => Served("save_score.php fbid=1001")));

        // Lowering msToWait to 300 ms shortens the cooldown, so the test can wait for the unlock
        // without simulating the real wait.
        chest.msToWait = 300;
        Assert.True(Engine.RunUntil(() => chest.GetComponent<Button>().interactable));
        // One more frame lets the timer text switch from the countdown to "Turn".
        Engine.Frame();
        Assert.Equal("Turn", chest.chestTimer.text);
        Assert.False(Active("Canvas/FortuneWheel/FreeSpinBtn"));
        Assert.True(Active("Canvas/FortuneWheelBtn/+1img"));
        Click("Close Fortune Wheel Window Button");
        Assert.False(Active("Canvas/FortuneWheel"));
    }

    [Theory]
    [InlineData(0, "Hand", 1, "hand")]
    [InlineData(-330, "Gems", 10, "dimonds")]
    [InlineData(-300, "Colorful_bomb", 1, "color_bomb")]
    [InlineData(-270, "Stripes", 1, "pink_h")]
    [InlineData(-240, "Packages", 1, "yellow_packet")]
    [InlineData(-210, "ExtraMoves", 1, "plus5")]
    [InlineData(-180, "Gems", 5, "dimonds")]
    [InlineData(-150, "Random_color", 1, "rendom_color")]
    [InlineData(-120, "Hand", 1, "hand")]
    [InlineData(-90, "Gems", 15, "dimonds")]
    [InlineData(-60, "Bomb", 1, "megabamb")]
    [InlineData(-30, "Gems", 1, "dimonds")]
    public void EverySectorGrantsItsReward(int angle, string key, int amount, string icon)
    {
        OpenWheel(false);
        Chest chest = Wheel;
        // Reflection writes the private _startAngle and calls the private GiveAwardByAngle
        // directly, skipping the random spin. For example, -330 must give 10 Gems and show the
        // dimonds icon. Angles 0 and -120 both give one Hand.
        typeof(Chest).GetField("_startAngle", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(chest, (float)angle);
        typeof(Chest).GetMethod("GiveAwardByAngle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chest, null);
        Assert.Equal(amount, Pref(key));
        Assert.True(Active("Canvas/FortuneWheel/spinerewardPanel/" + icon));
        Assert.Equal("You Get " + key, TextOf("Canvas/FortuneWheel/spinerewardPanel/CurrentCoinsText"));
        // Giving an award always locks the turn button, whatever the sector.
        Assert.False(chest.GetComponent<Button>().interactable);
    }

    [Theory]
    [InlineData(ShowResult.Finished)]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void FreeSpinAdAnswers(ShowResult result)
    {
        // The wheel must be in cooldown, because FreeSpinBtn is only shown then.
        OpenWheel(true);
        // This value decides how the simulated rewarded ad answers.
        Advertisement.Result = result;
        // Engine.Click is used here instead of Click, so no frame runs before the close flag is
        // checked.
        Assert.True(Engine.Click("FreeSpinBtn"));
        // isCloseBtn is set as soon as the ad is requested and is cleared again one frame later.
        Assert.True(Wheel.isCloseBtn);
        Engine.Frame();
        Assert.False(Wheel.isCloseBtn);
        // Only Finished starts a spin, and only Failed shows BadInternet. Skipped does neither,
        // leaving the wheel as it was.
        Assert.Equal(result == ShowResult.Finished, Wheel._isStarted);
        Assert.Equal(result == ShowResult.Failed, Active("CanvasGlobal/BadInternet"));
        if (result == ShowResult.Finished)
        {
            Engine.Run(4.2f);
            Assert.True(Active("Canvas/FortuneWheel/spinerewardPanel"));
        }
        if (result == ShowResult.Failed)
        {
            // Closing BadInternet brings back the free-spin button, so the player can try again.
            Click("badinterclk");
            Assert.False(Active("CanvasGlobal/BadInternet"));
            Assert.True(Active("Canvas/FortuneWheel/FreeSpinBtn"));
        }
        Engine.Frame();
        // Whatever the answer, the close button is usable again one frame later.
        Assert.True(Obj("Canvas/FortuneWheel/Close Fortune Wheel Window Button").GetComponent<Button>().interactable);
    }

    [Fact]
    public void FreeSpinOfflineShowsNointernetUntilClosed()
    {
        OpenWheel(true);
        // Going offline before the click makes the free-spin button show Nointernet instead of an
        // ad.
        Engine.Online = false;
        Click("FreeSpinBtn");
        Assert.True(Active("CanvasGlobal/Nointernet"));
        // While Nointernet is up, the wheel's close button is disabled. It is re-enabled once the
        // panel is dismissed.
        Assert.False(Obj("Canvas/FortuneWheel/Close Fortune Wheel Window Button").GetComponent<Button>().interactable);
        Click("nointerclk");
        Engine.Frame();
        Assert.False(Active("CanvasGlobal/Nointernet"));
        Assert.True(Obj("Canvas/FortuneWheel/Close Fortune Wheel Window Button").GetComponent<Button>().interactable);
        // Offline, Advertisement.Show is never called.
        Assert.False(Logged("Advertisement.Show"));
    }

    [Fact]
    public void TurnWheelStoresTheOpeningAndTheWheelReadsIt()
    {
        Map();
        Click("ChestClick");
        // ChestClick stores the opening time under the same LastChestOpen key the wheel reads. The
        // stored value must parse as a positive tick count.
        Assert.True(ulong.Parse(PlayerPrefs.GetString("LastChestOpen")) > 0);
        Assert.False(Obj("Canvas/ChestClick").GetComponent<Button>().interactable);
        Click("FortuneWheelBtn");
        // The wheel reads the stored time when it opens and starts locked, with the free spin
        // offered instead.
        Assert.False(Wheel.GetComponent<Button>().interactable);
        Assert.True(Active("Canvas/FortuneWheel/FreeSpinBtn"));
        Assert.Matches(new Regex(@"^0h 00m 0\ds$"), Wheel.chestTimer.text);
    }

    [Fact]
    public void ServerOfferForAnAdGrantsItsBooster()
    {
        Map();
        RawImage offer = Obj("Canvas/RawImage").GetComponent<RawImage>();
        // The offer image fills in only after the get_reward_score request returns, so the test
        // runs frames until a texture is set.
        Assert.True(Engine.RunUntil(() => offer.texture != null));
        Assert.True(Served("get_reward_score.php"));
        Click("ClkRweard");
        RawImage poster = Obj("Canvas/RewardPanel/s6").GetComponent<RawImage>();
        // The poster is a second download, started only when the offer panel opens.
        Assert.True(Engine.RunUntil(() => poster.texture != null));
        Assert.True(Served("imags/poster.png"));
        Assert.Equal("3", TextOf("Canvas/RewardPanel/txtQty"));
        Assert.Equal("Hand", TextOf("Canvas/RewardPanel/txtBosster"));
        // Gems are already 20 while the panel is open. The booster is added only by the claim
        // click, as the next lines show.
        Assert.Equal(20, Pref("Gems"));
        // The Level UI stays hidden while the reward panel is open.
        Assert.False(Active("Canvas/Level"));
        Click("clmclk");
        Assert.Equal(3, Pref("Hand"));
        Assert.False(Active("Canvas/RewardPanel"));
    }

    [Fact]
    public void NoScoreFoundOffersNothing()
    {
        Map();
        myReward offer = Obj("Canvas/myReward").GetComponent<myReward>();
        // The "No Score Found" answer is passed in directly, so no server request decides this
        // case.
        offer.ExtractResult("No Score Found");
        Click("ClkRweard");
        Engine.Run(0.5f);
        // With no offer the quantity stays empty, and half a second passes without any poster
        // being requested.
        Assert.Equal("", TextOf("Canvas/RewardPanel/txtQty"));
        Assert.False(Served("poster.png"));
        Click("clmclk");
        Assert.False(Active("Canvas/RewardPanel"));
    }

    [Fact]
    public void OfflineShowsNointernetAndNotReadyShowsBadInternet()
    {
        Map();
        Engine.Online = false;
        Click("ClkRweard");
        Assert.True(Active("CanvasGlobal/Nointernet"));
        Assert.False(Logged("Advertisement.Show"));
        // Calling ShowRewardedAd directly, past the button's connection check, shows BadInternet.
        Obj("Canvas/myReward").GetComponent<myReward>().ShowRewardedAd();
        Assert.True(Active("CanvasGlobal/BadInternet"));
    }

    [Fact]
    public void ContinueForAnAdEndsTheTimerAndGrantsGems()
    {
        LogIn();
        Map();
        AnimationManager menu = Obj("CanvasGlobal/MenuComplete").GetComponent<AnimationManager>();
        // timefRemaing is set by hand to a running value, so the test can see the continue button
        // reset it.
        menu.timefRemaing = 30;
        Click("Contclickraj");
        Engine.Frame();
        // The continue click zeroes the timer, grants 5 gems and then saves the score to the
        // server.
        Assert.Equal(0, menu.timefRemaing);
        Assert.Equal(5, Pref("Gems"));
        Assert.True(Engine.RunUntil(() => Served("save_score.php fbid=1001")));
    }

    [Fact]
    public void LevelScoreListShowsTheLevelsLeaderboard()
    {
        Map(7);
        // The rows fill only after get_level_leader answers for level 7, which is the level the
        // map was loaded with.
        Assert.True(Engine.RunUntil(() => TextOf("CanvasGlobal/MenuComplete/LevelScoreList/LRow1/LName-Text") != ""));
        Assert.True(Served("get_level_leader.php?clevel=7"));
        string[] names = { "Ben Carter", "Ada Stone", "Dan Evans", "Cleo Diaz" };
        string[] scores = { "9800", "7600", "5100", "2300" };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(names[i], TextOf("CanvasGlobal/MenuComplete/LevelScoreList/LRow" + (i + 1) + "/LName-Text"));
            Assert.Equal(scores[i], TextOf("CanvasGlobal/MenuComplete/LevelScoreList/LRow" + (i + 1) + "/LScore-Text"));
        }
        // Rows beyond the entries returned, here the fifth, are hidden rather than left blank.
        Assert.False(Active("CanvasGlobal/MenuComplete/LevelScoreList/LRow5"));
    }

    [Fact]
    public void DailyRewardOncePerDay()
    {
        Map();
        // Loading the map sets dailyclaim123 to 1, meaning a claim is available. The DailyMark is
        // shown for that state.
        Assert.Equal(1, Pref("dailyclaim123"));
        Assert.True(Active("Canvas/Daily Reward/DailyMark"));
        Click("Daily Reward");
        Click("ClaimPrize");
        Assert.Equal(10, Pref("MY_REWARD_KEY"));
        // A claim adds 10 to MY_REWARD_KEY and sets dailyclaim123 to 2. A second claim in the same
        // visit adds nothing.
        Assert.Equal(2, Pref("dailyclaim123"));
        Click("ClaimPrize");
        Assert.Equal(10, Pref("MY_REWARD_KEY"));

        // The same day reloaded keeps the claimed state: the mark stays hidden and claiming adds
        // nothing.
        Map();
        Assert.False(Active("Canvas/Daily Reward/DailyMark"));
        Click("Daily Reward");
        Click("ClaimPrize");
        Assert.Equal(10, Pref("MY_REWARD_KEY"));
    }

    [Fact]
    public void MilestoneClaimRevealsTheCloudsForGood()
    {
        Map(10);
        // Reaching level 10 makes its milestone claimable, marked by cmllvl1 being 1.
        Assert.Equal(1, Pref("cmllvl1"));
        Click("SettingAchivementBtnClick");
        // Opening achievements disables the banner component and destroys its view. Claim turns
        // the banner back on.
        Assert.False(Obj("Main Camera").GetComponent<AdmobBannerAds>().enabled);
        Assert.True(Logged("BannerView.Destroy"));
        Click("Level10Btn");
        Assert.Equal(10, Pref("Gems"));
        Assert.Equal("You Got Gems", TextOf("Canvas/Achivement/clmpanel/claimtxt"));
        Assert.True(Active("Canvas/Achivement/clmpanel/gemsimg"));
        // A claimed milestone disables its own button. After reloading at level 11, the button
        // stays disabled, so the claim persists.
        Assert.False(Obj("Canvas/Achivement/Level10Btn").GetComponent<Button>().interactable);
        Click("cmlclk");
        Assert.False(Active("Canvas/Achivement/clmpanel"));
        Assert.False(Active("Canvas/Achivement/clmpanel/gemsimg"));

        Click("Claim");
        Assert.False(Active("Canvas/Achivement"));
        Assert.True(Obj("Main Camera").GetComponent<AdmobBannerAds>().enabled);
        // The claim stores lvlpref 1 and plays MapCloudAnim1, which is switched off after about
        // two seconds.
        Assert.Equal(1, Pref("lvlpref"));
        Animator reveal = Obj("Canvas/Map/map_background_02/MapCloudAnim1").GetComponent<Animator>();
        Assert.True(reveal.enabled);
        Engine.Run(2.1f);
        Assert.False(reveal.enabled);

        Map(11);
        // With lvlpref 1, only the first cloud is removed on load. Cloud2 over the next area
        // stays.
        Assert.False(Active("Canvas/Map/map_background_02/Cloud1"));
        Assert.True(Active("Canvas/Map/map_background_03/Cloud2"));
        Assert.False(Obj("Canvas/Achivement/Level10Btn").GetComponent<Button>().interactable);
    }

    [Theory]
    [InlineData(20, "Colorful_bomb", "ColourFullBomb", "Colorfull Bomb")]
    [InlineData(30, "Stripes", "Stripes", "Stripes")]
    [InlineData(40, "Packages", "Packages", "Package")]
    [InlineData(50, "ExtraMoves", "ExtraMoves", "Extra Moves")]
    [InlineData(60, "ExtraTime", "ExtraTimer", "Extra Timer")]
    [InlineData(70, "Hand", "Hand", "Hand")]
    [InlineData(80, "Random_color", "RandomBomb", "Random Bomb")]
    [InlineData(90, "Bomb", "Bomb", "Bomb")]
    public void BoosterMilestones(int level, string key, string icon, string label)
    {
        Map(level);
        Click("SettingAchivementBtnClick");
        // Every tens level from 20 to 90 gives one unit of its booster, shown with its own icon
        // and label.
        Click("Level" + level + "Btn");
        Assert.Equal(1, Pref(key));
        Assert.True(Active("Canvas/Achivement/clmpanel/" + icon));
        Assert.Equal("You Got " + label, TextOf("Canvas/Achivement/clmpanel/claimtxt"));
    }

    [Fact]
    public void NoMilestoneAtOtherLevels()
    {
        Map(15);
        Click("SettingAchivementBtnClick");
        for (int n = 1; n <= 9; n++)
            Assert.False(Engine.Click("Level" + n + "0Btn"));
        // Calling AchiveClk directly with a level that has no milestone opens no claim panel and
        // grants nothing.
        Obj("Canvas/CludAnimation").GetComponent<CludAnimationScript>().AchiveClk(15);
        Assert.False(Active("Canvas/Achivement/clmpanel"));
        Assert.Equal(0, Pref("Gems"));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(4)]
    [InlineData(9)]
    public void StoredRevealHidesTheClearedAreas(int cleared)
    {
        PlayerPrefs.SetInt("lvlpref", cleared);
        Map();
        for (int n = 2; n <= 10; n++)
        {
            string area = "Canvas/Map/map_background_" + n.ToString("00");
            // Area n keeps its cloud only when n > cleared + 1. For cleared = 4, areas 02 to 05
            // lose Cloud1 to Cloud4, and areas 06 to 10 keep theirs. Area numbers are formatted
            // with two digits.
            Assert.Equal(n > cleared + 1, Active(area + "/Cloud" + (n - 1)));
            Assert.Equal(n > cleared + 1, Active(area + "/MapCloudAnim" + (n - 1)));
        }
    }

    [Fact]
    public void SettingsAndInfoPanels()
    {
        Map();
        Click("InFoBtnClick");
        Assert.True(Active("Canvas/SettingPanel"));
        foreach (string[] p in new[] {
            new[] { "PrivacyClk", "PrivacyPanel", "PrivacyCloseClk" }, new[] { "HelpCenterClk", "HelpCenterPanel", "HelpCenterCloseClk" },
            new[] { "SupportedClk", "SupportedDevicePanel", "SupportedCloseClk" }, new[] { "HowtoplayClk", "HowtoplayPanel", "HowtoPlayCloseClk" },
            new[] { "InformationContactClk", "InformationContactPanel", "InformationContactCloseClk" } })
        {
            // Each entry is an open button, its panel and its close button, checked one after
            // another in the open settings panel.
            Click(p[0]);
            Assert.True(Active("Canvas/" + p[1]));
            Click(p[2]);
            Assert.False(Active("Canvas/" + p[1]));
        }
        Click("LeaderBoardClk");
        Assert.True(Active("Canvas/LeaderBoardPanel"));
        // Closing settings also hides the leaderboard panel opened from it.
        Click("settingCloseClk");
        Assert.False(Active("Canvas/SettingPanel"));
        Assert.False(Active("Canvas/LeaderBoardPanel"));

        Animator anim = Obj("Canvas/SettingAnim").GetComponent<Animator>();
        Click("SettingClk");
        // SettingClk toggles the animator's IsChk flag on each click.
        Assert.True(anim.GetBool("IsChk"));
        Click("SettingClk");
        Assert.False(anim.GetBool("IsChk"));

        Click("SoundOff");
        // Sound off mutes SoundBase, clears InitScript.sound, shows the off image and stores 0. A
        // second click restores the sound and stores 1. Music behaves the same way.
        Assert.Equal(0f, Obj("SoundBase").GetComponent<AudioSource>().volume);
        Assert.False(InitScript.sound);
        Assert.True(Active("Canvas/SettingAnim/SoundOff/SoundOffImg"));
        Assert.Equal(0, Pref("Sound"));
        Click("SoundOff");
        Assert.True(InitScript.sound);
        Assert.Equal(1, Pref("Sound"));
        Click("MusicOff");
        Assert.Equal(0f, Obj("Music").GetComponent<AudioSource>().volume);
        Assert.False(InitScript.music);
        Assert.Equal(0, Pref("Music"));
        Click("MusicOff");
        Assert.True(InitScript.music);
        Assert.Equal(1, Pref("Music"));

        Click("Backclk");
        Assert.False(Active("Canvas/Level"));
    }

    [Fact]
    public void HomeAndEscapeLeadToTheMenu()
    {
        Map();
        Click("HomeClk");
        // The main scene becomes active one frame after HomeClk, and the banner view is destroyed
        // on the way out.
        Engine.Frame();
        Assert.True(Logged("BannerView.Destroy"));
        Assert.Equal("main", SceneManager.GetActiveScene().name);

        Map();
        Engine.Key(KeyCode.Escape);
        // Escape needs two frames before main is the active scene.
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("main", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(true, 181)]
    [InlineData(false, 85)]
    public void BannerPlacesTheBottomPanel(bool online, int y)
    {
        Engine.Online = online;
        Map();
        Engine.Frame();
        // The bottom panel sits at 181 when the banner is shown online and at 85 when it is not.
        Assert.Equal(y, Obj("Canvas/Level/BottomPanel").GetComponent<RectTransform>().anchoredPosition.y);
        Assert.True(Logged(online ? "Banner Show" : "Banner DontShow"));
        if (!online) return;
        // Disabling the banner component also destroys its view, so a new scene does not keep the
        // banner.
        Obj("Main Camera").GetComponent<AdmobBannerAds>().enabled = false;
        Assert.True(Logged("BannerView.Destroy"));
    }

    [Fact]
    public void TutorialStepsClampedHandMovesIconShows()
    {
        Map();
        Transform hand = Obj("Canvas/Tutorials/TutorialHand").transform;
        Vector3 tip = Obj("Canvas/Tutorials/TipItem").transform.position;
        Engine.Run(0.5f);
        // At 0.5 s the hand is 0.8 to 1.2 units right of the tip and one unit below it. By 1.2 s
        // it has moved left, to 0.5 to 0.9 units right of the tip.
        Assert.InRange(hand.position.x, tip.x + 0.8f, tip.x + 1.2f);
        Assert.Equal(tip.y - 1f, hand.position.y, 3);
        Engine.Run(0.7f);
        Assert.InRange(hand.position.x, tip.x + 0.5f, tip.x + 0.9f);

        Tutorial tutorial = Obj("Canvas/Tutorials").GetComponent<Tutorial>();
        // Four Next clicks stop at sprites[2], so the steps are clamped at the last one. Back
        // clamps at sprites[0] the same way.
        for (int i = 0; i < 4; i++) Click("Next");
        Assert.Same(tutorial.sprites[2], tutorial.image.sprite);
        Click("Back");
        Assert.Same(tutorial.sprites[1], tutorial.image.sprite);
        for (int i = 0; i < 4; i++) Click("Back");
        Assert.Same(tutorial.sprites[0], tutorial.image.sprite);
        Click("Next");
        Assert.Same(tutorial.sprites[1], tutorial.image.sprite);

        RewardIcon icon = Obj("Canvas/Tutorials").GetComponent<RewardIcon>();
        Click("SetIconSprite2");
        // SetIconSprite2 shows icon sprite index 2.
        Assert.Same(icon.sprites[2], icon.icon.sprite);
    }

    [Fact]
    public void AnimationsFollowTime()
    {
        Map();
        Engine.Run(1.3f);
        // Each pair is a script suffix and a frame rate. The expected frame is floor(Time.time ×
        // rate) mod frame count. For rate 15 at 1.3 s, that is index 19 mod the number of frames.
        int[,] rates = { { 2, 2 }, { 3, 2 }, { 4, 15 }, { 5, 20 }, { 6, 15 }, { 7, 20 }, { 8, 15 }, { 9, 15 }, { 12, 8 }, { 13, 10 }, { 14, 20 }, { 15, 15 } };
        for (int g = 0; g < rates.GetLength(0); g++)
        {
            string name = "animationGIFscript" + rates[g, 0];
            int rate = rates[g, 1];
            // Each script type is looked up by name in the assembly that holds rotation, so every
            // variant is checked with the same loop.
            Type type = typeof(rotation).Assembly.GetType(name);
            Component gif = Obj("Canvas/Animations/" + name).GetComponent(type);
            Sprite[] frames = (Sprite[])type.GetField("animatedImages").GetValue(gif);
            Image image = gif.GetComponent<Image>();
            Assert.Same(frames[(int)(Time.time * rate) % frames.Length], image.sprite);
        }
        Transform[] turning = { Obj("Canvas/Animations/rotation").transform, Obj("Canvas/Animations/rotation1").transform, Obj("Canvas/Animations/rotationspin").transform };
        float[] before = Array.ConvertAll(turning, t => t.eulerAngles.z);
        Engine.Frame();
        float[] step = { 3, 5, 1 };
        for (int i = 0; i < 3; i++)
            Assert.Equal(step[i], ((turning[i].eulerAngles.z - before[i]) % 360 + 360) % 360, 3);

        RectTransform cloud = Obj("Canvas/Map/MovingCloud1").GetComponent<RectTransform>();
        cloud.anchoredPosition = new Vector2(-630, 0);
        Engine.Frame();
        // The cloud moves right from -630 and from 0. At 630 it turns back, and it keeps moving
        // left from 0, so its direction carries over between frames.
        Assert.True(cloud.anchoredPosition.x > -630);
        cloud.anchoredPosition = new Vector2(0, 0);
        Engine.Frame();
        Assert.True(cloud.anchoredPosition.x > 0);
        cloud.anchoredPosition = new Vector2(630, 0);
        Engine.Frame();
        Assert.True(cloud.anchoredPosition.x < 630);
        cloud.anchoredPosition = new Vector2(0, 0);
        Engine.Frame();
        Assert.True(cloud.anchoredPosition.x < 0);
    }
}
