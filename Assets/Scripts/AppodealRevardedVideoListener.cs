/*
 * Ties the rewarded video to the hint. A loaded video makes the hint button usable, and showing
 * one disables the button and fades out. Finishing it asks GameController to load the solved
 * layout of the current level.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.UI;

public class AppodealRevardedVideoListener : IRewardedVideoAdListener {
    public void onRewardedVideoLoaded() {
        Singleton<UIController>.instance.hintButton.interactable = true;
    }

    public void onRewardedVideoFailedToLoad() {
        Debug.Log("Video failed:(");
    }

    public void onRewardedVideoShown() {
        Singleton<UIController>.instance.hintButton.interactable = false;
        Singleton<UIController>.instance.FadeOut();
    }

    public void onRewardedVideoClosed(bool finished) {

    }

    public void onRewardedVideoFinished(int amount, string name) {
        Singleton<GameController>.instance.SolveBoard();
    }
}
