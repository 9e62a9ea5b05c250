/*
 * Drives a three-tab leaderboard: each tab click shows its own panel and button, sets a label, and
 * starts a coroutine that downloads a text list from a server. The reply is parsed into an id list
 * plus name and score dictionaries keyed by id, one set per tab, and then the matching list script
 * is told to reload. Other scripts reach this component through the static Instance, which Awake
 * sets. Downloads are asynchronous, so a panel appears before its data arrives, and a failed
 * request leaves the old data in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaneManage : MonoBehaviour
{
    /// <summary>
    /// Tab panels; exactly one is active after any of the three click handlers runs.
    /// </summary>
    public GameObject RankPanel;
    public GameObject CurrentlvlPanel;
    public GameObject WeeklvlPanel;
    int lengthdata;


    /// <summary>
    /// Highlight objects for each tab, switched together with the matching panel.
    /// </summary>
    public GameObject RankBtn;
    public GameObject CurrentlBtn;
    public GameObject WeeklvlBtn;

    public Text txtInfo;

    string getScoreURL = "http://leaderboard.example/Fb_Login/get_max_gems.php";

    string getLevelURL = "http://leaderboard.example/Fb_Login/get_level_leader.php";

    string getWeekURL = "http://leaderboard.example/Fb_Login/get_max_week_count.php";

    /// <summary>
    /// Parsed results per tab: no suffix for gems, 1 for level, 2 for weekly.
    /// </summary>
    public List<string> userId = new List<string>();
    public List<string> userId1 = new List<string>();
    public List<string> userId2 = new List<string>();
    public Dictionary<string, string> userName = new Dictionary<string, string>();
     public Dictionary<string, string> userScore = new Dictionary<string, string>();
    public Dictionary<string, string> userName1 = new Dictionary<string, string>();
    public Dictionary<string, string> userScore1 = new Dictionary<string, string>();
    public Dictionary<string, string> userName2 = new Dictionary<string, string>();
    public Dictionary<string, string> userScore2 = new Dictionary<string, string>();

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Sets the static Instance; before this runs Instance is null, and if several copies exist the
    /// last one to wake wins.
    /// </summary>
    void Awake()
    {
        paneManageInstance = this;
    }

    private static PaneManage paneManageInstance = null;
    public static PaneManage Instance { get { return paneManageInstance; } }

    /// <summary>
    /// Starts the download before switching visibility; the reply is parsed in a later frame, so
    /// this order does not change the result.
    /// </summary>
    public void RankClk()
    {
        txtInfo.text = "Gems";
        getRankBoard();
        RankBtn.SetActive(true);
        CurrentlBtn.SetActive(false);
        WeeklvlBtn.SetActive(false);

        CurrentlvlPanel.SetActive(false);
        WeeklvlPanel.SetActive(false);

        RankPanel.SetActive(true);
        

    }

    public void CurrentClk()
    {
        txtInfo.text = "Level";
        getRanklvlBoard();
        RankBtn.SetActive(false);
        CurrentlBtn.SetActive(true);
        WeeklvlBtn.SetActive(false);
        RankPanel.SetActive(false);
        WeeklvlPanel.SetActive(false);

        CurrentlvlPanel.SetActive(true);
        

    }

    public void WeekClk()
    {
        txtInfo.text = "Levels";
        getWeekLeaderBord();
        RankBtn.SetActive(false);
        CurrentlBtn.SetActive(false);
        WeeklvlBtn.SetActive(true);
        RankPanel.SetActive(false);
        CurrentlvlPanel.SetActive(false);

        WeeklvlPanel.SetActive(true);
       
    }

    /// <summary>
    /// Calling this again while a download is running sends a second request, and each one parses
    /// into the same collections when it finishes.
    /// </summary>
    public void getRankBoard()
    {
        StartCoroutine(GetScores());
    }

    /// <summary>
    /// Waits for the request; on error it only logs and leaves the previous gems data untouched,
    /// otherwise it parses the text. The request is disposed in both cases.
    /// </summary>
    IEnumerator GetScores()
    {
  
        WWW hsl_get = new WWW(getScoreURL);
        yield return hsl_get;

        if (hsl_get.error != null)
        {
            print("There was an error getting the high score: " + hsl_get.error);
        }
        else
        {
            ExtractResult(hsl_get.text);
        }
        hsl_get.Dispose();
    }

    /// <summary>
    /// The reply is comma-separated records of the form id@name#score%rest. Example:
    /// "u1@Alpha#120%x,bad" gives id u1, name Alpha and score "120"; "bad" has no '@' and is
    /// skipped. Scores stay strings.
    /// </summary>
    public void ExtractResult(string resultText)
    {
        userId.Clear();
        userName.Clear();
        userScore.Clear();
        string[] data = resultText.Split(',');
        lengthdata = data.Length;
        for (int i = 0; i <data.Length; i++)
        {
            string[] str = data[i].Split('@');
            // A record with no '@', or with no '#' after it, is dropped; a missing '%' still
            // works, because the score is then the whole text after '#'.
            if (str.Length < 2)
                continue;
            string[] str2 = str[1].Split('#');
            if (str2.Length < 2)
                continue;
            string[] str3 = str2[1].Split('%');
            string id = str[0];
            string Name = str2[0];
            string Score = str3[0];
            Debug.Log("flid"+id);
            // The id is listed even when it repeats, but the dictionaries below keep only the
            // first name and score for it.
            userId.Add(id);
            if (!userName.ContainsKey(id))
            {
                userName.Add(id, Name);
            }
            else
                Debug.Log("Not Fill Name");


            if (!userScore.ContainsKey(id))
            {
                userScore.Add(id, Score);
            }
            else
                Debug.Log("Not Fill score");
        }
        // Runs after every successful reply, even one where no record parsed and all three
        // collections are empty.
        MaxGemsListScript.EInstance.LoadScoreList();
    }
    public void getRanklvlBoard()
    {
        StartCoroutine(GetLvl());
    }

    IEnumerator GetLvl()
    {
        // Sends the player's stored level (0 if the key was never set) and the stored user name as
        // query values, so this tab's reply depends on the current player.
        WWW hsl_get1 = new WWW(getLevelURL + "?clevel=" + PlayerPrefs.GetInt("finalLevel") + "&fbid=" + PlayerPrefs.GetString("UserName"));
        Debug.Log("hls"+ getLevelURL + "?clevel=" + PlayerPrefs.GetInt("finalLevel") + "&fbid=" + PlayerPrefs.GetString("UserName"));
        yield return hsl_get1;
        
        if (hsl_get1.error != null)
        {      
            print("There was an error getting the high score: " + hsl_get1.error);
        }
        else
        {
            ExtractLvlResult1(hsl_get1.text);
        }
        hsl_get1.Dispose();

    }

    /// <summary>
    /// Same parsing as ExtractResult, filling the suffix-1 collections and then reloading the level
    /// list.
    /// </summary>
    public void ExtractLvlResult1(string resultText)
    {
        userId1.Clear();
        userName1.Clear();
        userScore1.Clear();
        string[] data = resultText.Split(',');
        lengthdata = data.Length;
        for (int i = 0; i < data.Length; i++)
        {
            string[] str = data[i].Split('@');
            if (str.Length < 2)
                continue;
            string[] str2 = str[1].Split('#');
            if (str2.Length < 2)
                continue;
            string[] str3 = str2[1].Split('%');
            string id = str[0];
            string Name = str2[0];
            string Score = str3[0];
     
            userId1.Add(id);
            if (!userName1.ContainsKey(id))
            {
                userName1.Add(id, Name);
            }
            else
                Debug.Log("Not Fill Name");


            if (!userScore1.ContainsKey(id))
            {
                userScore1.Add(id, Score);
            }
            else
                Debug.Log("Not Fill score");
        }
 MaxlvListScript.Instance.LoadScoreList();
       
    }
    /// <summary>
    /// Weekly tab fetch; like the gems request, it sends no player data.
    /// </summary>
    public void getWeekLeaderBord()
    {
        StartCoroutine(GetWeekl());
    }

    IEnumerator GetWeekl()
    {
        WWW hsl_get1 = new WWW(getWeekURL);
        yield return hsl_get1;

        if (hsl_get1.error != null)
        {
            print("There was an error getting the high score: " + hsl_get1.error);
        }
        else
        {
            ExtractWeekResult(hsl_get1.text);
        }
        hsl_get1.Dispose();

    }

    /// <summary>
    /// Same parsing as ExtractResult into the suffix-2 collections, then reloads the weekly list.
    /// </summary>
    public void ExtractWeekResult(string resultText)
    {
        userId2.Clear();
        userName2.Clear();
        userScore2.Clear();
        string[] data = resultText.Split(',');
        lengthdata = data.Length;
        for (int i = 0; i < data.Length; i++)
        {
            string[] str = data[i].Split('@');
            if (str.Length < 2)
                continue;
            string[] str2 = str[1].Split('#');
            if (str2.Length < 2)
                continue;
            string[] str3 = str2[1].Split('%');
            string id = str[0];
            string Name = str2[0];
            string Score = str3[0];
          
            userId2.Add(id);
            if (!userName2.ContainsKey(id))
            {
                userName2.Add(id, Name);
            }
            else
                Debug.Log("Not Fill Name");


            if (!userScore2.ContainsKey(id))
            {
                userScore2.Add(id, Score);
            }
            else
                Debug.Log("Not Fill score");
        }
        MaxWeekListScript.Instance.LoadScoreList();
    }

}
