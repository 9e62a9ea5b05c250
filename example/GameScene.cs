// The map scene "game": fortune wheel, reward offer, level score list, daily reward, milestones,
// settings, banner, tutorials and animations, named and wired as the scripts find them.
using LanleRex;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the map scene top-down, and the order matters because later steps hand earlier
        /// objects to scripts. The wheel's free-spin button is reused by the reward offer. The
        /// reward panel and the milestone window must exist before the settings script takes them.
        /// Objects given null as parent sit at the scene root; the rest hang under the canvas.
        /// </summary>
        static void Game()
        {
            // Managers (the board's scene holds them); DailyRewards wakes before its listener.
            Managers();
            Ui.Obj("Music", null).AddComponent<AudioSource>();
            DailyRewards daily = Ui.Obj("DailyRewards", null).AddComponent<DailyRewards>();
            // Seven rewards, one per day, each worth ten gems times its day: day 1 gives 10 and
            // day 7 gives 70, and their sprites are blanks named day1 to day7.
            for (int day = 1; day <= 7; day++)
                daily.rewards.Add(new Reward { unit = "Gems", reward = day * 10, sprite = Ui.Blank("day" + day) });
            Ui.Obj("IntegrationDailyRewards", null).AddComponent<IntegrationDailyRewards>();

            GameObject camera = Ui.Obj("Main Camera", null);
            // The banner script sits on the camera object; its BottomPanel is only set further
            // down, once the level's bottom panel exists.
            AdmobBannerAds banner = camera.AddComponent<AdmobBannerAds>();

            // The map.
            GameObject canvas = Ui.Obj("Canvas", null);
            GameObject map = Ui.Obj("Map", canvas);
            // One slot per map area after the first. The loop below fills indexes 0 to 8, and
            // these are later handed to the cloud reveal script in the same order.
            GameObject[] cloudAnims = new GameObject[9];
            Ui.Image("map_background_01", map);
            // Areas 02 to 10 each get a cloud animation and a cloud picture. For n = 2 the area is
            // map_background_02, its animation MapCloudAnim1 goes in slot 0, and its cloud is
            // Cloud1. The first area has neither.
            for (int n = 2; n <= 10; n++)
            {
                GameObject area = Ui.Image("map_background_" + n.ToString("00"), map).gameObject;
                Animator anim = Ui.Image("MapCloudAnim" + (n - 1), area).gameObject.AddComponent<Animator>();
                // The cloud animation is created disabled, so no area plays it when the scene
                // starts.
                anim.enabled = false;
                cloudAnims[n - 2] = anim.gameObject;
                // Made after the animation, so the cloud picture is the later child of its area.
                Ui.Image("Cloud" + (n - 1), area);
            }
            // Two drifting clouds whose speed grows with the index: 60 for MovingCloud1 and 120
            // for MovingCloud2.
            for (int c = 1; c <= 2; c++)
            {
                CloudMovmentScript cloud = Ui.Image("MovingCloud" + c, map).gameObject.AddComponent<CloudMovmentScript>();
                cloud.speed = 60 * c;
            }

            GameObject level = Ui.Obj("Level", canvas);
            GameObject bottomPanel = Ui.Image("BottomPanel", level).gameObject;
            banner.BottomPanel = bottomPanel;

            // Fortune wheel (closed until its map button opens it).
            GameObject wheel = Ui.Obj("FortuneWheel", canvas, false);
            // The map button reopens the wheel that starts hidden; the close button inside the
            // wheel hides it again.
            Button wheelOpen = Ui.Button("FortuneWheelBtn", canvas, () => wheel.SetActive(true));
            Ui.Image("+1img", wheelOpen.gameObject);
            GameObject circle = Ui.Image("Circle", wheel).gameObject;
            Ui.Button("Close Fortune Wheel Window Button", wheel, () => wheel.SetActive(false));
            // The turn button is made without a listener because Chest lives on the button's own
            // object. Only once that component exists can its ChestClick be added.
            Button turn = Ui.Button("TurnButton", wheel, null);
            Chest chest = turn.gameObject.AddComponent<Chest>();
            turn.onClick.AddListener(chest.ChestClick);
            chest.TurnButton = turn;
            // The timer text is a child of the turn button and reads Turn until Chest writes to
            // it.
            chest.chestTimer = Ui.Text("chestTimer", turn.gameObject, "Turn");
            chest.Circle = circle;
            chest.CoinsDeltaText = Ui.Text("CoinsDeltaText", wheel, "", false);
            // This free-spin button starts hidden and is shared: the reward offer below gets the
            // same object, so this line must stay before that one.
            chest.FreeSpinBtn = Ui.Button("FreeSpinBtn", wheel, chest.FreeSpinBtnClick, false);
            // The spin result panel and every reward picture in it start hidden, one picture per
            // kind of prize.
            GameObject spinReward = Ui.Obj("spinerewardPanel", wheel, false);
            chest.spinerewardPanel = spinReward;
            chest.CurrentCoinsText = Ui.Text("CurrentCoinsText", spinReward, "", false);
            chest.dimonds = Ui.Image("dimonds", spinReward, false).gameObject;
            chest.hand = Ui.Image("hand", spinReward, false).gameObject;
            chest.color_bomb = Ui.Image("color_bomb", spinReward, false).gameObject;
            chest.pink_h = Ui.Image("pink_h", spinReward, false).gameObject;
            chest.yellow_packet = Ui.Image("yellow_packet", spinReward, false).gameObject;
            chest.plus5 = Ui.Image("plus5", spinReward, false).gameObject;
            chest.rendom_color = Ui.Image("rendom_color", spinReward, false).gameObject;
            chest.megabamb = Ui.Image("megabamb", spinReward, false).gameObject;
            Ui.Button("spinerewardclk", spinReward, chest.spinerewardclk);

            // Same pattern as the turn button: TurnWheel is added to the ChestClick button's
            // object, then given that button and wired as its listener.
            Button chestClick = Ui.Button("ChestClick", canvas, null);
            TurnWheel turnWheel = chestClick.gameObject.AddComponent<TurnWheel>();
            turnWheel.chestButton = chestClick;
            chestClick.onClick.AddListener(turnWheel.ChestClick);

            // Server reward offer.
            myReward offer = Ui.Obj("myReward", canvas).AddComponent<myReward>();
            Ui.Raw("RawImage", canvas);
            Ui.Button("ClkRweard", canvas, offer.ClkRweard);
            // The reward panel starts hidden, with the offer's claim and close buttons inside it;
            // the settings script below is handed this same panel.
            GameObject rewardPanel = Ui.Obj("RewardPanel", canvas, false);
            offer.RewardPanel = rewardPanel;
            offer.FreeSpinBtn = chest.FreeSpinBtn.gameObject;
            offer.txtQty = Ui.Text("txtQty", rewardPanel);
            offer.txtBosster = Ui.Text("txtBosster", rewardPanel);
            Ui.Raw("s6", rewardPanel);
            Ui.Button("clmclk", rewardPanel, offer.clmclk);
            Ui.Button("BtnClose", rewardPanel, offer.BtnClose);

            // Daily reward: the map mark (first child) and the claim window.
            GameObject dailyPanel = Ui.Obj("DailyRewardPanel", canvas, false);
            Button dailyBtn = Ui.Button("Daily Reward", canvas, () => dailyPanel.SetActive(true));
            Ui.Image("DailyMark", dailyBtn.gameObject);
            // ClaimPrize goes to the DailyRewards object made at the top, which holds the seven
            // day rewards.
            Ui.Button("ClaimPrize", dailyPanel, daily.ClaimPrize);
            Ui.Button("CloseDailyReward", dailyPanel, () => dailyPanel.SetActive(false));

            // Milestones (achievements) and the cloud reveal.
            GameObject achivement = Ui.Obj("Achivement", canvas, false);
            // The cloud reveal script takes the milestone window and the nine cloud animations;
            // slot 0 becomes MapCloudAnim1 and slot 8 becomes MapCloudAnim9.
            CludAnimationScript clouds = Ui.Obj("CludAnimation", canvas).AddComponent<CludAnimationScript>();
            clouds.Achivement = achivement;
            clouds.MapCloudAnim1 = cloudAnims[0];
            clouds.MapCloudAnim2 = cloudAnims[1];
            clouds.MapCloudAnim3 = cloudAnims[2];
            clouds.MapCloudAnim4 = cloudAnims[3];
            clouds.MapCloudAnim5 = cloudAnims[4];
            clouds.MapCloudAnim6 = cloudAnims[5];
            clouds.MapCloudAnim7 = cloudAnims[6];
            clouds.MapCloudAnim8 = cloudAnims[7];
            clouds.MapCloudAnim9 = cloudAnims[8];
            GameObject[] milestone = new GameObject[9];
            // Milestone buttons for levels 10 to 90, in steps of ten.
            for (int n = 1; n <= 9; n++)
            {
                // The for variable n is one variable shared by every pass, so each lambda captures
                // its own copy, lvl. For n = 3 the button is Level30Btn and calls AchiveClk(30).
                // Capturing n instead would make every button pass 100, since n is 10 after the
                // loop ends.
                int lvl = n * 10;
                milestone[n - 1] = Ui.Button("Level" + lvl + "Btn", achivement, () => clouds.AchiveClk(lvl)).gameObject;
            }
            clouds.Level10Btn = milestone[0];
            clouds.Level20Btn = milestone[1];
            clouds.Level30Btn = milestone[2];
            clouds.Level40Btn = milestone[3];
            clouds.Level50Btn = milestone[4];
            clouds.Level60Btn = milestone[5];
            clouds.Level70Btn = milestone[6];
            clouds.Level80Btn = milestone[7];
            clouds.Level90Btn = milestone[8];
            Ui.Button("Claim", achivement, clouds.Claim);
            // The claim panel and all its prize pictures start hidden inside the milestone window.
            GameObject clmpanel = Ui.Obj("clmpanel", achivement, false);
            clouds.clmpanel = clmpanel;
            clouds.claimtxt = Ui.Text("claimtxt", clmpanel);
            clouds.gemsimg = Ui.Image("gemsimg", clmpanel, false).gameObject;
            clouds.ColourFullBomb = Ui.Image("ColourFullBomb", clmpanel, false).gameObject;
            clouds.Stripes = Ui.Image("Stripes", clmpanel, false).gameObject;
            clouds.Packages = Ui.Image("Packages", clmpanel, false).gameObject;
            clouds.ExtraMoves = Ui.Image("ExtraMoves", clmpanel, false).gameObject;
            clouds.ExtraTimer = Ui.Image("ExtraTimer", clmpanel, false).gameObject;
            clouds.Hand = Ui.Image("Hand", clmpanel, false).gameObject;
            clouds.RandomBomb = Ui.Image("RandomBomb", clmpanel, false).gameObject;
            clouds.Bomb = Ui.Image("Bomb", clmpanel, false).gameObject;
            Ui.Button("cmlclk", clmpanel, clouds.cmlclk);

            // Settings drop-down and info panels.
            reward settings = Ui.Obj("reward", canvas).AddComponent<reward>();
            settings.Canvas = canvas;
            settings.level = level;
            settings.RewardPnl = rewardPanel;
            settings.AchivementMainPanel = achivement;
            settings.BackButton = Ui.Button("Backclk", level, settings.Backclk).gameObject;
            settings.SettingButton = Ui.Button("SettingClk", canvas, settings.SettingClk).gameObject;
            GameObject settingAnim = Ui.Obj("SettingAnim", canvas);
            settingAnim.AddComponent<Animator>();
            // Each sound toggle is made without a listener because its off picture is a child of
            // the button. The listener is added once that picture exists and passes it to SoundOff
            // or MusicOff.
            GameObject soundOff = Ui.Button("SoundOff", settingAnim, null).gameObject;
            GameObject soundOffImg = Ui.Image("SoundOffImg", soundOff, false).gameObject;
            soundOff.GetComponent<Button>().onClick.AddListener(() => settings.SoundOff(soundOffImg));
            GameObject musicOff = Ui.Button("MusicOff", settingAnim, null).gameObject;
            GameObject musicOffImg = Ui.Image("MusicOffImg", musicOff, false).gameObject;
            musicOff.GetComponent<Button>().onClick.AddListener(() => settings.MusicOff(musicOffImg));
            Ui.Button("HomeClk", settingAnim, settings.HomeClk);
            Ui.Button("InFoBtnClick", settingAnim, settings.InFoBtnClick);
            Ui.Button("SettingAchivementBtnClick", settingAnim, settings.SettingAchivementBtnClick);
            Ui.Button("LeaderBoardClk", settingAnim, settings.LeaderBoardClk);
            settings.LeaderBoardPanel = Ui.Obj("LeaderBoardPanel", canvas, false);
            // LeaderBoard is made inside the hidden leaderboard panel, so it shows only while that
            // panel is active.
            settings.LeaderBoard = Ui.Obj("LeaderBoard", settings.LeaderBoardPanel);
            // The info panel is named SettingPanel and starts hidden. Each of its five buttons has
            // a hidden panel of its own below, and each of those panels has its own close button.
            GameObject info = Ui.Obj("SettingPanel", canvas, false);
            settings.SettingPanel = info;
            settings.CloseButton = Ui.Button("settingCloseClk", info, settings.settingCloseClk).gameObject;
            settings.PrivacyButton = Ui.Button("PrivacyClk", info, settings.PrivacyClk).gameObject;
            settings.HelpCenterButton = Ui.Button("HelpCenterClk", info, settings.HelpCenterClk).gameObject;
            settings.SupportedDeviceButton = Ui.Button("SupportedClk", info, settings.SupportedClk).gameObject;
            settings.HowtoplayButton = Ui.Button("HowtoplayClk", info, settings.HowtoplayClk).gameObject;
            settings.InformationContactButton = Ui.Button("InformationContactClk", info, settings.InformationContactClk).gameObject;
            settings.PrivacyPanel = Ui.Obj("PrivacyPanel", canvas, false);
            Ui.Button("PrivacyCloseClk", settings.PrivacyPanel, settings.PrivacyCloseClk);
            settings.HelpCenterPanel = Ui.Obj("HelpCenterPanel", canvas, false);
            Ui.Button("HelpCenterCloseClk", settings.HelpCenterPanel, settings.HelpCenterCloseClk);
            settings.SupportedDevicePanel = Ui.Obj("SupportedDevicePanel", canvas, false);
            Ui.Button("SupportedCloseClk", settings.SupportedDevicePanel, settings.SupportedCloseClk);
            settings.HowtoplayPanel = Ui.Obj("HowtoplayPanel", canvas, false);
            Ui.Button("HowtoPlayCloseClk", settings.HowtoplayPanel, settings.HowtoPlayCloseClk);
            settings.InformationContactPanel = Ui.Obj("InformationContactPanel", canvas, false);
            Ui.Button("InformationContactCloseClk", settings.InformationContactPanel, settings.InformationContactCloseClk);

            // Tutorials: the picture steps, the hand over AI's tip, the reward icon.
            GameObject tutorials = Ui.Obj("Tutorials", canvas);
            Tutorial tutorial = tutorials.AddComponent<Tutorial>();
            // Three blank steps named tutorial0 to tutorial2; the picture starts on the first.
            tutorial.sprites = Blanks("tutorial", 3);
            tutorial.image = Ui.Image("TutorialImage", tutorials);
            tutorial.image.sprite = tutorial.sprites[0];
            Ui.Button("Next", tutorials, tutorial.Next);
            Ui.Button("Back", tutorials, tutorial.Back);
            // AI sits at the scene root. Its tip item is placed at (2, 3, 0) under the tutorials
            // object, with direction (1, 0) and an L-shaped combine type.
            AI ai = Ui.Obj("AI", null).AddComponent<AI>();
            ai.combineType = CombineType.LShape;
            ai.tipItem = Ui.Image("TipItem", tutorials).gameObject;
            ai.tipItem.transform.position = new Vector3(2, 3, 0);
            ai.vDirection = new Vector2(1, 0);
            TutorialManager tutorialManager = Ui.Obj("TutorialManager", null).AddComponent<TutorialManager>();
            // The tutorial manager's only item is the AI's tip item, and the hand image is given
            // that manager.
            tutorialManager.items = new[] { ai.tipItem };
            HandTutorial hand = Ui.Image("TutorialHand", tutorials).gameObject.AddComponent<HandTutorial>();
            hand.tutorialManager = tutorialManager;
            RewardIcon rewardIcon = tutorials.AddComponent<RewardIcon>();
            // Three blank icons named rewardicon0 to rewardicon2.
            rewardIcon.sprites = Blanks("rewardicon", 3);
            rewardIcon.icon = Ui.Image("RewardIcon", tutorials);
            for (int i = 0; i < 3; i++)
            {
                // Copied for the same reason as lvl above: the lambda needs this pass's i, so
                // SetIconSprite1 calls SetIconSprite(1).
                int index = i;
                Ui.Button("SetIconSprite" + i, tutorials, () => rewardIcon.SetIconSprite(index));
            }

            // Animated pictures and turning wheels.
            GameObject anims = Ui.Obj("Animations", canvas);
            // Each call makes one animated picture whose number names both the image and its four
            // frames. Rate 12 gives animationGIFscript12 with frames gif12_0 to gif12_3.
            Gif<animationGIFscript2>(anims, 2);
            Gif<animationGIFscript3>(anims, 3);
            Gif<animationGIFscript4>(anims, 4);
            Gif<animationGIFscript5>(anims, 5);
            Gif<animationGIFscript6>(anims, 6);
            Gif<animationGIFscript7>(anims, 7);
            Gif<animationGIFscript8>(anims, 8);
            Gif<animationGIFscript9>(anims, 9);
            Gif<animationGIFscript12>(anims, 12);
            Gif<animationGIFscript13>(anims, 13);
            Gif<animationGIFscript14>(anims, 14);
            Gif<animationGIFscript15>(anims, 15);
            Ui.Image("rotation", anims).gameObject.AddComponent<rotation>();
            Ui.Image("rotation1", anims).gameObject.AddComponent<rotation1>();
            Ui.Image("rotationspin", anims).gameObject.AddComponent<rotationspin>();

            // CanvasGlobal: popups the scripts find, and the level-complete menu of the level played.
            GameObject global = Ui.Obj("CanvasGlobal", null);
            Ui.Button("nointerclk", Ui.Obj("Nointernet", global, false), offer.nointerclk);
            Ui.Button("badinterclk", Ui.Obj("BadInternet", global, false), offer.badinterclk);
            Ui.Obj("Settings", global, false);
            Ui.Obj("MenuPause", global, false);
            // The level-complete menu starts visible, with its animation manager on the same
            // object.
            GameObject complete = Ui.Obj("MenuComplete", global);
            complete.AddComponent<AnimationManager>();
            LevelScoreListScript list = Ui.Obj("LevelScoreList", complete).AddComponent<LevelScoreListScript>();
            // Five rows. Each gets an index text from 1 to 5, a name, a score and a profile
            // picture holding a raw image. The row's transform goes into items in the same order.
            list.items = new Transform[5];
            for (int r = 0; r < list.items.Length; r++)
            {
                GameObject row = Ui.Obj("LRow" + (r + 1), list.gameObject);
                Ui.Text("LIndex-Text", row, "" + (r + 1));
                Ui.Text("LName-Text", row);
                Ui.Text("LScore-Text", row);
                Ui.Raw("Image", Ui.Image("LProfile-Image", row).gameObject);
                list.items[r] = row.transform;
            }
            // Reward2 is added to the continue button's own object, so the button is made first
            // and its listener added after.
            Button cont = Ui.Button("Contclickraj", complete, null);
            cont.onClick.AddListener(cont.gameObject.AddComponent<Reward2>().Contclickraj);
            Ui.Button("CloseMenuComplete", complete, () => complete.SetActive(false));
        }

        /// <summary>
        /// Makes count blank sprites named name plus an index starting at 0; Blanks("tutorial", 3)
        /// gives tutorial0, tutorial1 and tutorial2. A count of 0 gives an empty array, and a
        /// negative count throws when the array is made.
        /// </summary>
        static Sprite[] Blanks(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Ui.Blank(name + i);
            return sprites;
        }

        // Wires an animationGIFscriptN (all share the field names) to its image and four blank frames.
        static void Gif<T>(GameObject parent, int rate) where T : MonoBehaviour
        {
            Image image = Ui.Image("animationGIFscript" + rate, parent);
            T gif = image.gameObject.AddComponent<T>();
            // Both fields are looked up by name on T. A type without them makes GetField return
            // null and SetValue throw, and the field types must accept an Image and a Sprite
            // array.
            typeof(T).GetField("animateImageobj").SetValue(gif, image);
            typeof(T).GetField("animatedImages").SetValue(gif, Blanks("gif" + rate + "_", 4));
        }
    }
}
