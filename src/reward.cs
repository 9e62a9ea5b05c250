/*
 * Handles the button clicks of a menu in the game scene: it opens and closes info panels (privacy,
 * help center, supported devices, how to play, contact, settings, leaderboard), toggles the
 * settings animation, switches sound and music, and returns to the "main" scene. The open and
 * close handlers only change a panel's active state, so panels can be opened in any order and stay
 * open until their close handler runs. Sound and music choices are written to PlayerPrefs as 0 or
 * 1 and mirrored in InitScript flags. Update keeps level hidden while the reward panel shows and
 * sends Escape to "main".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class reward : MonoBehaviour {

    public GameObject AchivementMainPanel;
    public GameObject SettingPanel;

    public GameObject LeaderBoardPanel;
    public GameObject LeaderBoard;


    public GameObject SettingButton;
    public GameObject CloseButton;
    public GameObject BackButton;

    public GameObject PrivacyButton;
    public GameObject PrivacyPanel;
    

    public GameObject HelpCenterButton;
    public GameObject HelpCenterPanel;

    public GameObject SupportedDeviceButton;
    public GameObject SupportedDevicePanel;

    public GameObject HowtoplayButton;
    public GameObject HowtoplayPanel;

    public GameObject InformationContactButton;
    public GameObject InformationContactPanel;

    public GameObject Canvas;
    public GameObject level;
    public GameObject RewardPnl;

   


    // Use this for initialization
    void Start () {
	
	}
    public void HomeClk()
    {
        // The banner component's OnDisable is called directly before the scene changes.
        GameObject.Find("Main Camera").GetComponent<AdmobBannerAds>().OnDisable();
        SceneManager.LoadScene("main");
    }
   
    public void InformationContactClk()
    {
        
        InformationContactPanel.SetActive(true);
    }
    
    public void HowtoplayClk()
    {
       
        HowtoplayPanel.SetActive(true);
    }
    public void SupportedClk()
    {
      
        SupportedDevicePanel.SetActive(true);
    }
    public void HelpCenterClk()
    {
       
        HelpCenterPanel.SetActive(true);
    }
    public void PrivacyClk()
    {
       
        PrivacyPanel.SetActive(true);
      
    }
    public void Backclk()
    {
        // Back brings the main Canvas back and hides the level view.
        Canvas.SetActive(true);
        level.SetActive(false);
    }
    public void SettingClk()
    {
        // Flips the IsChk parameter, so one button both opens and closes the settings animation.
        if (GameObject.Find("SettingAnim").GetComponent<Animator>().GetBool("IsChk"))
        {
            GameObject.Find("SettingAnim").GetComponent<Animator>().SetBool("IsChk", false);
        }
        else
        {
            GameObject.Find("SettingAnim").GetComponent<Animator>().SetBool("IsChk", true);
        }
    }
    public void InFoBtnClick()
    {
        SettingPanel.SetActive(true);
    }
    
 
    public void SoundOff(GameObject Off)
    {
        // The Off icon's active state is the toggle: an inactive icon means sound is on, so this
        // click mutes, shows the icon and clears InitScript.sound.
        if (!Off.activeSelf)
        {
            SoundBase.Instance.GetComponent<AudioSource>().volume = 0;
            InitScript.sound = false;
            Off.SetActive(true);
        }
        else
        {
            SoundBase.Instance.GetComponent<AudioSource>().volume = 1;
            InitScript.sound = true;
            Off.SetActive(false);
        }
        // Casting the volume stores 0 when muted and 1 when on, and Save writes it to disk at
        // once.
        PlayerPrefs.SetInt("Sound", (int)SoundBase.Instance.GetComponent<AudioSource>().volume);
        PlayerPrefs.Save();
    }
    public void MusicOff(GameObject Off)
    {
        // Same toggle as SoundOff, applied to the AudioSource on the object named "Music".
        if (!Off.activeSelf)
        {
            GameObject.Find("Music").GetComponent<AudioSource>().volume = 0;
            InitScript.music = false;
            Off.SetActive(true);
        }
        else
        {
            GameObject.Find("Music").GetComponent<AudioSource>().volume = 1;

            InitScript.music = true;
            Off.SetActive(false);
        }
        PlayerPrefs.SetInt("Music", (int)GameObject.Find("Music").GetComponent<AudioSource>().volume);
        PlayerPrefs.Save();
    }
    public void SettingAchivementBtnClick()
    {
        // The banner ad component is turned off before the achievements panel opens.
        GameObject.Find("Main Camera").GetComponent<AdmobBannerAds>().enabled = false;
        AchivementMainPanel.SetActive(true);
    }
    public void LeaderBoardClk()
    {
        LeaderBoardPanel.SetActive(true);
    }
    public void settingCloseClk()
    {
       
        // Closing settings also closes the leaderboard, since both can be open together.
        SettingPanel.SetActive(false);
        LeaderBoardPanel.SetActive(false);
    }
    public void PrivacyCloseClk()
    {
       
        PrivacyPanel.SetActive(false);
    }
    public void HelpCenterCloseClk()
    {
       
        HelpCenterPanel.SetActive(false);
    }
    public void SupportedCloseClk()
    {
      
        SupportedDevicePanel.SetActive(false);
    }
    public void HowtoPlayCloseClk()
    {
       
        HowtoplayPanel.SetActive(false);
    }
    public void InformationContactCloseClk()
    {
        InformationContactPanel.SetActive(false);
    }
    
    // Update is called once per frame
    void Update()
    { if (RewardPnl.activeSelf)
        {
            // Runs every frame while RewardPnl is active, so level stays hidden even if another
            // handler shows it.
            level.SetActive(false);
        }
        // Escape always returns to the "main" scene, whatever panel is open.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("main");
        }
    }
}
