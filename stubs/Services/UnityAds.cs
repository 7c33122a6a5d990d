// Stand-in for Unity Ads (UnityEngine.Advertisements, an ad service): an ad is always ready;
// Show logs its zone and reports the ad finished at once (a test may set another result).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool allowPrecache { get; set; }
        public static ShowResult showResult = ShowResult.Finished;

        public static void Initialize(string appId, bool testMode)
        {
            Debug.Log("Unity Ads: initialize " + appId);
        }

        public static bool isReady(string zone = null)
        {
            return true;
        }

        public static void Show(string zone = null, ShowOptions options = null)
        {
            Debug.Log("Unity Ads: show ad in zone " + (zone ?? "default"));
            if (options != null && options.resultCallback != null)
                options.resultCallback(showResult);
        }
    }
}
