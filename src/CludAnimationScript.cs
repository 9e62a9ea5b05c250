/*
 * Drives the milestone rewards on the level map for levels 10, 20 … 90, and keeps their state in
 * PlayerPrefs between sessions. When the player reaches a milestone level, Update unlocks its
 * claim button and stores a "cmllvlN" flag. AchiveClk then locks that button, records it in
 * "btnfalse", grants gems or a boost through InitScript and opens the reward panel through
 * rewardCml; cmlclk closes the panel. Claim plays the matching cloud animation, stores the
 * milestone index in "lvlpref" and returns to the map, and the next Start uses "lvlpref" to
 * deactivate the children of that many map backgrounds. Start must run before Claim or cmlclk,
 * because Start creates the interstitial ad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;
using GoogleMobileAds.Api;

/// <summary>
/// Keys used here: "cmllvl1".."cmllvl9" (1 means the claim is available, 0 means it has been
/// taken), "btnfalse" (index of the last claimed button) and "lvlpref" (index of the last cleared
/// cloud). Index N stands for level N×10 and for the Nth field of each numbered group.
/// </summary>
public class CludAnimationScript : MonoBehaviour
{
    /// <summary>
    /// Assigned only by RequestInterstitial at the end of Start, so Claim and cmlclk need Start to
    /// have run before they are called.
    /// </summary>
    private InterstitialAd interstitial;
    /// <summary>
    /// Cloud objects for the nine milestones. Claim enables the Animator on cloud N when the
    /// current level is N×10, and WaitAnimFalse disables it two seconds later.
    /// </summary>
    public GameObject MapCloudAnim1;
    public GameObject MapCloudAnim2;
    public GameObject MapCloudAnim3;
    public GameObject MapCloudAnim4;
    public GameObject MapCloudAnim5;
    public GameObject MapCloudAnim6;
    public GameObject MapCloudAnim7;
    public GameObject MapCloudAnim8;
    public GameObject MapCloudAnim9;
    /// <summary>
    /// Claim hides this object; nothing in this class activates it.
    /// </summary>
    public GameObject Achivement;
    /// <summary>
    /// Claim buttons for levels 10 to 90. Their interactable state is set in three places: from
    /// "cmllvlN" in Start, from "btnfalse" on every frame in Update, and from the current level
    /// once in Update.
    /// </summary>
    public GameObject Level10Btn;
    public GameObject Level20Btn;
    public GameObject Level30Btn;
    public GameObject Level40Btn;
    public GameObject Level50Btn;
    public GameObject Level60Btn;
    public GameObject Level70Btn;
    public GameObject Level80Btn;
    public GameObject Level90Btn;
    /// <summary>
    /// Reward icons. rewardCml shows one of them per label, and cmlclk hides them all again.
    /// </summary>
    public GameObject gemsimg;
    public GameObject ColourFullBomb;
    public GameObject Stripes;
    public GameObject Packages;
    public GameObject ExtraMoves;
    public GameObject ExtraTimer;
    public GameObject Hand;
    public GameObject RandomBomb;
    public GameObject Bomb;
    /// <summary>
    /// rewardCml sets this to "You Got " plus the reward label, for example "You Got Stripes".
    /// </summary>
    public Text claimtxt;
    public GameObject clmpanel;
    /// <summary>
    /// Gate for the one-time block in Update. The block runs only while this is 0, and the
    /// increment then makes it 1. Because the field is public, a nonzero value set in the Inspector
    /// skips the block entirely.
    /// </summary>
    public int clm;
    /// <summary>
    /// Cached result of the "+1img" search in Update, so the search stops once the object has been
    /// found.
    /// </summary>
    GameObject plusOneImg;

    void Update()
    {
        // Disables the button of the most recent claim on every frame. Only one index is stored,
        // so buttons claimed earlier stay disabled through "cmllvlN" = 0, which Start reads. This
        // runs before the one-time block below, so if a button unlocked there has the index held
        // in "btnfalse", the next frame turns it off again.
        if (PlayerPrefs.GetInt("btnfalse") == 1)
        {
            Level10Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 2)
        {
            Level20Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 3)
        {
            Level30Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 4)
        {
            Level40Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 5)
        {
            Level50Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 6)
        {
            Level60Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 7)
        {
            Level70Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 8)
        {
            Level80Btn.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("btnfalse") == 9)
        {
            Level90Btn.GetComponent<Button>().interactable = false;
        }

        if(clm == 0)
        {
            // A milestone level maps to index level/10. For example, currentLevel 30 enables
            // Level30Btn and stores "cmllvl3" = 1, so Start enables the button again in later
            // sessions. Any other level changes nothing.
            if (LevelManager.THIS.currentLevel == 10)
            {
                Level10Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl1", 1);
            }
            else if (LevelManager.THIS.currentLevel == 20)
            {
                Level20Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl2", 1);
            }
            else if (LevelManager.THIS.currentLevel == 30)
            {
                Level30Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl3", 1);
            }
            else if (LevelManager.THIS.currentLevel == 40)
            {
                Level40Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl4", 1);
            }
            else if (LevelManager.THIS.currentLevel == 50)
            {
                Level50Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl5", 1);
            }
            else if (LevelManager.THIS.currentLevel == 60)
            {
                Level60Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl6", 1);
            }
            else if (LevelManager.THIS.currentLevel == 70)
            {
                Level70Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl7", 1);
            }
            else if (LevelManager.THIS.currentLevel == 80)
            {
                Level80Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl8", 1);
            }
            else if (LevelManager.THIS.currentLevel == 90)
            {
                Level90Btn.GetComponent<Button>().interactable = true;
                PlayerPrefs.SetInt("cmllvl9", 1);
            }
            // Runs whatever the level is, so the milestone check happens on the first frame only.
            clm++;
        }

        // GameObject.Find only sees active objects, so "+1img" is found once while active and kept.
        if (plusOneImg == null)
        {
            plusOneImg = GameObject.Find("+1img");
        }
        // A "spinclaim12" value of 1 shows the image and 2 hides it. Any other value, including a
        // missing key (read as 0), leaves the image as it is.
        if(plusOneImg != null && PlayerPrefs.GetInt("spinclaim12") == 1)
        {
            Debug.Log("active true");
            plusOneImg.SetActive(true);
        }
        else if (plusOneImg != null && PlayerPrefs.GetInt("spinclaim12") == 2)
        {
            Debug.Log("active false");
            plusOneImg.SetActive(false);
        }
    }

    // Use this for initialization
    public void Start()
    {
        // Restores each claim button from its "cmllvlN" flag. Exactly 1 enables the button; any
        // other value, including a missing key (read as 0), disables it. AchiveClk writes 0 after
        // a claim, so a claimed button stays disabled in later sessions.
        if (PlayerPrefs.GetInt("cmllvl1") == 1)
        {
            Level10Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level10Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl2") == 1)
        {
            Level20Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level20Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl3") == 1)
        {
            Level30Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level30Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl4") == 1)
        {
            Level40Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level40Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl5") == 1)
        {
            Level50Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level50Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl6") == 1)
        {
            Level60Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level60Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl7") == 1)
        {
            Level70Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level70Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl8") == 1)
        {
            Level80Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level80Btn.GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("cmllvl9") == 1)
        {
            Level90Btn.GetComponent<Button>().interactable = true;
        }
        else
        {
            Level90Btn.GetComponent<Button>().interactable = false;
        }
        // Toggles the first child of "Daily Reward": 1 shows it, 2 hides it, and any other value
        // leaves the scene default. "Daily Reward" must be active, because GameObject.Find does
        // not see inactive objects and returns null for them.
        if (PlayerPrefs.GetInt("dailyclaim123") == 1)
        {
            GameObject.Find("Daily Reward").transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("dailyclaim123") == 2)
        {
            GameObject.Find("Daily Reward").transform.GetChild(0).gameObject.SetActive(false);
        }

            // A "lvlpref" value of N deactivates every child of map_background_02 through
            // map_background_(N+1); for example, 3 clears 02, 03 and 04. Values outside 1 to 9,
            // including a missing key, clear nothing. Each background is looked up by name on
            // every pass of the loop, and each must be active for the lookup to succeed.
            if (PlayerPrefs.GetInt("lvlpref") == 1)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            if (PlayerPrefs.GetInt("lvlpref") == 2)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (PlayerPrefs.GetInt("lvlpref") == 3)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_04").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_04").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (PlayerPrefs.GetInt("lvlpref") == 4)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_04").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_04").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_05").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_05").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            if (PlayerPrefs.GetInt("lvlpref") == 5)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_04").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_04").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_05").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_05").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }


                for (int i = 0; i < GameObject.Find("map_background_06").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_06").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            if (PlayerPrefs.GetInt("lvlpref") == 6)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_04").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_04").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_05").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_05").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_06").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_06").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_07").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_07").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (PlayerPrefs.GetInt("lvlpref") == 7)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_04").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_04").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_05").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_05").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_06").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_06").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_07").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_07").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_08").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_08").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (PlayerPrefs.GetInt("lvlpref") == 8)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_04").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_04").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_05").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_05").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_06").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_06").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_07").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_07").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_08").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_08").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_09").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_09").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (PlayerPrefs.GetInt("lvlpref") == 9)
            {
                for (int i = 0; i < GameObject.Find("map_background_02").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_02").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_03").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_03").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_04").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_04").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < GameObject.Find("map_background_05").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_05").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_06").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_06").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_07").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_07").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_08").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_08").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_09").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_09").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }

                for (int i = 0; i < GameObject.Find("map_background_10").gameObject.transform.childCount; i++)
                {
                    GameObject.Find("map_background_10").gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            // Creates the interstitial and starts loading it after the map state has been
            // restored. Claim and cmlclk rely on the field being set by this call.
            RequestInterstitial();
     }

    /// <summary>
    /// Called with the milestone level (10 to 90) when its claim is taken. Any other value reads
    /// the stored count and does nothing else.
    /// </summary>
    public void AchiveClk(int lvl)
    {
        // The count passed on to BuyBoost, plus one. For example, "Mivivio" 0 and "prcs" 4 give
        // coin 4 and a third BuyBoost argument of 5.
        int coin;
        // A nonzero "Mivivio" takes priority, and "prcs" is read only when "Mivivio" is 0 or
        // missing.
        if (PlayerPrefs.GetInt("Mivivio") == 0)
        {
            coin = PlayerPrefs.GetInt("prcs");
        }
        else
        {
            coin = PlayerPrefs.GetInt("Mivivio");
        }
        // Each branch first disables its button, clears its "cmllvlN" flag and overwrites
        // "btnfalse", so the lock holds both now and in later sessions. It then opens the reward
        // panel before granting the item.
        if (lvl == 10)
        {
            Level10Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl1", 0);
            PlayerPrefs.SetInt("btnfalse", 1);
            rewardCml("Gems");
            // Level 10 is the only branch that grants gems instead of a boost. It is also the only
            // branch here that saves a score through MySQLController for a player logged in with
            // Facebook.
            InitScript.waitedPurchaseGems = 10;
            InitScript.Instance.PurchaseSucceded();
            if (FaceBookManager.Instance.IsLoggedIn)
            {
                PlayerPrefs.SetInt("addgems", 1);
                MySQLController.Instance.SaveScore(AccessToken.CurrentAccessToken.UserId, Random.Range(50, 10));
            }
        }
        else if (lvl == 20)
        {
            Level20Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl2", 0);
            PlayerPrefs.SetInt("btnfalse", 2);
            rewardCml("Colorfull Bomb");
            // Levels 20 to 90 map to boosts in this order: Colorful_bomb, Stripes, Packages,
            // ExtraMoves, ExtraTime, Hand, Random_color, Bomb. Each call passes 0 and coin + 1.
            InitScript.Instance.BuyBoost(BoostType.Colorful_bomb, 0, coin + 1);
        }

        else if (lvl == 30)
        {
            Level30Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl3", 0);
            PlayerPrefs.SetInt("btnfalse", 3);
            rewardCml("Stripes");
            InitScript.Instance.BuyBoost(BoostType.Stripes, 0, coin + 1);
        }
        else if (lvl == 40)
        {
            Level40Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl4", 0);
            PlayerPrefs.SetInt("btnfalse", 4);
            rewardCml("Package");
            InitScript.Instance.BuyBoost(BoostType.Packages, 0, coin + 1);
        }
        else if (lvl == 50)
        {
            Level50Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl5", 0);
            PlayerPrefs.SetInt("btnfalse", 5);
            rewardCml("Extra Moves");
            InitScript.Instance.BuyBoost(BoostType.ExtraMoves, 0, coin + 1);
        }
        else if (lvl == 60)
        {
            Level60Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl6", 0);
            PlayerPrefs.SetInt("btnfalse", 6);
            rewardCml("Extra Timer");
            InitScript.Instance.BuyBoost(BoostType.ExtraTime, 0, coin + 1);
        }
        else if (lvl == 70)
        {
            Level70Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl7", 0);
            PlayerPrefs.SetInt("btnfalse", 7);
            rewardCml("Hand");
            InitScript.Instance.BuyBoost(BoostType.Hand, 0, coin + 1);
        }
        else if (lvl == 80)
        {
            Level80Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl8", 0);
            PlayerPrefs.SetInt("btnfalse", 8);
            rewardCml("Random Bomb");
            InitScript.Instance.BuyBoost(BoostType.Random_color, 0, coin + 1);
        }
        else if (lvl == 90)
        {
            Level90Btn.gameObject.GetComponent<Button>().interactable = false;
            PlayerPrefs.SetInt("cmllvl9", 0);
            PlayerPrefs.SetInt("btnfalse", 9);
            rewardCml("Bomb");
            InitScript.Instance.BuyBoost(BoostType.Bomb, 0, coin + 1);
        }
    }

    //Claim

    public void Claim()
    {
        // Closes Achivement, returns to the map and plays the cloud animation for the current
        // milestone. The interstitial is shown only if it has finished loading; otherwise the
        // claim continues without an ad.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            Debug.Log("SHOW AD XXX");
        }
        Achivement.SetActive(false);
        // Enables the banner component on "Main Camera" and asks it for a banner. The camera must
        // be active for GameObject.Find to return it.
        GameObject.Find("Main Camera").GetComponent<AdmobBannerAds>().enabled = true;
        GameObject.Find("Main Camera").GetComponent<AdmobBannerAds>().RequestBanner();
        // A player logged in with Facebook also gets "addgems" = 1 and a score saved under their
        // Facebook user id, as in AchiveClk at level 10.
        if (FaceBookManager.Instance.IsLoggedIn)
        {
            PlayerPrefs.SetInt("addgems", 1);
            MySQLController.Instance.SaveScore(AccessToken.CurrentAccessToken.UserId, Random.Range(50, 10));
        }
        LevelManager.THIS.gameStatus = GameState.Map;
        // For milestone level N×10, the Nth cloud's Animator is enabled and "lvlpref" is set to N,
        // so the next Start clears backgrounds 02 to N+1. The Animator is disabled again two
        // seconds later. A level that is not a milestone leaves "lvlpref" unchanged and plays no
        // animation. The checks are separate ifs, but at most one of them can match.
        if (LevelManager.THIS.currentLevel == 10)
        {
            MapCloudAnim1.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 1);
            StartCoroutine(WaitAnimFalse(MapCloudAnim1));
        }
        if (LevelManager.THIS.currentLevel == 20)
        {
            MapCloudAnim2.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 2);
            StartCoroutine(WaitAnimFalse(MapCloudAnim2));
        }
        if (LevelManager.THIS.currentLevel == 30)
        {
            MapCloudAnim3.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 3);
            StartCoroutine(WaitAnimFalse(MapCloudAnim3));
        }
        if (LevelManager.THIS.currentLevel == 40)
        {
            MapCloudAnim4.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 4);
            StartCoroutine(WaitAnimFalse(MapCloudAnim4));
        }
        if (LevelManager.THIS.currentLevel == 50)
        {
            MapCloudAnim5.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 5);
            StartCoroutine(WaitAnimFalse(MapCloudAnim5));
        }
        if (LevelManager.THIS.currentLevel == 60)
        {
            MapCloudAnim6.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 6);
            StartCoroutine(WaitAnimFalse(MapCloudAnim6));
        }
        if (LevelManager.THIS.currentLevel == 70)
        {
            MapCloudAnim7.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 7);
            StartCoroutine(WaitAnimFalse(MapCloudAnim7));
        }
        if (LevelManager.THIS.currentLevel == 80)
        {
            MapCloudAnim8.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 8);
            StartCoroutine(WaitAnimFalse(MapCloudAnim8));
        }
        if (LevelManager.THIS.currentLevel == 90)
        {
            MapCloudAnim9.GetComponent<Animator>().enabled = true;
            PlayerPrefs.SetInt("lvlpref", 9);
            StartCoroutine(WaitAnimFalse(MapCloudAnim9));
        }
        GameObject.Find("Main Camera").GetComponent<AdmobBannerAds>().enabled = true;
    }

    /// <summary>
    /// Coroutine started by Claim. It waits two seconds of scaled game time, then disables the
    /// given object's Animator so it stops updating. It runs on this component, so it ends early if
    /// this object is disabled or destroyed.
    /// </summary>
    private IEnumerator WaitAnimFalse(GameObject g)
    {
        yield return new WaitForSeconds(2.0f);
        Debug.Log("animatio false thay che ke y");
        g.GetComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// Matches the label exactly against the strings AchiveClk passes, such as "Colorfull Bomb". An
    /// unmatched label activates no icon but still sets the text and opens the panel. Icons are
    /// only activated here and only hidden by cmlclk, so an icon from an earlier claim stays
    /// visible until cmlclk runs.
    /// </summary>
    public void rewardCml(string label)
    {
        if (label == "Gems")
        {
            gemsimg.SetActive(true);
        }
        if (label == "Colorfull Bomb")
        {
            ColourFullBomb.SetActive(true);
        }
        if (label == "Stripes")
        {
            Stripes.SetActive(true);
        }
        if (label == "Package")
        {
            Packages.SetActive(true);
        }
        if (label == "Extra Moves")
        {
            ExtraMoves.SetActive(true);
        }
        if (label == "Extra Timer")
        {
            ExtraTimer.SetActive(true);
        }
        if (label == "Hand")
        {
            Hand.SetActive(true);
        }
        if (label == "Random Bomb")
        {
            RandomBomb.SetActive(true);
        }
        if (label == "Bomb")
        {
            Bomb.SetActive(true);
        }
        claimtxt.text = "You Got " + label;
        clmpanel.SetActive(true);
    }

    /// <summary>
    /// Closes the reward panel and hides every icon that rewardCml may have shown. It first shows
    /// the interstitial if loading has finished, and hides the panel and icons whether or not an ad
    /// was shown.
    /// </summary>
    public void cmlclk()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            Debug.Log("SHOW AD XXX");
        }
        clmpanel.SetActive(false);
        gemsimg.SetActive(false);
        ColourFullBomb.SetActive(false);
        Stripes.SetActive(false);
        Packages.SetActive(false);
        gemsimg.SetActive(false);
        ExtraMoves.SetActive(false);
        ExtraTimer.SetActive(false);
        Hand.SetActive(false);
        RandomBomb.SetActive(false);
        Bomb.SetActive(false);
    }
    /// <summary>
    /// Replaces the interstitial with a new ad for a fixed ad unit id and starts loading it with a
    /// default request. Start is the only caller in this class. IsLoaded stays false until loading
    /// completes, so Claim or cmlclk called before then shows no ad.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";
        this.interstitial = new InterstitialAd(adUnitId);

        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(request);
    }
}
