/*
 * Builds each scene's objects in code and registers the builders with Engine, so that loading a
 * scene by name runs its builder. Boot resets Engine to the save folder and registers "MainMenu",
 * "Interum" and a catch-all "*" builder. It then loads the splash builder, which creates the
 * persistent "Managers" object and the splash loader. BuildMenu creates the car prefabs and a
 * Canvas with one panel per PanelID value, and it sets every reference the menu scripts read,
 * handing parts of the work to BuildMissionDetails, BuildShop and BuildRewards. BuildMenu keeps
 * the car prefabs in a static field that BuildRace later reads, so a race scene needs the menu to
 * have been built first. Drive and Finish act on the car that BuildRace made the current player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

/// <summary>
/// Plays the engine's part for the main menu: builds the scenes' objects in code, as the engine
/// would load them, with the references the scripts read wired. "Splash" holds the managers that
/// last across scenes and loads "MainMenu"; "Interum" holds the InterimScene; any other scene is a
/// level's race scene.
/// </summary>
public static class MainMenuScene
{
	/// <summary>
	/// The order of these names matters. Index 0 is the car BuildRace falls back to, and CarArt
	/// leaves that car's sprite empty. The arrays of prefabs, blueprint sprites and car art all
	/// follow this order and length.
	/// </summary>
	public static readonly string[] CarNames = { "Character_McQueen", "Character_Cruz", "Character_JacksonStorm", "Character_DJ", "Character_Mater", "Character_RiverScott", "Character_Ramone", "Character_Louise", "Character_Broadside", "Character_APB" };

	/// <summary>The car prefabs the garage holds, kept for the race scenes.</summary>
	static Car[] carPrefabs;

	/// <summary>The content server's address: the copy of stubs/ota beside the build.</summary>
	public static string LocalOtaURL { get { return new Uri(Path.Combine(AppContext.BaseDirectory, "ota") + "/").AbsoluteUri; } }

	/// <summary>Starts the app: the given save folder, the splash scene, then frames until the
	/// main menu has started.</summary>
	public static void Boot(string dataPath, bool forceNoOTA, string otaURL)
	{
		// Resets Engine to the save folder before any scene is registered or loaded.
		Engine.Reset(dataPath);
		// A fixed seed makes UnityEngine.Random give the same sequence on every boot, so runs can
		// be repeated.
		UnityEngine.Random.InitState(1);
		Engine.RegisterScene("MainMenu", BuildMenu);
		Engine.RegisterScene("Interum", () => new GameObject("Interim").AddComponent<InterimScene>());
		// BuildRace reads carPrefabs, which only BuildMenu fills, so a level scene can only be
		// built after the menu has been built at least once.
		Engine.RegisterScene("*", BuildRace);
		// When no URL is given, LocalOtaURL is used: the "ota" folder beside the build as a file
		// URI. The "/" it appends makes the URI end in a slash.
		Engine.Load(() => BuildSplash(forceNoOTA, otaURL ?? LocalOtaURL));
		Engine.Frame();
		Engine.Frame();
	}

	static void BuildSplash(bool forceNoOTA, string otaURL)
	{
		GameObject managers = new GameObject("Managers");
		// Children of a DontDestroyOnLoad root persist along with it, so the engine audio groups
		// added below also outlive the splash scene.
		UnityEngine.Object.DontDestroyOnLoad(managers);

		AudioManager audio = managers.AddComponent<AudioManager>();
		audio.masterMixer = new AudioMixer();
		// Each snapshot is a fresh object that only gets a name, so the three can be told apart.
		audio.FTUESnapshots = Named(new AudioMixerSnapshot(), "FTUE");
		audio.MasterSnapshots = Named(new AudioMixerSnapshot(), "Master");
		audio.EORSnapshots = Named(new AudioMixerSnapshot(), "EOR");
		audio.McQueenComponent = Child("Engine_McQueen", managers).AddComponent<Fabric.GroupComponent>();
		audio.JacksonComponent = Child("Engine_Jackson", managers).AddComponent<Fabric.GroupComponent>();
		audio.CruzComponent = Child("Engine_Cruz", managers).AddComponent<Fabric.GroupComponent>();
		audio.PickupComponent = Child("Pickup", managers).AddComponent<Fabric.AudioComponent>();

		managers.AddComponent<MopubManager>().appID = "mainmenu-host";
		AssetBundleLoader loader = managers.AddComponent<AssetBundleLoader>();
		// The loader's two settings come straight from Boot's arguments.
		loader.forceNoOTA = forceNoOTA;
		loader.serverURL = otaURL;
		managers.AddComponent<LocManager>().ExtraSupportFont = Named(new Font(), "ExtraSupportFont");
		managers.AddComponent<SwrveInitialiser>();
		managers.AddComponent<ALVOVIA.Platforms.SwrveManager.SwrveManager>();
		managers.AddComponent<SwrveComponent>();
		managers.AddComponent<CarsIAPManager>();
		managers.AddComponent<RewardsManager>();

		// Unlike Managers, this object is not marked DontDestroyOnLoad, so it belongs only to the
		// splash scene.
		new GameObject("Splash").AddComponent<SplashScreenLoader>();
	}

	/// <summary>
	/// Builds the main menu scene. The order matters where one part reads another: the panels must
	/// exist before their contents are added, mapPanel and dailyRewardButton must exist before
	/// BuildMissionDetails, and each RectTransform must be added before it is cast or assigned.
	/// </summary>
	static void BuildMenu()
	{
		// Car prefabs, one per character, as the garage holds them.
		Car[] cars = new Car[CarNames.Length];
		for (int i = 0; i < CarNames.Length; i++)
		{
			GameObject prefab = new GameObject(CarNames[i]);
			// Each prefab is handed to Engine.MakePrefab right after it is created, before its
			// components are added.
			Engine.MakePrefab(prefab);
			prefab.AddComponent<Animator>();
			prefab.AddComponent<CarAnimAudio>();
			cars[i] = prefab.AddComponent<Car>();
			// BuildRace finds the prefab to copy by comparing this name with the selected car
			// object's name.
			cars[i].carPrefabName = CarNames[i];
		}

		// Finish, and Program's Locate and report, find this object by the name "Canvas".
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		Child("Camera_UI", canvas).AddComponent<Camera>().orthographic = true;

		// MenuLogic and Garage share an object; everything the menu reads is wired below.
		GameObject menuObject = Child("MenuLogic", canvas);
		// MenuLogic and Garage sit on the same object, and Program's OpenScreens skips this object
		// by its name.
		MenuLogic menu = menuObject.AddComponent<MenuLogic>();
		Garage garage = menuObject.AddComponent<Garage>();
		menuObject.AddComponent<GraphicRaycaster>();
		garage.cars = cars;
		// The static copy outlives the menu scene so that BuildRace can read it. Each BuildMenu
		// call replaces it.
		carPrefabs = cars;

		// Panels, in PanelID order.
		GameObject panelsObject = Child("Panels", canvas);
		PanelManager panelManager = panelsObject.AddComponent<PanelManager>();
		// Enum.GetNames returns the names ordered by value. Panel i therefore matches (PanelID)i
		// only when the values run 0, 1, 2 and so on. Every later panel[(int)PanelID.X] lookup
		// relies on this.
		string[] panelNames = Enum.GetNames(typeof(PanelID));
		panelManager.panels = new Panel[panelNames.Length];
		GameObject[] panel = new GameObject[panelNames.Length];
		for (int i = 0; i < panelNames.Length; i++)
		{
			// Only the MainMenu panel starts active; every other panel starts inactive.
			panel[i] = Child("Panel_" + panelNames[i], panelsObject, (PanelID)i == PanelID.MainMenu);
			panelManager.panels[i] = panel[i].AddComponent<Panel>();
		}

		// Title screen
		GameObject title = panel[(int)PanelID.MainMenu];
		menu.startScreen = title;
		// The title panel is both MenuLogic's start screen and Garage's start panel.
		garage.startPanel = title;
		Child("TapToPlay", title).AddComponent<Button>().onClick.AddListener(menu.TapToPlay);
		GameObject titlePfx = Child("TitlePFX", title);
		// "pfx" is set through Serialized because it is not a public field here; it points at the
		// Particles child of TitlePFX.
		Serialized(Child("TitleSplash", title).AddComponent<TitleSplashPFX>(), "pfx", Child("Particles", titlePfx));

		// Top bar (MainNav) and the currency bar
		GameObject nav = panel[(int)PanelID.MainNav];
		menu.textLugCurrency = Label("Txt_Lugnuts", nav);
		menu.textPremiumCurrency = Label("Txt_Gems", nav);
		menu.buyFuelButton = MakeButton("Btn_BuyFuel", nav);
		menu.buyCoinsButton = MakeButton("Btn_BuyCoins", nav);
		menu.optionsButton = MakeButton("Btn_Options", nav);
		menu.shopButton = MakeButton("Btn_Shop", nav);
		menu.garageButton = MakeButton("Btn_Garage", nav);
		// This is the Image that MakeButton added to the garage button.
		menu.garageButtonImage = menu.garageButton.GetComponent<Image>();
		Label("Txt_CoinDisplay", nav).gameObject.AddComponent<CoinDisplay>();
		Label("Txt_FuelMax", nav).gameObject.AddComponent<FuelMaxDisplay>();
		GameObject topBarObject = Child("TopBarSafeArea", nav);
		// The RectTransform is added before iPhoneXCompliance, which then finds it on the same
		// object.
		topBarObject.AddComponent<RectTransform>();
		iPhoneXCompliance topBar = topBarObject.AddComponent<iPhoneXCompliance>();
		topBar.isMaster = true;
		iPhoneXVignette vignette = Child("iPhoneXVignette", canvas).AddComponent<iPhoneXVignette>();
		vignette.landscapeVig = Child("LandscapeVig", vignette.gameObject);
		vignette.portraitVig = Child("PortraitVig", vignette.gameObject);
		GameObject currencyBar = Child("CurrencyBar", canvas);
		currencyBar.AddComponent<Animator>();
		currencyBar.AddComponent<CurrencyBar>();
		MakeButton("Btn_BuyGems", currencyBar).gameObject.AddComponent<ShopPanelNotifier>();

		// Garage screen: arrows, play, bottom row, dials
		GameObject garagePanel = panel[(int)PanelID.Garage];
		garage.garagePanel = garagePanel;
		menu.leftArrow = MakeButton("Btn_LeftArrow", garagePanel).gameObject;
		menu.rightArrow = MakeButton("Btn_RightArrow", garagePanel).gameObject;
		menu.playButton = MakeButton("Btn_Play", garagePanel);
		menu.bottomGradient = Child("BottomGradient", garagePanel);
		menu.bottomCarName = Child("BottomCarName", garagePanel);
		menu.garageAnimContainer = Child("GarageAnimContainer", garagePanel).AddComponent<Animator>();
		// The list order is starting boost, multiplier, magnet.
		menu.powerUpButtons = new List<Button> { MakeButton("Btn_StartingBoost", garagePanel), MakeButton("Btn_Multiplier", garagePanel), MakeButton("Btn_Magnet", garagePanel) };
		UnlockCarWithGems gems = MakeButton("Btn_UnlockWithGems", garagePanel).gameObject.AddComponent<UnlockCarWithGems>();
		gems.price = Label("Txt_Price", gems.gameObject);
		gems.lockedObject = Child("Lock", gems.gameObject);
		Child("GarageScreenToggle", garagePanel).AddComponent<ToUpgradesFromGameButton>();

		// Upgrades screen with its dials
		GameObject upgradesPanel = panel[(int)PanelID.GarageUpgrades];
		upgradesPanel.AddComponent<UpgradesCameraSwitcher>();
		menu.dials = new GameObject[3];
		// The dials are made in this order, and each is named after its type, for example
		// "Dial_Speed".
		DialType[] dialTypes = { DialType.Speed, DialType.Accel, DialType.Special };
		for (int i = 0; i < 3; i++)
		{
			menu.dials[i] = Child("Dial_" + dialTypes[i], upgradesPanel);
			menu.dials[i].AddComponent<Image>();
			menu.dials[i].AddComponent<DialFill>().dialType = dialTypes[i];
		}
		CarUpgrades upgrades = Child("CarUpgrades", upgradesPanel).AddComponent<CarUpgrades>();
		upgrades.levelStars = new GameObject[] { Child("Star1", upgrades.gameObject), Child("Star2", upgrades.gameObject), Child("Star3", upgrades.gameObject) };
		upgrades.textCarName = Label("Txt_CarName", upgrades.gameObject);
		upgrades.buttonUpgradeSpeed = UpgradeButton("Btn_UpgradeSpeed", upgrades.gameObject);
		upgrades.buttonUpgradeAccel = UpgradeButton("Btn_UpgradeAccel", upgrades.gameObject);
		upgrades.buttonUpgradeBoost = UpgradeButton("Btn_UpgradeBoost", upgrades.gameObject);
		upgrades.buttonLevelUp = MakeButton("Btn_LevelUp", upgrades.gameObject);
		upgrades.textBlueprintCountA = Label("Txt_BlueprintCount", upgrades.gameObject);
		upgrades.textBlueprintCountB = Label("Txt_BlueprintsNeeded", upgrades.gameObject);
		upgrades.skinsButton = MakeButton("Btn_Skins", upgrades.gameObject);
		upgrades.closeButton = MakeButton("Btn_Close", upgrades.gameObject);
		upgrades.bpIcons = new Image[] { Child("BP1", upgrades.gameObject).AddComponent<Image>(), Child("BP2", upgrades.gameObject).AddComponent<Image>(), Child("BP3", upgrades.gameObject).AddComponent<Image>() };
		// These are the same three objects that carry the bpIcons images, so enabling one also
		// shows its icon.
		upgrades.bpIconsToEnable = new GameObject[] { upgrades.bpIcons[0].gameObject, upgrades.bpIcons[1].gameObject, upgrades.bpIcons[2].gameObject };
		// There is one 64-pixel blank sprite per car, in CarNames order, named "BP_" followed by
		// the car name.
		upgrades.bpSprites = new BlueprintSprite[CarNames.Length];
		for (int i = 0; i < CarNames.Length; i++)
		{
			upgrades.bpSprites[i] = new BlueprintSprite();
			upgrades.bpSprites[i].carName = CarNames[i];
			upgrades.bpSprites[i].blueprintSprite = BlankSprite("BP_" + CarNames[i], 64);
		}

		// Tutorial container with its hands
		GameObject ftue = panel[(int)PanelID.FTUE];
		menu.ftueContainer = ftue;
		MenuFTUEContainer hands = ftue.AddComponent<MenuFTUEContainer>();
		// Every public GameObject field of MenuFTUEContainer gets an inactive child with an
		// Animator, named after the field. Fields of other types are left unset, and a new
		// GameObject field is wired with no change here.
		foreach (FieldInfo f in typeof(MenuFTUEContainer).GetFields())
		{
			if (f.FieldType == typeof(GameObject))
			{
				GameObject hand = Child(f.Name, ftue, false);
				hand.AddComponent<Animator>();
				f.SetValue(hands, hand);
			}
		}

		// Age gate
		GameObject ageGate = panel[(int)PanelID.AgeGate];
		menu.ageSlider = Child("AgeSlider", ageGate).AddComponent<Slider>();
		// The slider reaches at most 99 and starts at 13. Program sets this value before calling
		// SetAge when a press carries one value.
		menu.ageSlider.maxValue = 99;
		menu.ageSlider.value = 13;
		Child("Btn_Confirm", ageGate).AddComponent<Button>().onClick.AddListener(menu.SetAge);

		// Saga map: a scroll view whose content holds the map, with its art and level nodes
		GameObject mapPanel = panel[(int)PanelID.SagaMap];
		ScrollRect scroll = Child("ScrollView", mapPanel).AddComponent<ScrollRect>();
		menu.sagaMap = scroll;
		menu.ftueUnpressableButtonDarkenAmount = 0.3f;
		GameObject viewport = Child("Viewport", scroll.gameObject);
		GameObject content = Child("Content", viewport);
		content.AddComponent<RectTransform>();
		// The cast only works because RectTransform was added on the line above, replacing the
		// plain Transform.
		scroll.content = (RectTransform)content.transform;
		GameObject map = Child("Map", content);
		map.AddComponent<RectTransform>();
		GameObject art = Child("SagaArt", map);
		art.AddComponent<SagaArt>();
		GameObject nodes = Child("Nodes", map);
		// Twelve LOC children sit under Map, not under Nodes, 300 apart on y: LOC_1 is at 0 and
		// LOC_12 at 3300.
		for (int i = 0; i < 12; i++)
			Child("LOC_" + (i + 1), map).transform.localPosition = new Vector3(0, 300 * i, 0);
		SagaNodesManager saga = nodes.AddComponent<SagaNodesManager>();
		// The saga manager is given the level-button prefab it spawns, which LevelButtonPrefab
		// builds.
		saga.missionPlaceholderButton = LevelButtonPrefab();
		saga.audioOnClick = "SFX/UI/SagaMap/SelectLevel";
		saga.moreStarsRequiredPanel = Child("MoreStarsRequired", mapPanel, false);
		saga.ftueScrollPosition = AnimationCurve.Linear(0, 0, 1, 1);
		// These two fields are set by name through reflection. scrollRectToSnap is the same
		// ScrollRect that menu.sagaMap holds.
		Serialized(saga, "scrollRectToSnap", scroll);
		Serialized(saga, "curveToFollow", AnimationCurve.Linear(0, 0, 1, 1));
		menu.allLevelsCompletePopup = Child("AllLevelsCompletePopup", mapPanel, false);
		menu.allLevelsCompletePopup.AddComponent<SagaNodeManagerNotifier>();
		menu.thanksForPlayingMessage = Child("ThanksForPlaying", mapPanel, false);
		menu.quitConfirmation = Child("QuitConfirmation", mapPanel, false);
		Label("Txt_Stars", mapPanel).gameObject.AddComponent<StarCountText>();
		SagaMapDownloadingText downloading = Child("DownloadingText", mapPanel).AddComponent<SagaMapDownloadingText>();
		downloading.percentText = Label("Txt_Percent", downloading.gameObject);
		// The only exclusion object is the inactive "more stars required" panel made above.
		downloading.exclusionObjects = new GameObject[] { saga.moreStarsRequiredPanel };
		GameObject dailyRewardButton = MakeButton("Btn_DailyReward", mapPanel).gameObject;

		// Level details and the pre-race garage
		MissionDetails details = Child("MissionDetails", canvas, false).AddComponent<MissionDetails>();
		menu.missionDetails = details;
		BuildMissionDetails(details, mapPanel, dailyRewardButton);

		// Unlock and level-up moments
		GameObject unlockCar = panel[(int)PanelID.UnlockCar];
		UnlockCarMoment moment = unlockCar.AddComponent<UnlockCarMoment>();
		moment.carName = Label("Txt_CarName", unlockCar);
		moment.container = Child("Container", unlockCar);
		GameObject levelUpPanel = panel[(int)PanelID.UnlockLvlUp];
		UnlockLevelUp levelUp = levelUpPanel.AddComponent<UnlockLevelUp>();
		levelUp.carName = Label("Txt_CarName", levelUpPanel);
		levelUp.levelledUpText = Child("Txt_LevelledUp", levelUpPanel, false);
		levelUp.unlockedText = Child("Txt_Unlocked", levelUpPanel, false);
		GameObject carPicture = Child("CarPicture", levelUpPanel);
		carPicture.AddComponent<Image>();
		// Portrait sprites come from CarArt, with the first car's sprite left null.
		carPicture.AddComponent<CharacterArtSwap>().carSprites = CarArt("Portrait_", true);

		// OTA popup and load screen
		GameObject otaPanel = panel[(int)PanelID.OTAPopup];
		OTAPopup popup = otaPanel.AddComponent<OTAPopup>();
		// The popup child starts inactive while the OTA panel object itself follows the panel rule
		// above.
		popup.popup = Child("Popup", otaPanel, false);
		popup.messageText = Label("Txt_Message", popup.popup);
		// The load screen starts inactive and is handed to MenuLogic.
		OtaLoadScreen loadScreen = Child("OtaLoadScreen", canvas, false).AddComponent<OtaLoadScreen>();
		loadScreen.loadingText = Label("Txt_Loading", loadScreen.gameObject);
		menu.otaLoadScreen = loadScreen;

		// Options: links and OTA switches
		GameObject options = Child("Options", canvas, false);
		URLOpener links = options.AddComponent<URLOpener>();
		links.url_privacy = "https://example.com/privacy";
		links.url_eula = "https://example.com/eula";
		links.url_moreNick = "https://example.com/more";
		links.url_seeTheMovie = "https://example.com/movie";
		MakeButton("Btn_Support", options).gameObject.AddComponent<URLOpen>().urlToOpen = "https://example.com/support";
		Child("Btn_ClearOTACache", options).AddComponent<ClearOTACacheButton>();
		Child("Btn_ToggleOTA", options).AddComponent<ToggleOTALocalLevels>().buttonText = Label("Txt_Toggle", options);
		UIToggleManager tabs = Child("Tabs", options).AddComponent<UIToggleManager>();
		string[] tabNames = { "Settings", "Credits" };
		for (int i = 0; i < tabNames.Length; i++)
		{
			UIToggleButton tab = Child("Tab_" + tabNames[i], tabs.gameObject).AddComponent<UIToggleButton>();
			tab.anim = tab.gameObject.AddComponent<Animator>();
			// Each tab's screen is a child of Options named after the tab, for example
			// "SettingsScreen", and is set through a non-public field.
			Serialized(tab, "screenGameOject", Child(tabNames[i] + "Screen", options));
			// The first tab, Settings, is the default.
			if (i == 0)
				tabs.defaultToggleButton = tab;
		}

		BuildShop(canvas);
		BuildRewards(canvas);

		// Garage dressing, fuel doober and input
		GameObject garageScreen = new GameObject("GarageScreenContainer");
		GarageScreenContainer effects = garageScreen.AddComponent<GarageScreenContainer>();
		effects.levelUpParticles = Child("LevelUpParticles", garageScreen, false);
		effects.unlockPFX = Child("UnlockPFX", garageScreen, false);
		effects.upgradeSpeedFX = Child("UpgradeSpeedFX", garageScreen, false);
		effects.upgradeAccelFX = Child("UpgradeAccelFX", garageScreen, false);
		effects.upgradeAbilityFX = Child("UpgradeAbilityFX", garageScreen, false);
		FuelDoober doober = new GameObject("FuelDoober").AddComponent<FuelDoober>();
		// The doober child starts inactive and carries the Animator and the cost label.
		doober.doober = Child("Doober", doober.gameObject, false);
		doober.doober.AddComponent<Animator>();
		doober.fuelCostText = Label("Txt_FuelCost", doober.doober);
		new GameObject("InputHandler").AddComponent<InputHandler>();
	}

	/// <summary>
	/// Fills MissionDetails: an inactive race panel, an inactive boss panel, and an active pre-race
	/// group with play, close, back and boost buttons.
	/// </summary>
	static void BuildMissionDetails(MissionDetails details, GameObject mapPanel, GameObject dailyRewardButton)
	{
		GameObject root = details.gameObject;
		details.sagaMap = mapPanel;
		details.dailyRewardButton = dailyRewardButton;
		details.racePanel = Child("RacePanel", root, false);
		// Labels appends 1 to 3, giving Txt_RaceTarget1, Txt_RaceTarget2 and Txt_RaceTarget3.
		details.raceTargetLabels = Labels("Txt_RaceTarget", details.racePanel, 3);
		details.raceRewardLabels = Labels("Txt_RaceReward", details.racePanel, 3);
		details.raceHeaderLabel = Label("Txt_Header", details.racePanel);
		details.raceObjectiveLabel = Label("Txt_Objective", details.racePanel);
		details.raceSubObjectiveLabel = Label("Txt_SubObjective", details.racePanel);
		details.progressSlider = Child("Progress", details.racePanel).AddComponent<Slider>();
		details.progressNodes = Animators("Node", details.racePanel, 3);
		details.bossPanel = Child("BossPanel", root, false);
		details.bossTargetLabels = Labels("Txt_BossTarget", details.bossPanel, 3);
		details.bossRewardLabels = Labels("Txt_BossReward", details.bossPanel, 3);
		details.bossObjectiveLabel = Label("Txt_BossObjective", details.bossPanel);
		details.bossNameText = Label("Txt_BossName", details.bossPanel);
		details.bossProgressNodes = Animators("BossNode", details.bossPanel, 3);
		details.bossRaceSeconds = new GameObject[] { Child("Seconds1", details.bossPanel), Child("Seconds2", details.bossPanel), Child("Seconds3", details.bossPanel) };
		GameObject bossPicture = Child("BossPicture", details.bossPanel);
		bossPicture.AddComponent<RawImage>();
		CharacterTextureSwap bossArt = bossPicture.AddComponent<CharacterTextureSwap>();
		bossArt.checksEnemyCar = true;
		// Boss art uses textures, one 64x64 texture per car named "Boss_" followed by the car
		// name.
		bossArt.carSprites = CarArt("Boss_", false);

		GameObject preRace = Child("PreRace", root);
		details.playButton = MakeButton("Btn_Play", preRace);
		details.closeButton = MakeButton("Btn_Close", preRace);
		details.backButton = MakeButton("Btn_Back", preRace);
		details.boostsGroup = Child("Boosts", preRace);
		details.boostsGroupDisabled = Child("BoostsDisabled", preRace, false);
		details.enableSpeedBoostButton = MakeButton("Btn_EnableStartingBoost", details.boostsGroup);
		details.enableMultiplierBoostButton = MakeButton("Btn_EnableMultiplier", details.boostsGroup);
		details.enableMagnetBoostButton = MakeButton("Btn_EnableMagnet", details.boostsGroup);
		details.disableSpeedBoostButton = MakeButton("Btn_DisableStartingBoost", details.boostsGroup);
		details.disableMultiplierBoostButton = MakeButton("Btn_DisableMultiplier", details.boostsGroup);
		details.disableMagnetBoostButton = MakeButton("Btn_DisableMagnet", details.boostsGroup);
		// The dials are an empty array, not null, so code that loops over them finds nothing.
		details.dials = new GameObject[0];
		details.changeCarButtons = new GameObject[] { MakeButton("Btn_PrevCar", preRace).gameObject, MakeButton("Btn_NextCar", preRace).gameObject };
		details.fuelDoober = Child("FuelDooberAnchor", preRace).transform;
		// StartButton gets a Button but, unlike MakeButton's buttons, no Image or Animator.
		Child("StartButton", preRace).AddComponent<Button>().gameObject.AddComponent<LockedStartButton>();
	}

	/// <summary>A picture of each car: a texture, or a sprite (McQueen's sprite is left empty, so
	/// CharacterArtSwap takes it from the "uisprites" bundle).</summary>
	static CarSprite[] CarArt(string prefix, bool sprites)
	{
		// With sprites false, each car gets a 64x64 texture named prefix plus car name. With
		// sprites true, index 0 keeps a null sprite and every other car gets a blank sprite, so
		// CarArt("Portrait_", true)[1] holds a sprite named "Portrait_" + CarNames[1].
		CarSprite[] art = new CarSprite[CarNames.Length];
		for (int i = 0; i < CarNames.Length; i++)
		{
			art[i] = new CarSprite();
			art[i].carName = CarNames[i];
			if (!sprites)
				art[i].texture = Named(new Texture2D(64, 64), prefix + CarNames[i]);
			else if (i > 0)
				art[i].carSprite = BlankSprite(prefix + CarNames[i], 64);
		}
		return art;
	}

	/// <summary>A level's race scene, as the engine loads it: the player's car (the car selected
	/// in the garage), its speedo, and the results screen, off until the race ends. The race
	/// itself is not in this project: Drive and Finish stand in for it.</summary>
	static void BuildRace()
	{
		// The car object's name is the car's prefab name; the first car when none was shown.
		string carName = ReferenceEquals(Global.CurrentCarObject, null) ? CarNames[0] : Global.CurrentCarObject.name;
		// This needs carPrefabs from an earlier BuildMenu call, and a prefab whose carPrefabName
		// equals carName.
		Car car = UnityEngine.Object.Instantiate(Array.Find(carPrefabs, c => c.carPrefabName == carName));
		// The name is reset to carName so that it matches the prefab name rather than any name
		// Instantiate gave the copy.
		car.name = carName;
		car.gameObject.AddComponent<Driver>();
		// Drive and Finish read the car through Car.currentPlayer.
		Car.currentPlayer = car;

		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		SpeedoController speedo = Child("Speedo", canvas).AddComponent<SpeedoController>();
		speedo.needleParent = Child("Needle", speedo.gameObject).transform;
		speedo.txtSpeed = Label("Txt_Speed", speedo.gameObject);
		speedo.txtMeasureType = Label("Txt_MeasureType", speedo.gameObject);
		// Results starts inactive; Finish activates it.
		GameObject results = Child("Results", canvas, false);
		Child("Confetti", results).AddComponent<Confetti>();
		MakeButton("Btn_ClaimRewards", results).gameObject.AddComponent<ClaimRewardsButton>();
		Button continueButton = MakeButton("Btn_Continue", results);
		continueButton.gameObject.AddComponent<ContinueWithCurrencyButton>().buttonText = Label("Txt_Continue", continueButton.gameObject);
	}

	/// <summary>Stands in for the race: the player's car drives at this speed (m/s) each frame.</summary>
	public static void Drive(float metresPerSecond)
	{
		// This needs a race scene built by BuildRace. The speed stays in effect on every frame
		// until it is changed.
		Car.currentPlayer.GetComponent<Driver>().speed = metresPerSecond;
	}

	/// <summary>Stands in for the race's end: the car's milestone score, then the results screen.</summary>
	public static void Finish(float score)
	{
		Car.currentPlayer.milestoneScore = score;
		// This finds Results under the race Canvas by path; Transform.Find also reaches inactive
		// children, so the hidden screen is found.
		GameObject.Find("Canvas").transform.Find("Results").gameObject.SetActive(true);
	}

	/// <summary>Moves the car along x at its speed, as the race drives it.</summary>
	public class Driver : MonoBehaviour
	{
		/// <summary>
		/// The speed is in units per second. For example, 20 at a 0.02 s frame moves the car 0.4
		/// along x.
		/// </summary>
		public float speed;

		void Update()
		{
			// Scaling by deltaTime keeps the distance per second the same whatever the frame rate.
			transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
		}
	}

	/// <summary>The level-button prefab the saga map spawns, with the children LevelButton finds
	/// by name.</summary>
	static GameObject LevelButtonPrefab()
	{
		// LevelButton finds several of these children by name, so the names and the nesting, with
		// Img_Outline under Node, must stay as they are.
		GameObject prefab = new GameObject("LevelButton", typeof(RectTransform));
		Engine.MakePrefab(prefab);
		prefab.AddComponent<Image>();
		prefab.AddComponent<Button>();
		Animator animator = prefab.AddComponent<Animator>();
		LevelButton button = prefab.AddComponent<LevelButton>();
		button.animator = animator;
		Label("Txt_SagaNumber", prefab);
		Child("Img_Outline", Child("Node", prefab)).AddComponent<Image>();
		Child("Icn_Lock", prefab).AddComponent<Image>();
		button.circleImage = Child("Circle", prefab).AddComponent<Image>();
		// The three stars and the star gate start inactive.
		button.starImage_1 = Child("Star1", prefab, false).AddComponent<Image>();
		button.starImage_2 = Child("Star2", prefab, false).AddComponent<Image>();
		button.starImage_3 = Child("Star3", prefab, false).AddComponent<Image>();
		button.bossImage = Child("BossPortrait", prefab).AddComponent<Image>();
		button.starGate = Child("StarGate", prefab, false);
		button.starGateNumber = Label("Txt_StarGate", button.starGate);
		button.onUnlockParticles = Child("UnlockParticles", prefab, false);
		button.completeColor = new Color(1f, 0.8f, 0.2f);
		button.starColor = new Color(1f, 0.9f, 0f);
		return prefab;
	}

	/// <summary>
	/// Builds the inactive shop. Only the packs screen starts active among its three screens, and
	/// each of the two deals gets its bundle id, texts and images.
	/// </summary>
	static void BuildShop(GameObject canvas)
	{
		GameObject shopObject = Child("Shop", canvas, false);
		ShopPanel shop = shopObject.AddComponent<ShopPanel>();
		shop.packsScreenContainer = Child("PacksScreen", shopObject);
		shop.gemsScreenContainer = Child("GemsScreen", shopObject, false);
		shop.coinsScreenContainer = Child("CoinsScreen", shopObject, false);
		shop.packsTab = Child("PacksTab", shopObject);
		string[] slots = { "StarterPack", "MegaPack" };
		shop.deals = new ShopDeal[slots.Length];
		for (int i = 0; i < slots.Length; i++)
		{
			ShopDeal deal = Child("Deal_" + slots[i], shop.packsScreenContainer).AddComponent<ShopDeal>();
			deal.bundleId = slots[i];
			// The deal's container is its own object.
			deal.container = deal.gameObject;
			deal.costText = Label("Txt_Cost", deal.gameObject);
			deal.nameText = Label("Txt_Name", deal.gameObject);
			deal.contentsText = Label("Txt_Contents", deal.gameObject);
			deal.contentsText.font = Named(new Font(), "DefaultFont");
			deal.image1 = Child("Image1", deal.gameObject).AddComponent<Image>();
			deal.image2 = Child("Image2", deal.gameObject).AddComponent<Image>();
			shop.deals[i] = deal;
		}
		shop.verifyingPanel = Child("Verifying", shopObject, false);
		shop.purchaseSuccessfulPanel = Child("PurchaseSuccessful", shopObject, false);
		shop.purchaseFailedPanel = Child("PurchaseFailed", shopObject, false);
		shop.confirmationPanel = Child("Confirmation", shopObject, false);
		shop.packPurchasePopup = Child("PackPurchasePopup", shopObject, false);
		shop.blueprintsContainer = Child("Blueprints", shop.packPurchasePopup);
		shop.blueprintImages = new Image[] { Child("BP1", shop.blueprintsContainer, false).AddComponent<Image>(), Child("BP2", shop.blueprintsContainer, false).AddComponent<Image>() };
		shop.blueprintAmountLabels = new Text[] { Label("Txt_BP1", shop.blueprintImages[0].gameObject), Label("Txt_BP2", shop.blueprintImages[1].gameObject) };
		shop.gemsContainer = Child("Gems", shop.packPurchasePopup, false);
		shop.gemsAmountLabel = Label("Txt_Gems", shop.gemsContainer);
		shop.coinsContainer = Child("Coins", shop.packPurchasePopup, false);
		shop.coinsAmountLabel = Label("Txt_Coins", shop.coinsContainer);
		shop.powerupsContainer = Child("Powerups", shop.packPurchasePopup, false);
		shop.powerupMagnet = Child("Magnet", shop.powerupsContainer);
		shop.powerupBoost = Child("Boost", shop.powerupsContainer);
		shop.powerupPickup = Child("Pickup", shop.powerupsContainer);
		// Every public Sprite field of ShopPanel gets a 64-pixel blank sprite named after the
		// field, so no sprite field is left null.
		foreach (FieldInfo f in typeof(ShopPanel).GetFields())
		{
			if (f.FieldType == typeof(Sprite))
				f.SetValue(shop, BlankSprite(f.Name, 64));
		}
	}

	static void BuildRewards(GameObject canvas)
	{
		GameObject panelObject = Child("DailyRewards", canvas, false);
		RewardPanel rewards = panelObject.AddComponent<RewardPanel>();
		// Seven reward boxes, Box1 to Box7, each with a DailyRewardBox.
		rewards.drBoxes = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			rewards.drBoxes[i] = Child("Box" + (i + 1), panelObject);
			DailyRewardBox box = rewards.drBoxes[i].AddComponent<DailyRewardBox>();
			box.amountText = Label("Txt_Amount", rewards.drBoxes[i]);
			box.icon = Child("Icon", rewards.drBoxes[i]).AddComponent<Image>();
			// Each box's public Sprite fields get 32-pixel blank sprites named after the field.
			foreach (FieldInfo f in typeof(DailyRewardBox).GetFields())
			{
				if (f.FieldType == typeof(Sprite))
					f.SetValue(box, BlankSprite(f.Name, 32));
			}
		}
		rewards.claimRewardButton = MakeButton("Btn_Claim", panelObject).gameObject;
	}

	static Button UpgradeButton(string name, GameObject parent)
	{
		Button button = MakeButton(name, parent);
		// The cost label sits two layers deep: UpgradeButtonLayout, then UpgradeCostLayout, then
		// Txt_UpgradeCost.
		Label("Txt_UpgradeCost", Child("UpgradeCostLayout", Child("UpgradeButtonLayout", button.gameObject)));
		// The FX particle child starts inactive.
		Child("FX", button.gameObject, false).AddComponent<ParticleSystem>();
		return button;
	}

	public static GameObject Child(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the new object's local values, so it starts at its parent's origin.
		go.transform.SetParent(parent.transform, false);
		// Parenting happens first, then deactivation, so an inactive child has activeSelf false
		// while its parent keeps its own state.
		if (!active)
			go.SetActive(false);
		return go;
	}

	static Text Label(string name, GameObject parent)
	{
		return Child(name, parent).AddComponent<Text>();
	}

	/// <summary>
	/// Suffixes count from 1: count 3 gives name1, name2 and name3.
	/// </summary>
	static Text[] Labels(string name, GameObject parent, int count)
	{
		Text[] labels = new Text[count];
		for (int i = 0; i < count; i++)
			labels[i] = Label(name + (i + 1), parent);
		return labels;
	}

	static Animator[] Animators(string name, GameObject parent, int count)
	{
		Animator[] animators = new Animator[count];
		for (int i = 0; i < count; i++)
			animators[i] = Child(name + (i + 1), parent).AddComponent<Animator>();
		return animators;
	}

	/// <summary>
	/// Every button gets a light grey Image and an Animator besides its Button. Program refuses a
	/// press on a Button that is not interactable or not enabled.
	/// </summary>
	static Button MakeButton(string name, GameObject parent)
	{
		GameObject go = Child(name, parent);
		go.AddComponent<Image>().color = new Color(0.9f, 0.9f, 0.9f);
		go.AddComponent<Animator>();
		return go.AddComponent<Button>();
	}

	/// <summary>A blank square sprite standing in for art.</summary>
	static Sprite BlankSprite(string name, int size)
	{
		// The rect covers the whole texture and the pivot is its centre.
		return Named(Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f)), name);
	}

	/// <summary>
	/// Returns the same object so that naming can be chained inside an expression.
	/// </summary>
	static T Named<T>(T obj, string name) where T : UnityEngine.Object
	{
		obj.name = name;
		return obj;
	}

	/// <summary>Sets a private [SerializeField], as the engine does when it loads a scene.</summary>
	public static void Serialized(object target, string field, object value)
	{
		// The field name must match exactly. GetField searches public and non-public instance
		// fields of the target's own type, but not private fields of its base classes. When no
		// field matches, GetField returns null and the SetValue call throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
