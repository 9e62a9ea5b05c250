// Stand-in for Unity Ads (UnityEngine.Advertisements): rewarded video ready while online, outcome set by the host.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // What the next video reports (host or test hook).
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string placementId) { return Engine.Online; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? Result : ShowResult.Failed;
            Debug.Log("Advertisement.Show: " + placementId + " -> " + result);
            Engine.NextFrame(() => { if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result); });
        }
    }
}
