/*
 * Fills the credit store from a ';'-separated price string returned by the Android activity,
 * falling back to "N/A" when no price arrives. Each frame, Update sets the bundle buttons and
 * labels from BUNDLE_UNLOCK and BUNDLE_BUY and records whether only the buy-all product remains.
 * storeProccess maps a button index to a store product id, choosing the bundle product from that
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorePanelControl : MonoBehaviour {

	public Text buyText;

	public Text credit1PriceText;
	public Text credit2PriceText;
	public Text credit3PriceText;
	public Text credit4PriceText;
	public Text credit5PriceText;
	public Text credit6PriceText;

	public Button buyButton;
	public Button unlockButton;

	private bool isOnlyBuy;
	private string buyPrice = string.Empty;
	private string unlockBuyPrice = string.Empty;
	private bool isStoreAvail = true;

	void Start () {
	}

	public void loadPrices () {
		// The activity is expected to return one string with prices separated by ';'.
		string[] prices = 
				GameData.CallAndroidStringMethodCurrentActivity("getCreditPrices",string.Empty).Split(new char[] {';'});
		if (prices != null && prices.Length > 1) {
			credit1PriceText.text = prices[0];
			credit2PriceText.text = prices[1];
			credit3PriceText.text = prices[2];
			credit4PriceText.text = prices[3];
			credit5PriceText.text = prices[6];
			credit6PriceText.text = prices[5];
			buyPrice = prices[4];
			unlockBuyPrice = prices[6];
		}

		// An empty first price text marks the store as unavailable and fills every price with
		// "N/A".
		if (credit1PriceText.text.Equals (string.Empty)) {
			credit1PriceText.text = "N/A";
			credit2PriceText.text = "N/A";
			credit3PriceText.text = "N/A";
			credit4PriceText.text = "N/A";
			credit5PriceText.text = "N/A";
			credit6PriceText.text = "N/A";
			isStoreAvail = false;

		}else {
			isStoreAvail = true;
		}
	}
	
	void Update () {

		// Unlocked but not bought offers only buy-all, neither offers the combined unlock and buy,
		// and any other flag combination disables both buttons and shows PURCHASED.
		if (GameData.BUNDLE_UNLOCK && !GameData.BUNDLE_BUY) {

			buyButton.interactable = true;
			unlockButton.interactable = false;
			buyText.text = "BUY ALL CARS";
			credit5PriceText.text=buyPrice;
			credit6PriceText.text="PURCHASED";
			isOnlyBuy = true;

		}else if (!GameData.BUNDLE_UNLOCK && !GameData.BUNDLE_BUY) {

			buyButton.interactable = true;
			unlockButton.interactable = true;
			buyText.text = "UNLOCK&BUY ALL CARS";
			credit5PriceText.text=unlockBuyPrice;
			isOnlyBuy = false;

		}else {
			buyButton.interactable = false;
			unlockButton.interactable = false;
			credit5PriceText.text="PURCHASED";
			credit6PriceText.text="PURCHASED";
			isOnlyBuy = false;

		}
	}

	/// <summary>
	/// Indices 0 to 3 buy credit packs, 4 unlocks all cars, and 5 buys the bundle; other values do
	/// nothing.
	/// </summary>
	public void storeProccess(int type) {
		switch (type) {
		case 0:
			GooglePlusHelper.buyFromStore("credit_1");
			break;
		case 1:
			GooglePlusHelper.buyFromStore("credit_2");
			break;
		case 2:
			GooglePlusHelper.buyFromStore("credit_3");
			break;
		case 3:
			GooglePlusHelper.buyFromStore("credit_4");
			break;
		case 4:
			GooglePlusHelper.buyFromStore("unlock_all_car");
			break;
		case 5:
			// isOnlyBuy comes from Update, so it follows the bundle flags of the latest frame.
			if (isOnlyBuy) {
				GooglePlusHelper.buyFromStore("buy_all_car");
			}else {
				GooglePlusHelper.buyFromStore("unlockbuy_all_car");
			}
			break;
		}

	}
}
