// Stand-ins for the device and store services the game calls into (native plug-ins with no
// desktop build): rewarded ads (AdService), store billing (IAPService), the promo network's native
// side (TelbetorPromotionAndroid), the phone's browser, store page, screenshot and share sheet
// (SocialUtility) and native dialogs (MobileNativeDialogs.MobileNative). Each prints what it does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Rewarded ads: an ad is always ready, and the viewer watches it to the end.
public static class AdService
{
    public static event Action<bool> IncentivizedAdFinished;

    public static bool IsIncentivizedAdReady
    {
        get { return true; }
    }

    public static void ShowIncentivizedAd()
    {
        Debug.Log("[Ad] rewarded ad shown, watched to the end");
        IncentivizedAdFinished?.Invoke(true);
    }
}

// Store billing that answers unpaid: a purchase never goes through and a restore finds nothing.
// Only a test may change its state (the setters are internal to the stand-in and its tests).
public static class IAPService
{
    public static event Action<bool> ServiceInitialized;
    public static event Action<bool> PurchasesRestored;

    internal static bool Initialized { get; set; } = true;

    public static bool AdsRemoved { get; internal set; }

    public static bool IsServiceInitialized()
    {
        return Initialized;
    }

    public static void BuyRemoveAds()
    {
        Debug.Log("[Store] remove ads: purchase not completed");
    }

    public static void RestorePurchases()
    {
        Debug.Log("[Store] restore purchases: nothing to restore");
        PurchasesRestored?.Invoke(false);
    }

    internal static void ReportInitialized(bool success)
    {
        Initialized = success;
        ServiceInitialized?.Invoke(success);
    }
}

// The promo network's native side: it reports to the "Telbetor" receiver object by message, as the
// native plug-in does, that the interstitial loaded (without video) and was closed.
public static class TelbetorPromotionAndroid
{
    public static void Show()
    {
        Debug.Log("[Promo] interstitial shown");
        GameObject receiver = GameObject.Find("Telbetor");
        if (receiver != null)
        {
            receiver.SendMessage("InterstitielDidLoad", "false");
            receiver.SendMessage("InterstitialDidClose", "false");
        }
    }
}

public static class SocialUtility
{
    public static void OpenFacebookPage(string facebookId, string facebookPage)
    {
        Application.OpenURL("https://www.facebook.com/" + (string.IsNullOrEmpty(facebookPage) ? facebookId : facebookPage));
    }

    public static void OpenTwitterProfile(string profile)
    {
        Application.OpenURL("https://twitter.com/" + profile);
    }

    public static void RateApp(string appleAppId)
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/id" + appleAppId);
    }

    // The listed objects are hidden for the capture and shown again before done is called.
    public static void CaptureScreenshot(List<GameObject> excludeFromScreenshot, Action done)
    {
        List<GameObject> hidden = excludeFromScreenshot.Where(go => go != null && go.activeSelf).ToList();
        hidden.ForEach(go => go.SetActive(false));
        Debug.Log("[Screenshot] captured without " + string.Join(", ", hidden.Select(go => go.name)));
        hidden.ForEach(go => go.SetActive(true));
        done();
    }

    public static void ShareScreenshot(string message)
    {
        Debug.Log("[Share] screenshot with \"" + message + "\"");
    }
}

namespace MobileNativeDialogs
{
    public static class MobileNative
    {
        public static void Alert(string title, string message, string button)
        {
            Debug.Log("[Alert] " + title + ": " + message + " [" + button + "]");
        }
    }
}
