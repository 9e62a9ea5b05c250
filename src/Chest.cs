/*
 * Runs a timed fortune wheel. A spin starts from ChestClick or from a finished rewarded ad, and
 * Update eases the Circle over four seconds to a random multiple of 30 degrees. GiveAwardByAngle
 * then maps the resting angle to a boost or gems. RewardCoins shows the reward panel, saves the
 * current time under "LastChestOpen" and disables the chest button. While that button is disabled,
 * Update redraws the countdown each frame and IsChestReady re-enables the button once msToWait
 * milliseconds have passed; Start reads the saved time back, so the wait carries over between
 * sessions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
using Facebook.Unity;

public class Chest : MonoBehaviour
{
    public bool _isStarted;
    public Button FreeSpinBtn;
    public bool isCloseBtn;

    /// <summary>
    /// Twelve wheel stops in 30-degree steps, refilled before each spin.
    /// </summary>
    float[] _sectorsAngles;

    // For wheel rounding
    float _finalAngle;
    /// <summary>
    /// Angle the next spin starts from; after a spin it holds _finalAngle % 360, which is also the
    /// value GiveAwardByAngle switches on.
    /// </summary>
    float _startAngle = 0;

    /// <summary>
    /// Seconds elapsed in the current spin, clamped to the four-second duration when the spin ends.
    /// </summary>
    float _currentLerpRotationTime;

    public Button TurnButton;
    public GameObject spinerewardPanel;
    public GameObject Circle;
    public Text CoinsDeltaText;
    public Text CurrentCoinsText;
    public int TurnCost = 300;
    public int CurrentCoinsAmount = 1000;
    public int PreviousCoinsAmount;
    public Text chestTimer;
    Button chestButton;
    /// <summary>
    /// DateTime ticks of the last reward, stored in PlayerPrefs as a string because PlayerPrefs has
    /// no 64-bit integer setter.
    /// </summary>
    UInt64 lastChestOpen;
    /// <summary>
    /// Cooldown between rewards in milliseconds; the default 5000 is five seconds.
    /// </summary>
    public float msToWait = 5000;
    string r;

    public GameObject dimonds, hand, color_bomb, pink_h, yellow_packet, plus5, rendom_color, megabamb;

    // Start is called before the first frame update
    void Start()
    {
        chestButton = GetComponent<Button>();
        // A missing or unparsable value leaves lastChestOpen at 0, so the chest counts as ready.
        UInt64.TryParse(PlayerPrefs.GetString("LastChestOpen"), out lastChestOpen);
        if (!IsChestReady())
        {
            chestButton.interactable = false;
        }
        // Also true when the button was already disabled in the scene, not only after the cooldown
        // check above.
        if (chestButton.interactable == false)
        {

            FreeSpinBtn.gameObject.SetActive(true);
        }

    }
    private void Awake()
    {
        // Awake runs before Start, so the coin text is set before the cooldown is checked.
        PreviousCoinsAmount = CurrentCoinsAmount;
        CurrentCoinsText.text = CurrentCoinsAmount.ToString();
    }
    public void ChestClick()
    {
        _sectorsAngles = new float[]
       {
        30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330f, 360f
       };
        int turnTimes = 5; // 5 - for rounding wheel
        // The integer Random.Range excludes its upper bound, so each of the twelve entries can be
        // picked.
        float chooseAngle = _sectorsAngles[UnityEngine.Random.Range(0, _sectorsAngles.Length)];
        // Five full turns plus the chosen stop, negated; for example, choosing 90 gives -1890.
        _finalAngle = -(turnTimes * 360 + chooseAngle);
        _isStarted = true;
        PreviousCoinsAmount = CurrentCoinsAmount;
        CurrentCoinsAmount -= TurnCost;
        CoinsDeltaText.text = "-" + TurnCost;
        CoinsDeltaText.gameObject.SetActive(true);

        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.SpinSound);
    }
    void GiveAwardByAngle()
    {
        int charge;
        // A nonzero "Surya" value takes priority over "prcs", and each boost is granted with that
        // value plus one.
        if (PlayerPrefs.GetInt("Surya") == 0)
        {
            charge = PlayerPrefs.GetInt("prcs");
        }
        else
        {
            charge = PlayerPrefs.GetInt("Surya");
        }
        // The C# remainder keeps the dividend's sign, so the angle is 0 or a negative multiple of
        // 30: -1890 % 360 = -90 (15 gems), and a stop of 360 gives -2160 % 360 = 0 (Hand).
        switch ((int)_startAngle)
        {
            case 0:
                RewardCoins("Hand");
                    InitScript.Instance.BuyBoost(BoostType.Hand, 0, charge + 1);
                break;
            case -330:
                RewardCoins("Gems");
                // The gem amount is set before PurchaseSucceded is called.
                InitScript.waitedPurchaseGems = 10;

                InitScript.Instance.PurchaseSucceded();
                break;
            case -300:
                RewardCoins("Colorful_bomb");
                    InitScript.Instance.BuyBoost(BoostType.Colorful_bomb, 0, charge + 1);
                break;
            case -270:
                RewardCoins("Stripes");
                    InitScript.Instance.BuyBoost(BoostType.Stripes, 0, charge + 1);
                break;
            case -240:
                RewardCoins("Packages");
                    InitScript.Instance.BuyBoost(BoostType.Packages, 0, charge + 1);
                break;
            case -210:
                RewardCoins("ExtraMoves");
                    InitScript.Instance.BuyBoost(BoostType.ExtraMoves, 0, charge + 1);
                break;
            case -180:
                RewardCoins("Gems");
                InitScript.waitedPurchaseGems = 5;

                InitScript.Instance.PurchaseSucceded();
                break;
            case -150:
                RewardCoins("Random_color");
                    InitScript.Instance.BuyBoost(BoostType.Random_color, 0, charge + 1);
                break;
            case -120:
                RewardCoins("Hand");
                    InitScript.Instance.BuyBoost(BoostType.Hand, 0, charge + 1);
                break;
            case -90:
                RewardCoins("Gems");
                InitScript.waitedPurchaseGems = 15;

                InitScript.Instance.PurchaseSucceded();
                break;
            case -60:
                RewardCoins("Bomb");
                    InitScript.Instance.BuyBoost(BoostType.Bomb, 0, charge + 1);
                break;
            case -30:
                RewardCoins("Gems");
                InitScript.waitedPurchaseGems = 1;

                InitScript.Instance.PurchaseSucceded();
                break;
            // Angles other than the twelve stops give nothing.
            default:
                break;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // The window's close button stays locked while isCloseBtn is set; FreeSpinBtnClick sets it
        // and HandleShowResult clears it.
        if (!isCloseBtn)
        { 
           GameObject.Find("Close Fortune Wheel Window Button").GetComponent<Button>().interactable = true;
        }
        else
        {
            GameObject.Find("Close Fortune Wheel Window Button").GetComponent<Button>().interactable = false;
        }
        if (chestButton.interactable == false)
        {
            if (IsChestReady())
            {

                chestButton.interactable = true;
                // Returning here skips the wheel animation for the frame in which the button is
                // re-enabled.
                return;
            }
            else
            {
                UInt64 ticksAgo = ((UInt64)DateTime.Now.Ticks) - lastChestOpen;
                UInt64 millisAgo = ticksAgo / TimeSpan.TicksPerMillisecond;
                // Remaining seconds; for example, 3,725,000 ms left gives 3725 s, shown as "1h 02m
                // 05s".
                float currentTimer = (msToWait - millisAgo) / 1000;
                r = string.Empty;
                r = r + ((int)currentTimer / 3600).ToString() + "h ";
                currentTimer -= (int)currentTimer / 3600 * 3600;
                r = r + ((int)currentTimer / 60).ToString("00") + "m ";
                r = r + (currentTimer % 60).ToString("00") + "s";
                chestTimer.text = r;
            }
        }
        if (!_isStarted)
            return;
        float duration = 4f;
        _currentLerpRotationTime += Time.deltaTime;
        // The spin ends after four seconds of frame time, or earlier if the rotation already
        // equals the target.
        if (_currentLerpRotationTime > duration || Circle.transform.eulerAngles.z == _finalAngle)
        {
            Debug.Log("Ketli var thay che......");
            _currentLerpRotationTime = duration;
            _isStarted = false;
            // Changing _startAngle before the lerp below still lands the wheel exactly on
            // _finalAngle, because t is 1 on this frame; the next spin then starts from the same
            // orientation expressed within one turn.
            _startAngle = _finalAngle % 360;
            GiveAwardByAngle();
        }
        float t = _currentLerpRotationTime / duration;
        // Smootherstep 6t^5 - 15t^4 + 10t^3 eases in and out: t = 0.5 stays 0.5, while t = 0.25
        // becomes about 0.10.
        t = t * t * t * (t * (6f * t - 15f) + 10f);
        float angle = Mathf.Lerp(_startAngle, _finalAngle, t);
        Circle.transform.eulerAngles = new Vector3(0, 0, angle);
        
    }

    /// <summary>
    /// The reward names must match these strings exactly as GiveAwardByAngle passes them. Each name
    /// shows one icon, writes the reward into CurrentCoinsText, and the method starts the cooldown
    /// by saving the current time.
    /// </summary>
    private void RewardCoins(string reward)
    {
        if (reward == "Gems")
        {
            dimonds.SetActive(true);
        }
        if (reward == "Hand")
        {
            hand.SetActive(true);
        }
        if (reward == "Colorful_bomb")
        {
            color_bomb.SetActive(true);
        }
        if (reward == "Stripes")
        {
            pink_h.SetActive(true);
        }
        if (reward == "Packages")
        {
            yellow_packet.SetActive(true);
        }
        if (reward == "ExtraMoves")
        {
            plus5.SetActive(true);
        }
        if (reward == "Random_color")
        {
            rendom_color.SetActive(true);
        }
        if (reward == "Bomb")
        {
            megabamb.SetActive(true);
        }
        CurrentCoinsText.text = "You Get " + reward;
        CurrentCoinsText.gameObject.SetActive(true);

        spinerewardPanel.SetActive(true);
        lastChestOpen = ((UInt64)DateTime.Now.Ticks);
        PlayerPrefs.SetString("LastChestOpen", lastChestOpen.ToString());
        // Disabling the button makes Update resume the countdown on the next frame.
        chestButton.interactable = false; 

    }
    public void spinerewardclk()
    {
        // The "addgems" flag and the score save happen only for a logged-in Facebook user.
        if (FaceBookManager.Instance.IsLoggedIn)
        {
            PlayerPrefs.SetInt("addgems", 1);
            MySQLController.Instance.SaveScore(AccessToken.CurrentAccessToken.UserId, UnityEngine.Random.Range(50, 10));
        }
        // Closing the panel brings back the free-spin button for an ad-paid spin.
        spinerewardPanel.SetActive(false);
        FreeSpinBtn.gameObject.SetActive(true);
    }
    public void FreeSpinBtnClick()
    {
        // Locks the close button until HandleShowResult reports how the ad ended.
        isCloseBtn = true;
        FreeSpinBtn.gameObject.SetActive(false);
        ShowRewardedAd();
    }
    public void ShowRewardedAd()
    {
        // With no network, "Nointernet" is shown; with a network but no ready "rewardedVideo" ad,
        // "BadInternet" is shown.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameObject.Find("CanvasGlobal").transform.
                Find("Nointernet").
                gameObject.SetActive(true);
        }
        else if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            GameObject.Find("CanvasGlobal").transform.
                 Find("BadInternet").
                 gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Each call also stores "spinclaim12" as 1 when ready or 2 while waiting, and when ready it
    /// hides FreeSpinBtn and sets the timer label to "Turn". Start calls it once, and Update calls
    /// it every frame while the chest button is disabled.
    /// </summary>
    bool IsChestReady()
    {
        UInt64 ticksAgo = ((UInt64)DateTime.Now.Ticks) - lastChestOpen;
        UInt64 millisAgo = ticksAgo / TimeSpan.TicksPerMillisecond;
        if ((msToWait - millisAgo) <= 0)
        {
            PlayerPrefs.SetInt("spinclaim12", 1);
            FreeSpinBtn.gameObject.SetActive(false);
            chestTimer.text = "Turn";
            return true;
        }
        else
        {
            PlayerPrefs.SetInt("spinclaim12", 2);
            Debug.Log("spin timet off ");
            return false;
        }
    }
    /// <summary>
    /// Every outcome unlocks the close button, but only a finished ad starts a spin.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                isCloseBtn = false;
                // Resets the rotation, the elapsed time and the coin balance, then repeats
                // ChestClick's spin setup so Update animates a new spin.
                Circle.transform.eulerAngles = new Vector3(0, 0, 0);
                CurrentCoinsAmount = 1000;

                _currentLerpRotationTime = 0;
                _finalAngle = 0;
                _sectorsAngles = new float[]
      {
                    30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330f,360f
                };
                int turnTimes = 5; // 5 - for rounding wheel
                float chooseAngle = _sectorsAngles[UnityEngine.Random.Range(0, _sectorsAngles.Length)];
                _finalAngle = -(turnTimes * 360 + chooseAngle);
                _isStarted = true;
                PreviousCoinsAmount = CurrentCoinsAmount;
                CurrentCoinsAmount -= TurnCost;
                CoinsDeltaText.text = "-" + TurnCost;
                CoinsDeltaText.gameObject.SetActive(true);

                SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.SpinSound);
                Debug.Log("wheel fervanu che fare che ke ny");
                break;
            case ShowResult.Skipped:
                isCloseBtn = false;
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                isCloseBtn = false;
                GameObject.Find("CanvasGlobal").transform.
                    Find("BadInternet").
                        gameObject.SetActive(true);
                break;
        }
    }
}
