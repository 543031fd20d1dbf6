/*
 * Receives interstitial ad events from Appodeal; only closing an interstitial has an effect, which
 * is to fade the UI out through UIController.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AppodealInterstitialVideoListener : IInterstitialAdListener {
    public void onInterstitialLoaded(bool isPrecache) {
    }

    public void onInterstitialFailedToLoad() {
    }

    public void onInterstitialShown() {
    }

    public void onInterstitialClosed() {
        Singleton<UIController>.instance.FadeOut();
    }

    public void onInterstitialClicked() {

    }
}
