/*
 * Offers share, rate and privacy-policy actions: Android text sharing through a system chooser,
 * and links opened with Application.OpenURL.
 */
using UnityEngine;
using System.Collections;

public class ShareAndRate : MonoBehaviour
{



    /// <summary>
    /// Subject and body of the shared text; the body is the app's store page link.
    /// </summary>
    string subject = ("Subject text");
    string body = "https://play.google.com/store/apps/details?id=com.example.match3puzzle";

    public void OnAndroidTextSharingClick()
    {
        StartCoroutine(ShareAndroidText());
    }

    /// <summary>
    /// Sharing simple text without Android.Support.v4.Content.FileProvider
    /// </summary>
    /// <returns>The android text.</returns>
    IEnumerator ShareAndroidText()
    {
        // Waits until the current frame has finished rendering before calling into Java.
        yield return new WaitForEndOfFrame();

        // Builds an ACTION_SEND intent of type text/plain that carries the subject and body as
        // extras; these Java calls work only on Android.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Wraps the intent in a chooser titled Share Via and starts it from Unity's current
        // activity, so the user picks the target app.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }

    public void OniOSTextSharingClick()
    {

    }

    public void RateUs()
    {
        // The market scheme opens the page in the store app instead of a browser.
        Application.OpenURL("market://details?id=com.example.match3puzzle");
    }
    public void ReadMore()
    {
        Application.OpenURL("http://privacy.example/2018/06/privacy-policy.html");
    }


}
