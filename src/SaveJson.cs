/*
 * Sends a one-time POST with the package name on first launch, and remembers that it did so in the
 * instaled1 PlayerPrefs flag.
 */
using System.Collections;
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Net.NetworkInformation;


public class SaveJson : MonoBehaviour
{
    WWWForm wwwForm;
    string jsonmy;
    private string url = "http://appservice.example/prank_adservice/updatedownloadcount.php";
    IEnumerator Start()
    {
        if (PlayerPrefs.GetString("instaled1") == "true")
        {
        }
        else
        {
            wwwForm = new WWWForm();
            wwwForm.AddField("packagename", "com.example.match3puzzle");
            WWW www = new WWW(url, wwwForm);
            yield return www;
            jsonmy = www.text;
            Debug.Log(jsonmy);
            Debug.Log("Count++");
            // The flag is written only after the response arrives, whatever its result, so
            // quitting before then repeats the request on the next launch.
            PlayerPrefs.SetString("instaled1", "true");
        }
    }

    void Update()
    {

    }
}
