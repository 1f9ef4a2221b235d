/*
 * Drives the car selection menu: each switch regenerates the shown car through MenuCameraControl
 * and refreshes sliders, prices, upgrade levels, button states and purchase info from that car's
 * features. Upgrades take two steps: inchUpgradeItem stores the chosen item and its price only
 * when credit covers it, and the dialog's OK applies that stored pair. Purchases and upgrades fall
 * back to the store panel when credit is short. Ad and billing events are subscribed only while
 * the component is enabled, and ad availability is polled every 0.25 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCarMenuOperations : MonoBehaviour {

	public GameObject upgradePanelObj;
	public GameObject upgradeDialogObj;
	public GameObject colorPanelObj;
	public GameObject carFeaturePanelObj;
	public GameObject buyCarButtonObj;
	public GameObject lockedPanelObj;
	
	public GameObject enginePriceObj;
	public GameObject nitroPriceObj;
	public GameObject turboPriceObj;
	public GameObject brakePriceObj;
	public GameObject wheelTirePriceObj;
	public GameObject suspensionPriceObj;
	public GameObject compositePriceObj;
	public GameObject shieldPriceObj;
	
	public GameObject msgBox;
	public GameObject store;

	public Text titleText;
	public Text upgradeDialogTitleText;
	public Text upgradeDescText;
	public Text requiredLevelText;
	public Text carPriceText;
	public Text currentCreditText;
	public Text currentLevelText;
	public Text enginePriceText;
	public Text nitroPriceText;
	public Text turboPriceText;
	public Text brakePriceText;
	public Text wheelTirePriceText;
	public Text suspensionPriceText;
	public Text compositePriceText;
	public Text shieldPriceText;
	public Text engineUpdText;
	public Text nitroUpdText;
	public Text turboUpdText;
	public Text brakeUpdText;
	public Text wheelTireUpdText;
	public Text suspensionUpdText;
	public Text compositeUpdText;
	public Text shieldUpdText;
	public Text msgBoxTitleText;
	public Text msgBoxDescText;
	
	public Slider acceSlider;
	public Slider topSpeedSlider;
	public Slider brakeSlider;
	public Slider strengthSlider;
	public Slider steeringSlider;

	public Button engineButton;
	public Button nitroButton;
	public Button turboButton;
	public Button brakeButton;
	public Button wheelButton;
	public Button suspensionButton;
	public Button compositeButton;
	public Button shieldButton;
	public Button prevCarButton;
	public Button nextCarButton;
	public Button changeColorButton;
	public Button upgradeButton;
	public Button raceButton;
	public Button vungleButton;

	
	/// <summary>
	/// Found in Start by the MainCamera tag; it must be set before changeCar runs.
	/// </summary>
	private MenuCameraControl menuCameraControl;
	
	/// <summary>
	/// Replaced on every changeCar; every refresh method and Update read it, so it must be set
	/// before the first Update.
	/// </summary>
	private BaseCarControl currentCarControl;

	/// <summary>
	/// Holds the item picked in inchUpgradeItem until OK applies it; -1 until the first affordable
	/// pick.
	/// </summary>
	private int currentUpgradeItemIndex = -1;
	/// <summary>
	/// Stored together with the index so OK charges the price shown when the dialog opened.
	/// </summary>
	private int currentUpgradeItemPrice;
	
	void Start () {
	
		menuCameraControl = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MenuCameraControl>();
		// changeCar(0) keeps the saved index but still builds the car and fills every panel.
		changeCar(0);
		
		checkVungleVideoAvailable();
	}

	private void OnEnable() {
		// Each += is matched by a -= in OnDisable, so a disabled or destroyed menu is never called
		// back.
		VungleHelper.OnVideoWatched += onVideoWatched;
		GooglePlusHelper.OnInAppBilling += onInAppBilling;
	}

	private void OnDisable() {
		VungleHelper.OnVideoWatched -= onVideoWatched;
		GooglePlusHelper.OnInAppBilling -= onInAppBilling;
	}

	private void onInAppBilling() {
		// A completed purchase may change the bundle flags, so the locked/buy state is recomputed.
		updateSellingInfo ();
	}

	private void onVideoWatched() {

		msgBoxTitleText.text = "Congratulations";
		msgBoxDescText.text = "You watched video & earned <b>500</b> credit.\n <I>(you will earn 500 for each watched video)</I>";
		
		msgBox.GetComponent<Animator>().SetBool ("isEnabled",true);
	}
	
	void Update () {
		
		// Car indices run from 0 to 15, matching the Clamp in changeCar, so prev is disabled at
		// the first car and next at the last.
		if (currentCarControl.carIndex == 0) {
			prevCarButton.interactable = false;
		} else {
			prevCarButton.interactable = true;
		}	
		
		if (currentCarControl.carIndex == 15) {
			nextCarButton.interactable = false;
		} else {
			nextCarButton.interactable = true;
		}
		
		// Credit and level are re-read every frame so purchases, ad rewards and upgrades show
		// without explicit refreshes.
		currentCreditText.text = GameData.getCredit().ToString();
		currentLevelText.text = GameData.currentLevel.ToString();
		
	}
	
	//next, prev operation
	public void changeCar(int i)
	{
		// The offset is added to the saved index and clamped, e.g. index 15 with +1 stays 15, then
		// saved before generateCar builds the car for that index.
		GameData.CURRENT_CAR_INDEX = Mathf.Clamp (GameData.CURRENT_CAR_INDEX + i, 0, 15);
		GameData.save ();
		currentCarControl = menuCameraControl.generateCar ();
		updateSliderValues ();
		updatePriceTexts ();
		updateUpdateTexts ();
		updateButtonInteraction ();
		updateSellingInfo ();
	}

	/// <summary>
	/// Rebuilds the current car without moving the index, e.g. after the graphics quality changes.
	/// </summary>
	public void changeCar() {
		currentCarControl = menuCameraControl.generateCar ();
		updateSliderValues ();
		updatePriceTexts ();
		updateUpdateTexts ();
		updateButtonInteraction ();
		updateSellingInfo ();
	}
	
	
	private void updateSliderValues()
	{
		topSpeedSlider.value = currentCarControl.carFeatures.getTopSpeedCoef ();
		acceSlider.value = currentCarControl.carFeatures.getAcceCoef ();
		brakeSlider.value = currentCarControl.carFeatures.getBrakeCoef ();
		strengthSlider.value = currentCarControl.carFeatures.getStrengthCoef ();
		steeringSlider.value = currentCarControl.carFeatures.getSteeringCoef ();
	}

	private void updatePriceTexts() {
		enginePriceText.text = currentCarControl.carFeatures.getEnginePrice ().ToString ();
		nitroPriceText.text = currentCarControl.carFeatures.getNitroPrice ().ToString ();
		turboPriceText.text = currentCarControl.carFeatures.getTurboPrice ().ToString ();
		brakePriceText.text = currentCarControl.carFeatures.getDiskCaliperPrice ().ToString ();
		wheelTirePriceText.text = currentCarControl.carFeatures.getWheelTirePrice ().ToString ();
		suspensionPriceText.text = currentCarControl.carFeatures.getSuspensionPrice ().ToString ();
		compositePriceText.text = currentCarControl.carFeatures.getCompositePrice ().ToString ();
		shieldPriceText.text = currentCarControl.carFeatures.getShieldPrice ().ToString ();
	}

	private void updateUpdateTexts() {
		// Levels are shown times ten, so an engine level of 3 reads "x30".
		engineUpdText.text = "x" + (currentCarControl.carFeatures.engine * 10).ToString ();
		nitroUpdText.text="x" + (currentCarControl.carFeatures.nitro * 10).ToString ();
		turboUpdText.text="x" + (currentCarControl.carFeatures.turbo * 10).ToString ();
		brakeUpdText.text="x" + (currentCarControl.carFeatures.diskCaliper * 10).ToString ();
		wheelTireUpdText.text="x" + (currentCarControl.carFeatures.wheelTire * 10).ToString ();
		suspensionUpdText.text="x" + (currentCarControl.carFeatures.suspension * 10).ToString ();
		compositeUpdText.text="x" + (currentCarControl.carFeatures.composite * 10).ToString ();
		shieldUpdText.text="x" + (currentCarControl.carFeatures.shield * 10).ToString ();
	}

	private void updateButtonInteraction() {

		// Any item at or above maxItemVal has its button disabled and price hidden; the other
		// items stay buyable.
		if (currentCarControl.carFeatures.engine >= currentCarControl.carFeatures.maxItemVal) {
			engineButton.interactable = false;
			enginePriceObj.SetActive(false);
		}else {
			engineButton.interactable = true;
			enginePriceObj.SetActive(true);
		}

		if (currentCarControl.carFeatures.nitro >= currentCarControl.carFeatures.maxItemVal) {
			nitroButton.interactable = false;
			nitroPriceObj.SetActive(false);
		}else {
			nitroButton.interactable = true;
			nitroPriceObj.SetActive(true);
		}

		if (currentCarControl.carFeatures.turbo >= currentCarControl.carFeatures.maxItemVal) {
			turboButton.interactable = false;
			turboPriceObj.SetActive(false);
		}else {
			turboButton.interactable = true;
			turboPriceObj.SetActive(true);
		}

		if (currentCarControl.carFeatures.diskCaliper >= currentCarControl.carFeatures.maxItemVal) {
			brakeButton.interactable = false;
			brakePriceObj.SetActive(false);
		}else {
			brakeButton.interactable = true;
			brakePriceObj.SetActive(true);
		}

		if (currentCarControl.carFeatures.wheelTire >= currentCarControl.carFeatures.maxItemVal) {
			wheelButton.interactable = false;
			wheelTirePriceObj.SetActive(false);
		}else {
			wheelButton.interactable = true;
			wheelTirePriceObj.SetActive(true);
		}

		if (currentCarControl.carFeatures.suspension >= currentCarControl.carFeatures.maxItemVal) {
			suspensionButton.interactable = false;
			suspensionPriceObj.SetActive(false);
		}else {
			suspensionButton.interactable = true;
			suspensionPriceObj.SetActive(true);
		}

		if (currentCarControl.carFeatures.shield >= currentCarControl.carFeatures.maxItemVal) {
			shieldButton.interactable = false;
			shieldPriceObj.SetActive(false);
		}else {
			shieldButton.interactable = true;
			shieldPriceObj.SetActive(true);
		}

		if (currentCarControl.carFeatures.composite >= currentCarControl.carFeatures.maxItemVal) {
			compositeButton.interactable = false;
			compositePriceObj.SetActive(false);
		}else {
			compositeButton.interactable = true;
			compositePriceObj.SetActive(true);
		}

	}

	private void updateSellingInfo() {
		// A car counts as owned if bought individually, or if the bundle was both unlocked and
		// bought; only then are race, color and upgrade enabled.
		if (currentCarControl.isBuyed || (GameData.BUNDLE_BUY && GameData.BUNDLE_UNLOCK)) {
			lockedPanelObj.SetActive (false);
			buyCarButtonObj.SetActive (false);
			
			raceButton.interactable = true;
			changeColorButton.interactable = true;
			upgradeButton.interactable = true;
		} else {
			
			raceButton.interactable = false;
			changeColorButton.interactable = false;
			upgradeButton.interactable = false;
			
			// An unowned car shows the buy button once the player's level reaches minLevel or the
			// bundle is unlocked, e.g. minLevel 5 at level 4 shows the locked panel unless
			// BUNDLE_UNLOCK is set.
			if (currentCarControl.minLevel <= GameData.currentLevel || GameData.BUNDLE_UNLOCK) {
				lockedPanelObj.SetActive (false);
				buyCarButtonObj.SetActive (true);
			} else {
				lockedPanelObj.SetActive (true);
				buyCarButtonObj.SetActive (false);
			}
			
			requiredLevelText.text = currentCarControl.minLevel.ToString ();
			carPriceText.text = currentCarControl.price.ToString();
			
		}
	}
	
	public void showCarUpgradesPanel() {

		// The state switch to UPGRADECAR and the hidden prev/next buttons stop the car from being
		// changed while the panel is open.
		GameData.CURRENT_GAME_STATE = GameState.UPGRADECAR;
		titleText.text = "UPGRADES";
		upgradePanelObj.GetComponent<Animator> ().SetBool("isEnabled",true);
		prevCarButton.gameObject.SetActive(false);
		nextCarButton.gameObject.SetActive(false);
	}
	
	public void hideCarUpgradesPanel() {
		GameData.CURRENT_GAME_STATE = GameState.SELECTCAR;
		titleText.text = "SELECT CAR";
		upgradePanelObj.GetComponent<Animator> ().SetBool("isEnabled",false);
		prevCarButton.gameObject.SetActive(true);
		nextCarButton.gameObject.SetActive(true);
	}
	
	public void showColorPanel() {

		GameData.CURRENT_GAME_STATE = GameState.UPGRADECAR;
		titleText.text = "BODY COLOR";
		colorPanelObj.GetComponent<Animator> ().SetBool("isEnabled",true);
		carFeaturePanelObj.SetActive (false);
		prevCarButton.gameObject.SetActive(false);
		nextCarButton.gameObject.SetActive(false);
	}

	public void hideColorPanel() {

		GameData.CURRENT_GAME_STATE = GameState.SELECTCAR;
		titleText.text = "SELECT CAR";
		colorPanelObj.GetComponent<Animator> ().SetBool("isEnabled",false);
		carFeaturePanelObj.SetActive (true);
		
		prevCarButton.gameObject.SetActive(true);
		nextCarButton.gameObject.SetActive(true);
	}

	public void changeColor(int colorIndex) {
		// The second argument is passed as true on every menu color change.
		currentCarControl.changeBodyColor (colorIndex, true);
	}

	public void inchUpgradeItem(int itemIndex) {
		// The dialog object is activated first so its Animator can be driven below.
		if (!upgradeDialogObj.activeSelf)
			upgradeDialogObj.SetActive (true);

		int price = 0;
		// Item indices 0 to 7 select engine, nitro, turbo, brake disc, wheel tire, suspension,
		// composite and shield; any other index leaves the price at 0.
		switch (itemIndex)
		{
			case 0:
				price = currentCarControl.carFeatures.getEnginePrice ();
				upgradeDialogTitleText.text = "Engine Upgrade";
				upgradeDescText.text = "Increases top speed and acceleration.";
				break;
			case 1:
				price = currentCarControl.carFeatures.getNitroPrice ();
				upgradeDialogTitleText.text = "Nitro Upgrade";
				upgradeDescText.text = "Decreases nitro charge time.";
				break;
			case 2: 
				price = currentCarControl.carFeatures.getTurboPrice ();
				upgradeDialogTitleText.text = "Turbo Upgrade";
				upgradeDescText.text = "Increases acceleration.";
				break;
			case 3:
				price = currentCarControl.carFeatures.getDiskCaliperPrice ();
				upgradeDialogTitleText.text = "Brake Disc Upgrade";
				upgradeDescText.text = "Decreases brake distance.";
				break;
			case 4:
				price = currentCarControl.carFeatures.getWheelTirePrice ();
				upgradeDialogTitleText.text = "Wheel Tire Upgrade";
				upgradeDescText.text = "Increases handling and decreases brake distance.";
				break;
			case 5:
				price = currentCarControl.carFeatures.getSuspensionPrice ();
				upgradeDialogTitleText.text = "Suspension Upgrade";
				upgradeDescText.text = "Increases handling";
				break;
			case 6:
				price = currentCarControl.carFeatures.getCompositePrice ();
				upgradeDialogTitleText.text = "Weight Reduction Upgrade";
				upgradeDescText.text = "Increases acceleration.";
				break;
			case 7:
				price = currentCarControl.carFeatures.getShieldPrice ();
				upgradeDialogTitleText.text = "Body Armor Upgrade";
				upgradeDescText.text = "Increases strength but decreases acceleration and top speed ";
				break;
		}

		// The dialog opens only when credit covers the price; otherwise the pending index and
		// price stay unchanged and the store is shown.
		if (GameData.getCredit() >= price) {

			currentUpgradeItemIndex = itemIndex;
			currentUpgradeItemPrice = price;

			upgradeDialogObj.GetComponent<Animator> ().SetBool("isEnabled",true);	
		}else {
			showStore();
		}

	}

	public void clickUpgradeDilaogButtonOK() {

		upgradeDialogObj.GetComponent<Animator> ().SetBool("isEnabled",false);

		// Upgrading and charging use the pair stored in inchUpgradeItem, then the affected
		// displays are refreshed; purchase info is left as is.
		currentCarControl.carFeatures.inchUpgradeItem(currentUpgradeItemIndex);
		GameData.useCredit (currentUpgradeItemPrice);

		updateSliderValues ();
		updatePriceTexts ();
		updateUpdateTexts ();
		updateButtonInteraction ();
	}

	public void clickUpgradeDilaogButtonCANCEL() {
		upgradeDialogObj.GetComponent<Animator> ().SetBool("isEnabled",false);
	}

	public void buyCurrentCar() {
		// Credit is checked before useCredit, so a car is only marked bought after its full price
		// is paid.
		if (GameData.getCredit () >= currentCarControl.price) {
			GameData.useCredit(currentCarControl.price);
			currentCarControl.setBuyed ();
			updateSellingInfo ();
		} else {
			showStore();
		}
	}
	
	public void checkVungleVideoAvailable() {
		if (VungleHelper.isAdAvailable ()) {
			vungleButton.interactable = true;
		}else{
			vungleButton.interactable = false;
		}

		// The method re-invokes itself, so after Start it polls ad availability every 0.25 s of
		// scaled time.
		Invoke ("checkVungleVideoAvailable",.25f);

	}

	public void playVungleVideo () {
		// Availability is checked again at click time because it may have changed since the last
		// poll.
		if (VungleHelper.isAdAvailable ()) {
			VungleHelper.playAd();
		}
	}

	public void showStore() {
		// Prices are loaded before the panel animates in so it opens with current store prices.
		store.GetComponent<StorePanelControl>().loadPrices();
		store.GetComponent<Animator>().SetBool ("isEnabled", true);
	}

}
