// Stand-in for the game's Android activity (the Java side behind UnityPlayer.currentActivity): ads (none shown),
// Vungle video, billing (answers unpaid), Kiip (unavailable), Facebook, rating, analytics, immersive mode.
// It reports each call as "Android.<method>(<param>)" and answers by name; answers to the game go back as
// Unity's UnitySendMessage does: GameObject.Find(receiver).SendMessage(method, param).
using System;
using UnityEngine;

public static class AndroidActivity
{
	// the object holding GooglePlusHelper, VungleHelper, KiipHelper and FacebookHelper
	public const string RECEIVER = "StaticGameControl";
	// the menu camera holding MenuCameraControl (its rating dialog)
	public const string RATING_RECEIVER = "MainCamera";

	// store prices in the order StorePanelControl reads them:
	// credit_1; credit_2; credit_3; credit_4; buy_all_car; unlock_all_car; unlockbuy_all_car
	public const string CREDIT_PRICES = "$0.99;$1.99;$4.99;$9.99;$2.99;$1.99;$3.99";

	static bool videoAvailable;
	static bool ratingDue;

	// Host side: back to a fresh install (no video, no rating due).
	public static void Reset()
	{
		videoAvailable = false;
		ratingDue = false;
	}

	// Host side: a Vungle video is ready to play (isVideoAvailable answers 1) or not.
	public static void SetVideoAvailable(bool available)
	{
		videoAvailable = available;
	}

	// Host side: the next checkRating asks the game to show its rating dialog.
	public static void SetRatingDue(bool due)
	{
		ratingDue = due;
	}

	// Host side: Google Play billing reports the purchase of sku as paid; the game gets the billing answer.
	public static void CompletePurchase(string sku)
	{
		StandInLog.Report("Android.purchaseCompleted(" + sku + ")");
		SendToGame(RECEIVER, "onPurchaseCompleted", sku);
	}

	// What the game calls through AndroidJavaObject.Call on the current activity.
	public static object Call(string method, object[] args)
	{
		string param = args == null ? string.Empty : string.Join(",", Array.ConvertAll(args, a => a == null ? string.Empty : a.ToString()));
		StandInLog.Report("Android." + method + "(" + param + ")");
		switch (method)
		{
			case "getCreditPrices":
				return CREDIT_PRICES;
			case "isVideoAvailable":
				return videoAvailable ? 1 : 0;
			case "playVideoAd":
				if (!videoAvailable)
				{
					return 0;
				}
				SendToGame(RECEIVER, "onVideoWatched", string.Empty);
				return 1;
			case "saveMoment":
				// Kiip is not available here: the game's own fallback must show
				SendToGame(RECEIVER, "onKiipFailed", param);
				return 0;
			case "checkRating":
				if (ratingDue)
				{
					ratingDue = false;
					SendToGame(RATING_RECEIVER, "showRatingDialog", string.Empty);
				}
				return 0;
			case "buyFromStore":
				// the purchase stays unpaid until the host calls CompletePurchase
				return 0;
			default:
				// showBannerAd, showAd, likeFacebook, rate, setImmersiveMode, trackEvent, scoreFeed: nothing shown
				return 0;
		}
	}

	static void SendToGame(string objectName, string method, string param)
	{
		GameObject receiver = GameObject.Find(objectName);
		if (receiver != null)
		{
			receiver.SendMessage(method, param);
		}
	}
}
