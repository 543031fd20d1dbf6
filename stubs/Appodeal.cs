// Stand-in for the Appodeal ad SDK (AppodealAds.Unity): no ad network here. Once initialized with a
// listener set, a rewarded video is loaded; each ad shown plays out at once; a banner is only recorded.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common {
    public interface IInterstitialAdListener {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IRewardedVideoAdListener {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api {
    public static class Appodeal {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        static bool initialized, rewardedVideoLoaded;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedVideoListener;
        public static bool bannerShown { get; private set; }

        /// <summary>
        /// appKey is ignored and nothing is contacted, whereas the real SDK starts loading ads from
        /// its network here.
        /// </summary>
        public static void initialize(string appKey, int adTypes) {
            initialized = true;
            bannerShown = rewardedVideoLoaded = false;
            Debug.Log("Appodeal: initialized for ad types " + adTypes);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) {
            interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) {
            rewardedVideoListener = listener;
            LoadRewardedVideo();
        }

        static void LoadRewardedVideo() {
            if (initialized && rewardedVideoListener != null) {
                rewardedVideoLoaded = true;
                rewardedVideoListener.onRewardedVideoLoaded();
            }
        }

        public static bool isLoaded(int adTypes) {
            return adTypes == REWARDED_VIDEO ? rewardedVideoLoaded : initialized;
        }

        public static bool show(int adTypes) {
            if (!isLoaded(adTypes)) {
                return false;
            }
            switch (adTypes) {
                case INTERSTITIAL:
                    Debug.Log("Appodeal: interstitial shown");
                    interstitialListener.onInterstitialShown();
                    interstitialListener.onInterstitialClosed();
                    break;
                case REWARDED_VIDEO:
                    Debug.Log("Appodeal: rewarded video shown");
                    rewardedVideoLoaded = false;
                    rewardedVideoListener.onRewardedVideoShown();
                    rewardedVideoListener.onRewardedVideoFinished(1, "reward");
                    rewardedVideoListener.onRewardedVideoClosed(true);
                    LoadRewardedVideo();
                    break;
                default:
                    Debug.Log("Appodeal: banner shown");
                    bannerShown = true;
                    break;
            }
            return true;
        }

        /// <summary>
        /// adTypes is ignored and only the banner flag is cleared, whereas Appodeal's hide acts on
        /// the ad type passed.
        /// </summary>
        public static void hide(int adTypes) {
            Debug.Log("Appodeal: banner hidden");
            bannerShown = false;
        }
    }
}
