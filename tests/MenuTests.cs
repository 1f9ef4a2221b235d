using UnityEngine;
using Xunit;

// The main menu's jobs, run from the start as a person clicks them.
public class MenuTests
{
	static T Get<T>(string name) where T : Component
	{
		return Scenes.FindInScene(name).GetComponent<T>();
	}

	static bool Shown(string name)
	{
		return Get<Animator>(name).GetBool("isEnabled");
	}

	static Texture PlayerBody()
	{
		return GameObject.FindGameObjectWithTag("Player").transform.FindChild("body_LOD_1").renderer.material.mainTexture;
	}

	const string ToCars = "click MainCamera MenuManager.showSelectCarMenu mainMenuPanel";
	const string Cars = "click selectCarMenuPanel SelectCarMenuOperations.";
	const string ToSettings = "click MainCamera MenuManager.showSettingsMenu mainMenuPanel";
	const string Settings = "click settingsMenuPanel SettingsMenuOperations.";

	[Fact]
	public void MenuCameraToursThenViewsTheCarAndMusicFollowsSettings()
	{
		Play p = new Play().Run("seconds 1");
		AudioSource music = Get<AudioSource>("MainCamera");
		Transform cam = music.transform;
		Assert.True(music.isPlaying);
		Assert.True(Vector3.Distance(cam.position, new Vector3(10, 2, -8)) < 0.1f);
		Assert.True(Get<LensDirtiness>("MainCamera").enabled);
		p.Run(ToSettings, Settings + "load", "set musicSlider 0.4", "frames 1");
		Assert.Equal(0.4f, music.volume);
		p.Run("set musicBtn false", "frames 1");
		Assert.False(music.isPlaying);
		p.Run(ToCars, "seconds 2");
		Assert.True(Vector3.Distance(cam.position, Vector3.zero) < 3.5f && Vector3.Angle(cam.forward, -cam.position) < 15);
	}

	[Fact]
	public void EscapeGoesBackQuitDialogQuitsAndFacebookLikePaysOnReturn()
	{
		Play p = new Play().Run("key Escape down", "key Escape up");
		Assert.True(Shown("quitApplicationDialog"));
		p.Run("click MainCamera MenuManager.quitApplication");
		Assert.True(p.Shows("call Application.Quit"));
		p.Run(ToCars, "click MainCamera MenuManager.showSelectLocationMenu selectCarMenuPanel", "key Escape down", "key Escape up");
		Assert.Equal(GameState.SELECTCAR, GameData.CURRENT_GAME_STATE);
		p.Run("key Escape down", "key Escape up");
		Assert.Equal(GameState.MAINMENU, GameData.CURRENT_GAME_STATE);
		p.Run(ToSettings, "key Escape down", "key Escape up");
		Assert.False(Shown("settingsMenuPanel"));
		Assert.True(Shown("mainMenuPanel"));
		p.Run("click MainCamera MenuManager.likeFacebook", "pause", "resume");
		Assert.True(p.Shows("call Android.likeFacebook()"));
		Assert.Equal(1000, GameData.getCredit());
		Assert.False(Get<MenuManager>("MainCamera").fbLikeButton.activeSelf);
		Assert.True(p.Shows("text msgBoxDescText: You like our facebook page & earned <b>1.000</b> credit."));
	}

	[Fact]
	public void RatingDialogRateRemindLaterAndNoThanks()
	{
		Play p = new Play();
		AndroidActivity.SetRatingDue(true);
		p.Run("seconds 1.5");
		Assert.True(Shown("rateDialog"));
		p.Run("click MainCamera MenuCameraControl.remindmelater");
		Assert.False(Shown("rateDialog"));
		Assert.Equal(0, PlayerPrefs.GetInt("rated", 0));
		AndroidActivity.SetRatingDue(true);
		p.Run("click MainCamera MenuCameraControl.checkRating", "click MainCamera MenuCameraControl.noThanks");
		Assert.Equal(1, PlayerPrefs.GetInt("rated", 0));
		AndroidActivity.SetRatingDue(true);
		p.Run("click MainCamera MenuCameraControl.checkRating");
		Assert.False(Shown("rateDialog"));
		p.Run("click MainCamera MenuCameraControl.rate");
		Assert.True(p.Shows("call Android.rate()"));
	}

	[Fact]
	public void CarSelectEndsStatsLockAndBuying()
	{
		Play p = new Play().Run(ToCars, Cars + "changeCar -1");
		SelectCarMenuOperations ops = Get<SelectCarMenuOperations>("selectCarMenuPanel");
		Assert.False(ops.prevCarButton.interactable);
		Assert.True(ops.raceButton.interactable);
		p.Run(Cars + "changeCar 20");
		Assert.False(ops.nextCarButton.interactable);
		BaseCarControl car = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>();
		Assert.Equal(car.topSpeed, ops.topSpeedSlider.value);
		Assert.True(car.minLevel > 0 && ops.lockedPanelObj.activeSelf);
		Assert.False(ops.buyCarButtonObj.activeSelf);
		p.Run(Cars + "changeCar -14", Cars + "buyCurrentCar");
		Assert.True(ops.buyCarButtonObj.activeSelf);
		Assert.True(Shown("storePanel"));
		GameData.addCredit(6000);
		p.Run(Cars + "buyCurrentCar");
		Assert.Equal(6000 - GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>().price, GameData.getCredit());
		Assert.Equal(1, PlayerPrefs.GetInt("car2Buyed", 0));
		Assert.True(ops.raceButton.interactable);
		Assert.False(ops.buyCarButtonObj.activeSelf);
	}

	[Fact]
	public void UpgradeDeductsCreditRaisesLevelStopsAtMaxAndOpensStoreWhenShort()
	{
		Play p = new Play();
		GameData.addCredit(8000);
		p.Run(ToCars, Cars + "showCarUpgradesPanel");
		SelectCarMenuOperations ops = Get<SelectCarMenuOperations>("selectCarMenuPanel");
		for (int i = 0; i < 5; i++)
		{
			p.Run(Cars + "inchUpgradeItem 3", Cars + "clickUpgradeDilaogButtonOK");
		}
		Assert.Equal(500, GameData.getCredit());
		Assert.Equal(5, PlayerPrefs.GetInt("car1Upgrade3", 0));
		Assert.True(p.Shows("text brakePriceText: 1000") && p.Shows("text brakeUpdText: x1") && p.Shows("text brakeUpdText: x5"));
		Assert.True(ops.brakeSlider.value > GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>().brake + 0.1f);
		Assert.False(ops.brakeButton.interactable);
		Assert.False(ops.brakePriceObj.activeSelf);
		Assert.False(Shown("storePanel"));
		p.Run(Cars + "inchUpgradeItem 0");
		Assert.True(Shown("storePanel"));
		Assert.Equal(500, GameData.getCredit());
		p.Run(Cars + "changeCar 1");
		Assert.True(ops.brakeUpdText.text == "x0" && ops.brakeButton.interactable);
	}

	[Fact]
	public void BodyColourIsKeptPerCar()
	{
		Play p = new Play().Run(ToCars, Cars + "showColorPanel", Cars + "changeColor 2", Cars + "hideColorPanel");
		Assert.Equal("blue_car1", PlayerBody().name);
		p.Run(Cars + "changeCar 1");
		Assert.Equal("green_car2", PlayerBody().name);
		p.Run(Cars + "changeCar -1");
		Assert.Equal("blue_car1", PlayerBody().name);
	}

	[Fact]
	public void SettingsChangeMetricSteeringGraphicsAndSound()
	{
		Play p = new Play().Run(ToSettings, Settings + "load", Settings + "changeMeter 1", Settings + "changeSteering 1",
			"set tiltSlider 0.7", "set soundBtn false", "set soundSlider 0.3", Settings + "changeGfx -1", Settings + "changeGfx 1");
		Assert.True(p.Shows("text gfxValueText: HIGH"));
		p.Run(Settings + "saveQuery");
		Assert.True(Shown("closeDialogObj"));
		p.Run(Settings + "save");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.True(p.Shows("call Android.trackEvent(GFX QUALITY (HIGH>CHANGED>>1)"));
		Assert.Equal((int)MetricType.MILE, PlayerPrefs.GetInt("CURRENT_METRIC_TYPE", 0));
		Assert.Equal((int)SteeringType.TOUCH, PlayerPrefs.GetInt("CURRENT_STEERING_TYPE", 0));
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("touchSens", 0));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("soundVolume", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("isSoundEnabled", 1));
		p.Run(ToSettings, Settings + "load", Settings + "changeGfx -1", Settings + "saveQuery");
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(GFXQuality.NORMAL, GameData.CURRENT_GFX_QUALITY);
		Assert.Equal("Custom/carShaderLow", GameObject.FindGameObjectWithTag("Player").transform.FindChild("body_LOD_1").renderer.material.shader.name);
	}

	[Fact]
	public void EventListInfoAndStart()
	{
		Play p = new Play();
		PlayerPrefs.SetInt("UPDATED_SPAWN_INDEX", 2);
		LocationData.spawnPoints[1].timeTrialDifficulty = GameDifficulty.MEDIUM;
		p.Run(ToCars, "click MainCamera MenuManager.showSelectLocationMenu selectCarMenuPanel", "seconds 2");
		Assert.True(p.Shows("text eventTitle1: TIME TRIAL") && p.Shows("text eventTitle6: FREE RIDE") && p.Shows("text eventDifficulty5: easy"));
		Assert.True(Scenes.FindInScene("eventNew2").activeSelf);
		p.Run("click MainCamera MenuManager.selectLocation 1", "click selectEventInfoMonitorPanel EventInformationOperations.refreshInfo");
		Assert.True(Shown("selectEventInfoMonitorPanel"));
		Assert.Equal(GameDifficulty.MEDIUM, GameData.CURRENT_GAME_DIFICULTY);
		Assert.True(p.Shows("text earningText1: 1500") && p.Shows("text earningText3: 350") && p.Shows("text diffText: medium"));
		Assert.True(p.Shows("text distanceText: 3.50 KM") && p.Shows("text rewardText1: 00:00:57") && p.Shows("text rewardText3: 00:01:17"));
		p.Run("click MainCamera MenuManager.cancelEventInfo", "click MainCamera MenuManager.selectLocation 2",
			"click selectEventInfoMonitorPanel EventInformationOperations.refreshInfo");
		Assert.True(p.Shows("text TitleText: INTERCEPTOR") && p.Shows("text rewardText3: 00:03:00"));
		Get<MenuManager>("MainCamera").startGame();
		Assert.Equal("GameLoadingScene", Application.loadedLevelName);
		Assert.True(p.Shows("call Android.trackEvent(INTERCEPTOR (EASY)>PLAY>>1)") && p.Shows("call Android.trackEvent(CAR:0>PLAY>>1)"));
		p.Run("frames 1");
		Assert.Equal("GAME", Application.loadedLevelName);
		Assert.Equal(GameState.PREPARETOPLAY, GameData.CURRENT_GAME_STATE);
	}

	[Fact]
	public void ObjectivesPanelAndDialogShowTasksWithTicks()
	{
		Play p = new Play();
		Assert.True(p.Shows("text task1Text: FINISH 1 RACE 1ST") && p.Shows("text task3Text: MAKE BEST TIME IN 1 INTERCEPTOR"));
		MissionControl.GameTaskList[1].isFinished = true;
		p.Run("click missionDialog MissionDialogControl.load");
		MissionDialogControl dialog = Get<MissionDialogControl>("missionDialog");
		Assert.True(Shown("missionDialog"));
		Assert.Equal("Current Objectives For Level 1", dialog.titleText.text);
		Assert.Equal((int)GameTaskTypes.TIMETRIAL, PlayerPrefs.GetInt("GameTask1_type", 0));
		Assert.Equal("MAKE BEST TIME IN 1 TIME TRIAL", dialog.text2.text);
		Assert.False(dialog.toggle1.isOn);
		Assert.True(dialog.toggle2.isOn);
	}

	[Fact]
	public void StorePricesUnpaidPurchasesAndBundles()
	{
		Play p = new Play().Run(ToCars, Cars + "showStore", "click storePanel StorePanelControl.storeProccess 0");
		StorePanelControl store = Get<StorePanelControl>("storePanel");
		Assert.True(p.Shows("text credit4PriceText: $9.99") && p.Shows("text credit5PriceText: $3.99") && p.Shows("text credit6PriceText: $1.99"));
		Assert.True(p.Shows("call Android.buyFromStore(credit_1)"));
		Assert.Equal(0, GameData.getCredit());
		AndroidActivity.CompletePurchase("credit_1");
		Assert.Equal(GooglePlusHelper.CREDIT_PACKS[0], GameData.getCredit());
		p.Run("click storePanel StorePanelControl.storeProccess 4");
		Assert.True(p.Shows("call Android.buyFromStore(unlock_all_car)"));
		AndroidActivity.CompletePurchase("unlock_all_car");
		p.Run(Cars + "changeCar 15", "click storePanel StorePanelControl.storeProccess 5");
		Assert.True(p.Shows("text buyText: BUY ALL CARS") && p.Shows("text credit5PriceText: $2.99") && p.Shows("text credit6PriceText: PURCHASED"));
		Assert.False(store.unlockButton.interactable);
		Assert.True(Get<SelectCarMenuOperations>("selectCarMenuPanel").buyCarButtonObj.activeSelf);
		Assert.True(p.Shows("call Android.buyFromStore(buy_all_car)"));
		AndroidActivity.CompletePurchase("buy_all_car");
		p.Run("frames 1");
		Assert.False(store.buyButton.interactable);
		Assert.True(Get<SelectCarMenuOperations>("selectCarMenuPanel").raceButton.interactable);
		Assert.Equal(1, PlayerPrefs.GetInt("BUNDLE_BUY", 0));
	}

	[Fact]
	public void WatchedVideoAddsCreditAndShowsTheMessage()
	{
		Play p = new Play().Run(ToCars, Cars + "playVungleVideo");
		SelectCarMenuOperations ops = Get<SelectCarMenuOperations>("selectCarMenuPanel");
		Assert.False(ops.vungleButton.interactable);
		Assert.False(p.Shows("call Android.playVideoAd()"));
		AndroidActivity.SetVideoAvailable(true);
		p.Run("seconds 0.5", Cars + "playVungleVideo");
		Assert.True(ops.vungleButton.interactable);
		Assert.Equal(500, GameData.getCredit());
		Assert.True(Shown("msgBox"));
		Assert.True(p.Shows("text msgBoxDescText: You watched video & earned <b>500</b> credit.\\n <I>(you will earn 500 for each watched video)</I>"));
	}

	[Fact]
	public void LeaderboardsAndAchievementsSignInFirstThenOpen()
	{
		Play p = new Play().Run("click mainMenuPanel MainMenuPanelControl.showAchievements");
		Assert.Equal(new[] { "call PlayGameServices.authenticate()", "call PlayGameServices.showAchievements()" },
			p.Out.FindAll(l => l.StartsWith("call PlayGameServices")).ToArray());
		Assert.True(GameData.isSocialEnabled);
		Assert.Equal(1, PlayerPrefs.GetInt("isSocialEnabled", 0));
		p.Run("click mainMenuPanel MainMenuPanelControl.showLeaderboards", "click mainMenuPanel MainMenuPanelControl.startMultiplayer");
		Assert.Single(p.Out.FindAll(l => l == "call PlayGameServices.authenticate()"));
		Assert.True(p.Shows("call PlayGameServices.showLeaderboards()"));
		Assert.Equal(GameState.SELECTCAR, GameData.CURRENT_GAME_STATE);
	}

	[Fact]
	public void LikeLevelCreditAndSettingsSurviveLeavingTheAppAndRestart()
	{
		Play p = new Play().Run(ToSettings, Settings + "load", Settings + "changeMeter 1", "key Escape down", "key Escape up",
			"click MainCamera MenuManager.likeFacebook", "pause", "resume");
		GameData.incLevel();
		p.Run("pause");
		System.Collections.Generic.List<string> again = new System.Collections.Generic.List<string>();
		new GameStart(again.Add);
		Assert.Equal(1000, GameData.getCredit());
		Assert.Equal(MetricType.MILE, GameData.CURRENT_METRIC_TYPE);
		Assert.False(Get<MenuManager>("MainCamera").fbLikeButton.activeSelf);
		Assert.Contains("text titleText: Current Objectives For Level 2", again);
	}
}
