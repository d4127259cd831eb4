/*
 * Tests the main menu's flow from boot: which screen saved progress and the menu destination open,
 * what tapping play does at each tutorial stage, the age gate, boosts, fuel and starting a level.
 * Stage builds a prefs action for TestScene.Boot, ReturnToMenu reloads MainMenu with a
 * destination, and Posted searches the sounds the event manager recorded. Scene changes are
 * checked by running engine time and reading Engine.LoadedScenes and Engine.ActiveScene.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuFlowTests
{
	/// <summary>
	/// Returns the setup rather than running it, so a test can pass it to Boot or call it inside a
	/// larger action before adding keys.
	/// </summary>
	static Action Stage(int tutorial, int fuel = 5)
	{
		return () =>
		{
			PlayerPrefs.SetInt("ShownAgeGate", 1);
			PlayerPrefs.SetInt("age", 20);
			PlayerPrefs.SetInt("playedTutorial", tutorial);
			PlayerPrefs.SetInt("fuel", fuel);
			PlayerPrefs.SetInt("lugnuts", 321);
		};
	}

	static bool Posted(string entry)
	{
		return Fabric.EventManager.Instance.Posted.Contains(entry);
	}

	/// <summary>
	/// The destination is set before the load so the menu can read it on start; one second of
	/// engine time lets the load finish.
	/// </summary>
	static void ReturnToMenu(MenuDestination destination)
	{
		Global.menuDestination = destination;
		SceneManager.LoadScene("MainMenu");
		Engine.Run(1f);
	}

	[Fact]
	public void BootShowsTitleWithSavedInventoryMusicAndDesignFuel()
	{
		TestScene.Boot(Stage(0));
		Assert.Equal("321", MenuLogic.instance.textLugCurrency.text);
		Assert.True(TestScene.Open(PanelID.MainMenu));
		Assert.True(Posted("PlaySound MX/GarageMusic/TitleIntroLoop"));
		Assert.True(Posted("PlaySound DX/FTUE/TitleScreen"));
		// With no remote values, max fuel is 5 with 30 minutes between refills.
		Assert.Equal(5, Inventory.maxFuel);
		Assert.Equal(30, Inventory.minutesBetweenFuelFills);
		Assert.False(MenuLogic.instance.sagaMap.enabled);
	}

	[Fact]
	public void BootTakesFuelFromSwrveAndShowsTheLoadScreenWithoutContent()
	{
		// Internet is switched off only during boot and put back in finally, since the setting is
		// static and shared with other tests.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			TestScene.Boot(Stage(3), true);
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		Assert.True(OtaLoadScreen.instance.gameObject.activeSelf);
		// The Swrve values are set after boot and take effect on the next menu load: 9 and 12
		// replace 5 and 30.
		ALVOVIA.Platforms.SwrveManager.SwrveManager.instance.SwrveResourceManager.SetResourceAttribute("Fuel", "max", "9");
		ALVOVIA.Platforms.SwrveManager.SwrveManager.instance.SwrveResourceManager.SetResourceAttribute("Fuel", "minutesBetweenRefills", "12");
		AssetBundleLoader.Instance.tutorialBundlesDownloaded = true;
		ReturnToMenu(MenuDestination.None);
		Assert.Equal(9, Inventory.maxFuel);
		Assert.Equal(12, Inventory.minutesBetweenFuelFills);
	}

	[Fact]
	public void BootOpensTheScreenOfTheDestination()
	{
		TestScene.Boot(Stage(4));
		ReturnToMenu(MenuDestination.Garage);
		// The Garage destination skips the start screen and stops the car's garage animation
		// sound.
		Assert.False(MenuLogic.instance.startScreen.activeSelf);
		Assert.True(TestScene.Open(PanelID.Garage) && TestScene.Open(PanelID.MainNav));
		Assert.True(Global.CurrentCarObject.activeSelf);
		Assert.True(Posted("StopSound SFX/Anims/Character_McQueen/Garage"));

		// Returning to the map after level 5 shows the upgrade reminder and saves that it was
		// shown.
		Global.lastLevelPlayed = 5;
		ReturnToMenu(MenuDestination.Map);
		Assert.True(TestScene.Open(PanelID.SagaMap) && TestScene.Open(PanelID.FTUE));
		Assert.True(MenuFTUEContainer.instance.levelFiveUpgradeCarFTUE.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("hasShownUpgradeReminder"));

		// The Upgrade destination opens the upgrades screen with the ToggleOn trigger and keeps
		// the title intro music instead of the garage loop.
		ReturnToMenu(MenuDestination.Upgrade);
		Assert.True(TestScene.Open(PanelID.GarageUpgrades));
		Assert.Contains("ToggleOn", MenuLogic.instance.garageAnimContainer.triggers);
		Assert.True(Posted("PlaySound MX/GarageMusic/TitleIntroLoop"));
		Assert.False(Posted("PlaySound MX/GarageMusic/GarageLoop"));
	}

	[Fact]
	public void BootOffersTheCarToUnlockBeforeAnyDestination()
	{
		// A car to unlock wins over the title screen and starts the garage loop.
		TestScene.Boot(() => { Stage(4)(); PlayerPrefs.SetString("carToUnlock", "Character_Cruz"); });
		Assert.True(TestScene.Open(PanelID.UnlockCar));
		Assert.False(TestScene.Open(PanelID.MainMenu));
		Assert.True(Posted("PlaySound MX/GarageMusic/GarageLoop"));
	}

	[Fact]
	public void FirstTapOnlyShowsTheAgeGate()
	{
		TestScene.Boot();
		MenuLogic.instance.TapToPlay();
		Assert.True(TestScene.Open(PanelID.AgeGate));
		Assert.False(TestScene.Open(PanelID.MainMenu));
		// Tapping before the age gate is answered loads no ad data.
		Assert.Empty(AdDataCSV.database);
	}

	[Fact]
	public void AgeGateStoresTheAgeAndInitialisesAds()
	{
		TestScene.Boot();
		// 12.9 is stored as 12, so the age is cut down, not rounded, and at 12 the age gate status
		// is failed.
		MenuLogic.instance.ageSlider.value = 12.9f;
		MenuLogic.instance.SetAge();
		Assert.Equal(12, PlayerPrefs.GetInt("age"));
		Assert.Equal(1, PlayerPrefs.GetInt("ShownAgeGate"));
		Assert.Equal("failed", SwrveComponent.Instance.SDK.UserProperties["age_gate.status"]);
		Assert.Equal(12, Cytera.MobileConnector.Ads.MCAdsBinding.GuestAge);
	}

	[Fact]
	public void TapAtStageZeroStartsTheIntroLevel()
	{
		TestScene.Boot(Stage(0));
		MenuLogic.instance.TapToPlay();
		Assert.NotEmpty(AdDataCSV.database);
		Assert.Equal(0, Global.CurrentLevelInfo.levelIndex);
		// Starting the intro level spends one fuel (5 to 4) and, after three seconds, has gone
		// through Interum to Tutorial_01.
		Assert.Equal(4, PlayerPrefs.GetInt("fuel"));
		Assert.True(Posted("PlaySound MX/GarageMusic/Transition") && Posted("PlaySound DX/FTUE/Screen1"));
		Engine.Run(3f);
		Assert.Equal(new[] { "MainMenu", "Interum", "Tutorial_01" }, Engine.LoadedScenes.ToArray());
	}

	[Theory]
	[InlineData(1, 0)]
	[InlineData(1, 1)]
	[InlineData(2, 0)]
	public void TapDuringTheTutorialOpensTheLockedMap(int stage, int upgradedSpeed)
	{
		TestScene.Boot(() => { Stage(stage)(); PlayerPrefs.SetInt("upgradedSpeedFTUEComplete", upgradedSpeed); });
		MenuLogic.instance.TapToPlay();
		Engine.Frame();
		Assert.True(TestScene.Open(PanelID.SagaMap));
		Assert.False(MenuLogic.instance.startScreen.activeSelf);
		Assert.False(MenuLogic.instance.garageButton.enabled);
		Assert.False(MenuLogic.instance.shopButton.enabled);
		// The welcome hand shows only at stage 1 before the speed upgrade is done; in every row
		// the garage and shop buttons are off.
		Assert.Equal(stage == 1 && upgradedSpeed == 0, MenuFTUEContainer.instance.welcomeFTUE.activeSelf);
	}

	[Fact]
	public void TapAfterTheTutorialShowsTheMap()
	{
		TestScene.Boot(Stage(3));
		MenuLogic.instance.TapToPlay();
		Assert.True(TestScene.Open(PanelID.SagaMap) && !TestScene.Open(PanelID.MainMenu));
		Assert.True(MenuLogic.instance.garageButton.enabled);
	}

	[Fact]
	public void TapOffersAnInstalledCarToUnlock()
	{
		TestScene.Boot(Stage(3));
		// Set after boot, so only the tap sees it; two frames pass before the unlock panel
		// replaces the map.
		PlayerPrefs.SetString("carToUnlock", "Character_DJ");
		MenuLogic.instance.TapToPlay();
		Engine.Frame();
		Engine.Frame();
		Assert.True(TestScene.Open(PanelID.UnlockCar));
		Assert.False(TestScene.Open(PanelID.SagaMap));
	}

	[Fact]
	public void BoostsToggleRefundAndLockInTheTutorial()
	{
		TestScene.Boot(Stage(4));
		MenuLogic menu = MenuLogic.instance;
		// Boost 1 sets the pickup multiplier and 2 the magnet, per the flags checked; removing the
		// magnet gives one magnet boost back.
		menu.AddBoost(1);
		menu.AddBoost(2);
		Assert.True(Global.hasPickupMultiplier && Global.hasMagnet);
		Assert.True(Posted("PlaySound DX/CarBoostSelect/SelectsBoost"));
		menu.RemoveBoost(2);
		Assert.False(Global.hasMagnet);
		Assert.Equal(1, Inventory.MagnetBoostCount());

		TestScene.Boot(Stage(3));
		// At stage 3 adding a boost turns the magnet button off, re-enables play and shows the
		// play hand.
		MissionDetails.instance.playButton.interactable = false;
		MenuLogic.instance.AddBoost(0);
		Assert.False(MissionDetails.instance.enableMagnetBoostButton.enabled);
		Assert.True(MissionDetails.instance.playButton.interactable);
		Assert.True(MenuFTUEContainer.instance.levelThreePlayFTUEHand.activeSelf);
	}

	[Fact]
	public void QuitRefundsUnusedBoosts()
	{
		TestScene.Boot(Stage(4));
		MenuLogic.instance.ToggleStartingBoost();
		MenuLogic.instance.AddBoost(1);
		// Quitting returns the starting boost and the pickup boost to the inventory and clears
		// both flags.
		Engine.Quit();
		Assert.Equal(1, PlayerPrefs.GetInt("nosBoosts"));
		Assert.Equal(1, PlayerPrefs.GetInt("pickupBoosts"));
		Assert.False(Global.hasStartingBoost || Global.hasPickupMultiplier);
	}

	[Theory]
	[InlineData(1, 1, 2, "DX/FTUE/Race2/Intro", "Tutorial_02")]
	[InlineData(2, 3, 4, "DX/PreRaceIntro/Ready", "RadiatorSprings")]
	public void StartLevelSpendsFuelAndMovesTheTutorialOn(int level, int stage, int nextStage, string voice, string scene)
	{
		TestScene.Boot(Stage(stage));
		Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(level);
		Global.CurrentLevelInfo.levelIndex = level;
		MenuLogic.instance.StartLevel();
		// Stage 1 moves to 2 and stage 3 to 4, each start spending one of the 5 fuel.
		Assert.Equal(nextStage, PlayerPrefs.GetInt("playedTutorial"));
		Assert.True(Posted("PlaySound " + voice));
		Assert.True(MenuLogic.instance.startedRace);
		Assert.Equal(4, PlayerPrefs.GetInt("fuel"));
		// After 1.2 seconds no new scene has loaded; two more seconds reach the level scene.
		Engine.Run(1.2f);
		Assert.Single(Engine.LoadedScenes);
		Engine.Run(2f);
		Assert.Equal(scene, Engine.ActiveScene);
	}

	[Fact]
	public void StandardRaceShowsTheDooberAndWithoutFuelNothingStarts()
	{
		TestScene.Boot(Stage(5, 0));
		Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(4);
		MenuLogic.instance.StartLevel();
		// With no fuel the doober shows, the race does not start and no scene loads or transition
		// music plays.
		Assert.True(FuelDoober.instance.doober.activeSelf);
		Assert.False(MenuLogic.instance.startedRace);
		Engine.Run(3f);
		Assert.Single(Engine.LoadedScenes);
		Assert.False(Posted("PlaySound MX/GarageMusic/Transition"));
	}

	[Fact]
	public void EndlessTestStartsFromTheFirstLevel()
	{
		TestScene.Boot(Stage(5));
		MenuLogic.instance.LoadEndlessTest();
		Assert.Equal(0, Global.CurrentLevelInfo.levelIndex);
		Engine.Run(3f);
		Assert.Equal(new[] { "MainMenu", "Interum", "Game_Endless" }, Engine.LoadedScenes.ToArray());
	}

	[Fact]
	public void FuelRefillsWithTimeUpToTheMaximum()
	{
		TestScene.Boot(() =>
		{
			Stage(5, 1)();
			// Trace: 65 minutes at 30 per fill add 2 to the saved 1, so 3 can be spent and then
			// none; the round-trip format keeps the time parseable across cultures.
			PlayerPrefs.SetString("lastFuelFillTime", DateTime.UtcNow.AddMinutes(-65).ToString("o", CultureInfo.InvariantCulture));
		});
		Assert.True(Inventory.SpendFuel(3));
		Assert.False(Inventory.SpendFuel(1));
		// Spending 322 of 321 lugnuts fails and leaves the balance unchanged.
		Assert.False(Inventory.SpendLugnuts(322, "x", "y"));
		Assert.Equal(321, Inventory.LugnutCount());
	}

	[Fact]
	public void TutorialStepsMoveTheHandsAndButtons()
	{
		TestScene.Boot(Stage(1));
		MenuLogic menu = MenuLogic.instance;
		MenuFTUEContainer hands = MenuFTUEContainer.instance;
		menu.TapToPlay();
		menu.GarageAndSagaMapFTUEStart();
		Assert.True(hands.switchToGarageFTUEHand.activeSelf && menu.garageButton.enabled);
		menu.SetCarArrowsVisible(true, true);
		// At stage 1 the left arrow stays hidden even when both arrows are asked for.
		Assert.False(menu.leftArrow.activeSelf);
		menu.OnSwitchedToGarage();
		Assert.False(hands.switchToGarageFTUEHand.activeSelf);
		Assert.True(hands.upgradeSpeedFTUEHand.activeSelf);

		// The handlers that follow act on the stage saved at the time of the call, so it is
		// rewritten between steps.
		PlayerPrefs.SetInt("playedTutorial", 2);
		menu.playButton.interactable = false;
		menu.OnClosedUpgradesFTUE();
		Assert.True(menu.playButton.interactable);
		Assert.True(Posted("PlaySound DX/FTUE/SagaMap"));
		PlayerPrefs.SetInt("playedTutorial", 4);
		menu.OnUpgradeButtonPushedFTUE();
		Assert.True(hands.playButtonFTUEHand.activeSelf);
		menu.OnSwitchedToGarage();
		Assert.True(Posted("PlaySound DX/Garage/WelcomeBack"));
	}

	[Fact]
	public void NavigationTogglesTheMenuParts()
	{
		TestScene.Boot(Stage(5));
		MenuLogic menu = MenuLogic.instance;
		menu.SetCarArrowsVisible(false, true);
		Assert.False(menu.leftArrow.activeSelf);
		Assert.True(menu.rightArrow.activeSelf);
		menu.ShowCurrencyBar(false);
		Assert.False(CurrencyBar.instance.gameObject.activeSelf);
		menu.DisableBottomArea();
		Assert.False(menu.playButton.gameObject.activeSelf || menu.bottomGradient.activeSelf);
		menu.EnableBottomArea();
		Assert.True(menu.bottomCarName.activeSelf);
		// ToUpgrades records the Upgrade destination; opening the upgrades screen switches the
		// input handler to its upgrade mode.
		TestScene.Find<ToUpgradesFromGameButton>().ToUpgrades();
		Assert.Equal(MenuDestination.Upgrade, Global.menuDestination);
		PanelManager.Instance.EnableScreen(PanelID.GarageUpgrades);
		Assert.True(InputHandler.instance.upgradeScreenMode);
		menu.ResetDials();
		Assert.True(menu.dials[0].activeSelf);
	}

	[Fact]
	public void ResetDataStartsAgainAsANewInstall()
	{
		TestScene.Boot(Stage(5));
		MenuLogic.instance.ResetData();
		Engine.Run(1f);
		Assert.Equal("MainMenu", Engine.ActiveScene);
		// After the reset and reload the lugnuts read 0 and a tap shows the age gate again, as on
		// a new install.
		Assert.Equal("0", MenuLogic.instance.textLugCurrency.text);
		MenuLogic.instance.TapToPlay();
		Assert.True(TestScene.Open(PanelID.AgeGate));
	}
}
