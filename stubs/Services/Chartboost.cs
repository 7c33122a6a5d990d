// Stand-in for the Chartboost SDK (an ad service): nothing is shown; a show raises its
// did-display and then its did-close event at once, and the back key is never taken.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string m_name;

        CBLocation(string name)
        {
            m_name = name;
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDisplayMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;

        /// <summary>
        /// Caching only logs here, whereas the SDK loads an ad in the background for a later show.
        /// </summary>
        public static void cacheInterstitial(CBLocation location) { Debug.Log("Chartboost: cache interstitial at " + location); }
        public static void cacheMoreApps(CBLocation location) { Debug.Log("Chartboost: cache more apps at " + location); }
        public static void cacheRewardedVideo(CBLocation location) { Debug.Log("Chartboost: cache rewarded video at " + location); }

        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: interstitial shown at " + location);
            raise(didDisplayInterstitial, location);
            raise(didCloseInterstitial, location);
        }

        public static void showMoreApps(CBLocation location)
        {
            Debug.Log("Chartboost: more apps shown at " + location);
            raise(didDisplayMoreApps, location);
            raise(didCloseMoreApps, location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            // Only logs here: no video plays, whereas the SDK plays one and reports its outcome
            // through events.
            Debug.Log("Chartboost: rewarded video shown at " + location);
        }

        static void raise(Action<CBLocation> handler, CBLocation location)
        {
            if (handler != null)
                handler(location);
        }

        internal static void Reset()
        {
            didDisplayInterstitial = didCloseInterstitial = didDisplayMoreApps = didCloseMoreApps = null;
        }
    }

    public static class CBExternal
    {
        public static bool onBackPressed()
        {
            return false;
        }
    }
}
