using System;
using UnityEngine;

// Google Play sign-in (through the Play Game Services plug-in) and in-app billing (through the Android activity).
// Sits on "StaticGameControl", which receives the Android side's billing answer (onPurchaseCompleted).
public class GooglePlusHelper : MonoBehaviour
{
	// credits each credit pack gives: credit_1 .. credit_4
	public static readonly int[] CREDIT_PACKS = { 10000, 25000, 60000, 150000 };

	// the player signed in (callers then go on to what needed the sign-in)
	public static event Action<bool> OnFirstLogin = null;
	// a purchase was paid: credits or car bundles
	public static event Action OnInAppBilling = null;

	public static void Login()
	{
		PlayGameServices.authenticationSucceededEvent -= onAuthenticationSucceeded;
		PlayGameServices.authenticationSucceededEvent += onAuthenticationSucceeded;
		PlayGameServices.authenticate();
	}

	static void onAuthenticationSucceeded(string playerName)
	{
		GameData.isSocialEnabled = true;
		GameData.isSocialLogin = true;
		GameData.save();
		PlayerPrefs.Save();

		if (OnFirstLogin != null)
		{
			OnFirstLogin(true);
		}
	}

	// starts the store's purchase flow for sku; the answer comes back in onPurchaseCompleted
	public static void buyFromStore(string sku)
	{
		GameData.CallAndroidMethodCurrentActivity("buyFromStore", sku);
	}

	// the Android side's billing answer: sku is paid
	void onPurchaseCompleted(string sku)
	{
		switch (sku)
		{
			case "credit_1":
				GameData.buyedCredit += CREDIT_PACKS[0];
				break;
			case "credit_2":
				GameData.buyedCredit += CREDIT_PACKS[1];
				break;
			case "credit_3":
				GameData.buyedCredit += CREDIT_PACKS[2];
				break;
			case "credit_4":
				GameData.buyedCredit += CREDIT_PACKS[3];
				break;
			case "unlock_all_car":
				GameData.BUNDLE_UNLOCK = true;
				break;
			case "buy_all_car":
				GameData.BUNDLE_BUY = true;
				break;
			case "unlockbuy_all_car":
				GameData.BUNDLE_UNLOCK = true;
				GameData.BUNDLE_BUY = true;
				break;
			default:
				return;
		}
		GameData.save();
		PlayerPrefs.Save();

		if (OnInAppBilling != null)
		{
			OnInAppBilling();
		}
	}
}
