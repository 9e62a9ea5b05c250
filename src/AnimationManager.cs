/*
 * Fetches the leaderboard for the current level and the signed-in user once at start. It parses
 * the reply into per-user names and scores, then tells LevelScoreListScript to rebuild its list.
 * LevelManager.THIS must already be set when Start builds the request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public static AnimationManager Instance;
    public float timefRemaing;
    public List<string> luserId = new List<string>();
    public Dictionary<string, string> luserName = new Dictionary<string, string>();
    public Dictionary<string, string> luserScore = new Dictionary<string, string>();

    string getLevelURL = "http://leaderboard.example/Fb_Login/get_level_leader.php";

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(GetLevelScores());
    }

    IEnumerator GetLevelScores()
    {
        // The user id is read from PlayerPrefs "UserName", which FaceBookManager's profile
        // callback writes.
        WWW www = new WWW(getLevelURL + "?clevel=" + LevelManager.THIS.currentLevel + "&fbid=" + PlayerPrefs.GetString("UserName"));
        yield return www;

        if (www.error != null)
        {
            print("There was an error getting the level scores: " + www.error);
        }
        else
        {
            ExtractResult(www.text);
        }
    }

    void ExtractResult(string resultText)
    {
        luserId.Clear();
        luserName.Clear();
        luserScore.Clear();
        // Each entry is read as id@name#score, with anything after % dropped: "7@Ann#120%x" gives
        // id 7, name Ann and score "120". Entries lacking @ or # are skipped. A repeated id is
        // added to luserId again but keeps its first name and score.
        foreach (string entry in resultText.Split(','))
        {
            string[] str = entry.Split('@');
            if (str.Length < 2)
                continue;
            string[] str2 = str[1].Split('#');
            if (str2.Length < 2)
                continue;
            string id = str[0];
            luserId.Add(id);
            if (!luserName.ContainsKey(id))
                luserName.Add(id, str2[0]);
            if (!luserScore.ContainsKey(id))
                luserScore.Add(id, str2[1].Split('%')[0]);
        }
        LevelScoreListScript.Instance.LoadScoreList();
    }
}
