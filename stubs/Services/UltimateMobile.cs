// Stand-in for Ultimate Mobile and Android Native (AdMob banners and interstitials, sharing,
// the rate-us dialog, the UnionAssets event type): no ad is served and nothing is shown;
// each call logs what it would do, and a share logs the text it would share.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER, MEDIUM_RECTANGLE }

public enum MNDialogResult { YES, NO }

public class GoogleMobileAdBanner
{
    /// <summary>
    /// Empty here, so no banner moves, whereas the plug-in repositions the banner.
    /// </summary>
    public void SetBannerPosition(TextAnchor anchor)
    {
    }
}

public class GoogleMobileAdController
{
    /// <summary>
    /// The listener is dropped here and never called, whereas the plug-in calls it when the named
    /// event fires.
    /// </summary>
    public void addEventListener(string eventName, Action listener)
    {
    }

    public GoogleMobileAdBanner GetBanner(int id)
    {
        return new GoogleMobileAdBanner();
    }
}

public static class GoogleMobileAd
{
    public static readonly GoogleMobileAdController controller = new GoogleMobileAdController();
}

public class UM_AdManager : UnityEngine.Object
{
    public static readonly UM_AdManager instance = new UM_AdManager();
    int m_lastBannerId;

    public void Init() { Debug.Log("AdMob: init"); }

    /// <summary>
    /// onLoaded and onFailed are never called here, whereas the plug-in calls one of them once the
    /// banner loads or fails.
    /// </summary>
    public int CreateAdBanner(TextAnchor anchor, GADBannerSize size, bool isOnShow, Action onLoaded, Action onFailed)
    {
        Debug.Log("AdMob: banner " + size + " requested at " + anchor);
        return ++m_lastBannerId;
    }

    public bool IsBannerLoaded(int id) { return false; }
    public GoogleMobileAdBanner GetBanner(int id) { return GoogleMobileAd.controller.GetBanner(id); }
    public void ShowBanner(int id) { Debug.Log("AdMob: show banner " + id); }
    public void HideBanner(int id) { Debug.Log("AdMob: hide banner " + id); }
    public void LoadInterstiticalAd() { Debug.Log("AdMob: load interstitial"); }
    public void ShowInterstiticalAd() { Debug.Log("AdMob: show interstitial"); }
    public void StartInterstitialAd() { Debug.Log("AdMob: start interstitial"); }
}

public static class UM_ShareUtility
{
    public static readonly List<string> Shared = new List<string>();

    public static void TwitterShare(string status, Texture2D texture) { share("Twitter", status, texture); }
    public static void FacebookShare(string message, Texture2D texture) { share("Facebook", message, texture); }
    public static void ShareMedia(string caption, string message, Texture2D texture) { share(caption, message, texture); }

    static void share(string to, string message, Texture2D texture)
    {
        Shared.Add(message);
        Debug.Log("Share (" + to + "): " + message + (texture != null ? " [image " + texture.width + "x" + texture.height + "]" : string.Empty));
    }
}

public class MobileNativeRateUs
{
    readonly string m_title;

    public MobileNativeRateUs(string title, string message)
    {
        m_title = title;
    }

    public void SetAppleId(string appleId) { }
    public void SetAndroidAppUrl(string url) { }
    public void Start() { Debug.Log("Rate us: " + m_title); }
}

namespace UnionAssets.FLE
{
    public class EventDispatcher
    {
        public void removeEventListener(string eventName, Action<CEvent> listener)
        {
        }
    }

    public class CEvent
    {
        public EventDispatcher dispatcher;
        public object data;
    }
}
