/*
 * Turns ads off for good once the remove-ads purchase completes, storing the flag in PlayerPrefs
 * as 0 or 1 so Awake restores it before Start shows the type 8 ad. Other code calls the static
 * show, which runs a fallback action in place of the ad once ads are removed.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class AdController : Singleton<AdController> {

	#region REMOVE AD

	private static string REMOVEAD = "REMOVEAD";

	public static bool removead = false;
	public static bool showRemoveAdAsk = false;

	public void PurchaseComplete(Product product) {

		Debug.Log ("PurchaseComplete");

		// Purchase complete
		removead = true;
		PlayerPrefs.SetInt (REMOVEAD, Convert.ToInt32 (removead));
		// Destroy the banner ad when purchased.
		Appodeal.hide (8);
	}

	#endregion

    private void Awake() {
        removead = Convert.ToBoolean(PlayerPrefs.GetInt("REMOVEAD", 0));
    }

    void Start () {
		Appodeal.initialize (Globals.APPODEAL_KEY_ANDROID, 147);

        Appodeal.setRewardedVideoCallbacks(new AppodealRevardedVideoListener());
        Appodeal.setInterstitialCallbacks(new AppodealInterstitialVideoListener());

		show(8);
    }

	public static void show(int adType, Action action = null){
		if (!removead) {
			Appodeal.show (adType);
		} else if(action != null){
			action ();
		}
	}
}
