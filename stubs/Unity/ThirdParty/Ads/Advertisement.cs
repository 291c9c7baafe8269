// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialized; showing an ad
// finishes at once and reports Finished to the show's result callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished, Skipped, Failed }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return initialized;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show()
        {
            Show(null, null);
        }

        /// <summary>Shows the ad (the callers show one only when IsReady); it is watched to the end at once.</summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Unity Ads: ad shown" + (placementId != null ? " (" + placementId + ")" : ""));
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
