// Stand-in for UnityEngine.Advertisements (Unity Ads): an ad is ready once initialised and plays to its end when shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool s_initialized;

        static Advertisement()
        {
            Engine.Resetting += () => s_initialized = false;
        }

        public static void Initialize(string gameId)
        {
            Debug.Log("[Ads] initialised for game " + gameId);
            s_initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return s_initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            // Any placement counts as ready here and every ad finishes, whereas Unity Ads can fail
            // an unloaded placement or report Skipped.
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("[Ads] " + placementId + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
