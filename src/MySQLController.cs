/*
 * Posts a player's score to the leaderboard server from a lazily created object that survives
 * scene loads, so any scene can call it. Each SaveScore starts its own coroutine, and the reply or
 * error is only logged.
 */
using System.Collections;
using UnityEngine;

public class MySQLController : MonoBehaviour
{
    static MySQLController instance;
    string saveScoreURL = "http://leaderboard.example/Fb_Login/save_score.php";

    // Made on first use and kept across scenes.
    public static MySQLController Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("MySQLController");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MySQLController>();
            }
            return instance;
        }
    }

    public void SaveScore(string userId, int score)
    {
        StartCoroutine(PostScore(userId, score));
    }

    IEnumerator PostScore(string userId, int score)
    {
        WWWForm form = new WWWForm();
        form.AddField("fbid", userId);
        // The name comes from the "usernamepref" key, which is separate from the id stored under
        // "UserName".
        form.AddField("name", PlayerPrefs.GetString("usernamepref"));
        form.AddField("score", score);
        WWW www = new WWW(saveScoreURL, form);
        yield return www;
        Debug.Log("SaveScore: " + (www.error != null ? www.error : www.text));
    }
}
