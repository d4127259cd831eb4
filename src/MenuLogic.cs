using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Fabric;
using ALVOVIA.Platforms.SwrveManager;
using System.Linq;
using ALVOVIA.Platforms.SwrveManager.Analytics;

public class MenuLogic : MonoBehaviour
{
    private const string playerPrefsKeyShowAgeGate = "ShownAgeGate";

    private class PowerUpUIButton
    {
        public Button button;
        public Color selectedColor;
        public Color deselectedColor;
        public int cost;

        public PowerUpUIButton(Button b, Color selected, Color deselected, int a_cost)
        {
            this.button = b;
            this.selectedColor = selected;
            this.deselectedColor = deselected;
            this.cost = a_cost;
        }
    }

    [Header("Start Screen")]
    public GameObject startScreen;

    public MissionDetails missionDetails;

    [Header("Art Settings")]
    public Texture cubeMap;

    [Header("Currency Text UI")]
    // References
    public Text textLugCurrency;
    public Text textPremiumCurrency;

    [Header("Car Select Arrows")]
    // References
    public GameObject leftArrow;
    public GameObject rightArrow;
    [System.NonSerialized]
    public Button leftArrowButton;
    [System.NonSerialized]
    public Button rightArrowButton;
    private bool carArrowsHidden = false;

    [Header("Navigation Bar")]
    // References
    public Button buyFuelButton;
    public Button buyCoinsButton;
    Color defaultBuyFuelColour;
    Color defaultBuyCoinsColour;

    [Header("Saga Map Buttons")]
    //References
    public Button optionsButton;
    public Button shopButton;
    public Button garageButton;
    public Image garageButtonImage;
    Color defaultGarageColour;

    [Header("Garage Bottom Row")]
    // References
    public Button playButton;
    [HideInInspector]
    public Color playButtonDefaultColour;
    public GameObject bottomGradient;
    public GameObject bottomCarName;
    public Animator garageAnimContainer;

    [Header("Power Up UI Buttons")]
    public List<Button> powerUpButtons = new List<Button>();
    List<PowerUpUIButton> PowerUpUIButtons = new List<PowerUpUIButton>();

    [Header("FTUE")]
    [Range(0, 1)]
    public float ftueUnpressableButtonDarkenAmount;
    public Slider ageSlider;
    public GameObject ftueContainer;

    [Header("OTA Load Screen")]
    public OtaLoadScreen otaLoadScreen;

    [Header("Saga Map")]
    public ScrollRect sagaMap;

    [Header("All Levels Complete")]
    public GameObject allLevelsCompletePopup;
    public GameObject thanksForPlayingMessage;

    [Header("Quit Confirmation")]
    public GameObject quitConfirmation;

    // Internal
    [HideInInspector]
    public Car currentCar;
    public GraphicRaycaster graphicRaycaster = null;
    public Camera uiCam = null;
    
    public CarStats carStats;
    private int totalPowerUpCost = 0;
    private bool usingPowerup = false;
    public static MenuLogic instance = null;
    [HideInInspector]
    public bool startedRace = false;
    public GameObject[] dials;

    #region MonoBehaviour
    void Awake()
    {
        defaultBuyFuelColour = this.buyFuelButton.GetComponent<Image>().color;
        defaultBuyCoinsColour = this.buyCoinsButton.GetComponent<Image>().color;

        playButtonDefaultColour = this.playButton.GetComponent<Image>().color;

        defaultGarageColour = this.garageButton.GetComponent<Image>().color;

        graphicRaycaster = GetComponent<GraphicRaycaster>();
        uiCam = transform.parent.Find("Camera_UI").GetComponent<Camera>();

        leftArrowButton = leftArrow.GetComponent<Button>();
        rightArrowButton = rightArrow.GetComponent<Button>();

        PowerUpUIButtons.Clear();
        for (int i = 0; i < powerUpButtons.Count; i++)
        {
            // Entries are paired by index: powerUpButtons[i] takes Global.powerupCosts[i], so the
            // cost array must be at least as long as the button list or this throws. Selected and
            // deselected colours are taken from each button's pressed and normal tint.
            PowerUpUIButtons.Add(new PowerUpUIButton(powerUpButtons[i], powerUpButtons[i].colors.pressedColor, powerUpButtons[i].colors.normalColor, Global.powerupCosts[i]));
        }

        // The menu can be reached from a paused race, so time is reset to normal speed before
        // anything animates.
        Time.timeScale = 1.0f;
        instance = this;
        MissionDetails.instance = this.missionDetails;
        // -1 marks "no level chosen" until a level is picked from the map or the intro level is
        // forced.
        Global.CurrentLevelInfo.levelIndex = -1; // reset level index

        if (ftueContainer)
        {
            ftueContainer.SetActive(true);
        }

        Inventory.SetDefaultLocks();
        Inventory.LoadInventory();

        UpdateCurrencyTextUI();
        QualitySettings.antiAliasing = 4;

		int playedTutorialCount = PlayerPrefs.GetInt("playedTutorial");

        // prevent the sata map from being dragged if it is our first play through
		if (playedTutorialCount < 3) 
		{
			sagaMap.enabled = false;
		}

        // Check whether OTA is currently downloading stuff, and if so display a "Loading..." screen
        if (AssetBundleLoader.Instance.jsonDownloaded == false)
        {
            otaLoadScreen.Open(true);
            AssetBundleLoader.Instance.onJSONLoaded += otaLoadScreen.Close;
        }
                
    }

    public void TapToPlay()
    {
        AudioManager.Instance.PlaySfx("SFX/UI/HomeScreen/Play");
        // Every route through the callback ends in ProgressToGarageFromTapToPlayScreen, either at
        // once or from a loading-complete event after the load screen opens.
        OTAPopup.instance.CheckForMessagesToDisplay(true, new System.Action(() =>
        { 
            // Once they've hit play, check whether OTA is currently downloading stuff
            if (AssetBundleLoader.Instance.forceNoOTA)
            {
                ProgressToGarageFromTapToPlayScreen();
            }
            else if (AssetBundleLoader.Instance.displayLoadingInsteadOfDownloading)
            {
                // If all bundles are finished downloading we can progress as normal
                if (AssetBundleLoader.Instance.bundlesDownloaded)
                {
                    ProgressToGarageFromTapToPlayScreen();
                }
                // Otherwise, open the loading screen again, and after *all* bundles have finished downloading automatically close it and progress the user
                else
                {
                    otaLoadScreen.Open(false);
                    AssetBundleLoader.Instance.onNonTutorialAssetsLoaded += new AssetBundleLoader.OnLoadingComplete(() =>
                    {
                        // Check to prevent a possible edge-case - where all bundles finish downloading since the user pressed play, but before the OTA check finishes.
                        // In that case the OTA load screen might have closed already, meaning we don't want to open the garage again!
                        if (OtaLoadScreen.instance.gameObject.activeSelf)
                            ProgressToGarageFromTapToPlayScreen();
                    });
                }
            }
            else if (AssetBundleLoader.Instance.tutorialBundlesDownloaded)
            {
                // If the OTA has finished downloading stuff we can progress as normal
                ProgressToGarageFromTapToPlayScreen();
            }
            else
            {
                // Otherwise, open the loading screen, and after the tutorial level's bundles have finished downloading automatically close it and progress the user
                otaLoadScreen.Open(false);
                AssetBundleLoader.Instance.onTutorialAssetsLoaded += new AssetBundleLoader.OnLoadingComplete(() => {
                    // Check to prevent a possible edge-case - where all bundles finish downloading since the user pressed play, but before the OTA check finishes
                    if (OtaLoadScreen.instance.gameObject.activeSelf)
                        ProgressToGarageFromTapToPlayScreen();
                });
            }
        }));
    }
    
    public void ProgressToGarageFromTapToPlayScreen()
    {
        otaLoadScreen.Close();

        // The age gate comes before any CSV data is read. SetAge stores the flag, so the next tap
        // gets past this point.
        if (PlayerPrefs.GetInt(playerPrefsKeyShowAgeGate, 0) == 0)
        {
            PanelManager.Instance.EnableOnlyScreen(PanelID.AgeGate);
            return;
        }

        LevelsCSV.ReadVehicles();
        LevelsCSV.ReadLevels("Level_0", false);
        CoinCostsCSV.ReadCoinCosts();
        AdDataCSV.ReadData();
        CarCostsCSV.ReadCarCosts();
        int playedTutorial = PlayerPrefs.GetInt("playedTutorial", 0);

        // playedTutorial stages here: 0 forces the intro level, 1 resumes the second-level
        // tutorial, 2 shows the map with the top bar locked, and 3 or more may first show a
        // startup interstitial.
        if (playedTutorial == 1)
        {
            StartSecondLevelFTUE();
        }
        else if (playedTutorial > 1)
        {
            // Show the map screen starting on level one
            PanelManager.Instance.DisableScreen(PanelID.MainMenu);
            PanelManager.Instance.EnableScreen(PanelID.SagaMap);

            if (playedTutorial == 2)
                FTUEDisableTopBar();
            else if (playedTutorial > 2 && MopubManager.instance.ShowInterstitialIfNecessary(MopubManager.AdType.APP_STARTUP_INTERSTITIAL))
            {
                // In this case an interstitial is shown BEFORE progressing onwards...
                Global.menuDestination = MenuDestination.Map;
                // Returning here also skips the downloaded-car offer below for this launch.
                return;
            }

        }
        else
        {
            // First time the user has played - load the intro level!
            Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(0);
            // GetLevelInfo may return a shared record, so the index is set on it explicitly before
            // StartLevel reads it back.
            Global.CurrentLevelInfo.levelIndex = 0;
            StartLevel();
        }

        // If the opened app was after downloading a car, automatically offer the chance to try it out!
        string carKeyToUnlock = PlayerPrefs.GetString("carToUnlock", string.Empty);
        // A car counts as installed if it ships with the app, or once every bundle is downloaded.
        // An empty key fails the next check whatever this gives.
        bool unlockCarInstalled = Garage.instance.CarIsFromBinary(carKeyToUnlock) || AssetBundleLoader.Instance.bundlesDownloaded;
        if (!string.IsNullOrEmpty(carKeyToUnlock) && unlockCarInstalled)
        {
            // This is a bit clumsy, but the OTA bundles are sometimes downloaded after this function is called - so waiting a couple of frames should fix
            StartCoroutine(DelayedUnlockCar());
        }
    }
    IEnumerator DelayedUnlockCar()
    {
        // The two yields give panels enabled earlier in this call a frame to settle, so
        // EnableOnlyScreen is not undone by them.
        yield return null; // wait one frame needed to make sure the saga map has disabled itself (comes later in the same call stack)
        yield return null;
        Garage.instance.startPanel.SetActive(false);
        Debug.Log("Showing unlock screen for " + PlayerPrefs.GetString("carToUnlock", string.Empty));
        PanelManager.Instance.EnableOnlyScreen(PanelID.UnlockCar);
    }
    
    /// <summary>
    /// Allows external showing and hiding of the car swipe arrows
    /// </summary>
    /// <param name="leftArrowVisible">Whether the left arrow should be visible</param>
    /// <param name="rightArrowVisible">Whether the right arrow should be visible</param>
    public void SetCarArrowsVisible(bool leftArrowVisible, bool rightArrowVisible)
    {
        // carArrowsHidden overrides the requested visibility. While it is set, both arrows stay
        // off whatever the caller asks.
        leftArrow.SetActive(!(carArrowsHidden) & leftArrowVisible);
        rightArrow.SetActive(!(carArrowsHidden) & rightArrowVisible);
    }

    public void UpdateCurrencyTextUI()
    {

        if (textLugCurrency != null)
        {
            textLugCurrency.text = Inventory.LugnutCount().ToString();
        }
        else
        {
            Debug.Log("No textLugCurrency object");
        }
    }
    
    // called on Age Gate screen, at end of said screen
    public void SetAge()
    {
		// The gate is marked as shown before anything else, so a failure further down still does
		// not bring the gate back.
		PlayerPrefs.SetInt(playerPrefsKeyShowAgeGate, 1);

        // The slider value is truncated, so 12.9 is stored as 12.
        int age = (int) ageSlider.value;

		PlayerPrefs.SetInt("age", age);

        if (SwrveComponent.Instance && ageSlider)
        {
            var userIdProperties = new Dictionary<string, string>();
            // 13 is the threshold for rewarded-video reporting. Start uses the same cut-off on the
            // stored age.
            bool isOverAge = age >= 13;

            userIdProperties.Add("age", age.ToString()); // Important: EXACT age if supplying that property
            userIdProperties.Add("age_gate.status", (isOverAge) ? "passed" : "failed");
            SwrveComponent.Instance.SDK.UserUpdate(userIdProperties);

            // Log whether the user is 13+ to decide whether or not to display rewarded video ads for internal reporting
            if (isOverAge)
                SwrveManager.instance.LogAdAction(new AdActionAnalytics("rewarded_video", "all", "qualified_user"));
        }

        // MoPub is initialised even when Swrve is absent, using the age chosen here.
        MopubManager.instance.Initialise(age);
    }

    void UpdateFuelRegenRateAndMax()
    {
        #region Fuel Max
        // Check if swrve is stopping the fuel loader
        bool fuelMaxIsSwrve = true;
        // -1 is the "not configured" sentinel. A real Swrve value of -1 is treated the same way
        // and falls back to the text file.
        int fuelMax = -1;
        if (!SwrveManager.instance)
        {
            fuelMaxIsSwrve = false;
        }
        else
        {
            fuelMax = SwrveManager.instance.SwrveResourceManager.GetResourceAttribute<int>("Fuel", "max", -1);
            if (fuelMax == -1)
            {
                fuelMaxIsSwrve = false;
            }
        }

        if (fuelMaxIsSwrve)
        {
            Inventory.maxFuel = fuelMax;
        }
        else
        {
            // The fallback file is read from the tutorial bundle, which is why Start only calls
            // this method once tutorial bundles are downloaded.
            TextAsset fuelMaxTextAsset = AssetBundleLoader.Instance.LoadTutorialAsset("design", "OtherDesignOTA/FuelMax") as TextAsset;
            // int.Parse throws if the text is not a plain integer.
            Inventory.maxFuel = int.Parse(fuelMaxTextAsset.text);
        }
        #endregion

        #region Fuel Regen Rate
        bool fuelRegenIsSwrve = true;
        int fuelRegen = -1;
        if (!SwrveManager.instance)
        {
            fuelRegenIsSwrve = false;
        }
        else
        {
            fuelRegen = SwrveManager.instance.SwrveResourceManager.GetResourceAttribute<int>("Fuel", "minutesBetweenRefills", -1);
            if (fuelRegen == -1)
            {
                // swrve didn't find anything, so fall back to the text file
                fuelRegenIsSwrve = false;
            }
        }

        if (fuelRegenIsSwrve)
        {
            Inventory.minutesBetweenFuelFills = fuelRegen;
        }
        else
        {
            TextAsset fuelRegenTextAsset = AssetBundleLoader.Instance.LoadTutorialAsset("design", "OtherDesignOTA/FuelRefillTime") as TextAsset;
            // The refill interval is in minutes; a file containing "30" means one fuel every 30
            // minutes.
            Inventory.minutesBetweenFuelFills = int.Parse(fuelRegenTextAsset.text);
        }
        #endregion

        FuelMaxDisplay.UpdateDisplays();
    }

    void Start()
    {
        // Set an age so it can be passed back on ad requests and to any other service that needs it!
        // (this isn't super important, but it does lead to better ad targetting)
        if (PlayerPrefs.GetInt(playerPrefsKeyShowAgeGate, 0) == 1)
        {
            int age = PlayerPrefs.GetInt("age", 0);

            if (SwrveManager.instance != null)
            {
                // Log whether the user "qualifies" for rewarded ads to decide what video ads to report on
                if (age >= 13)
                    SwrveManager.instance.LogAdAction(new AdActionAnalytics("rewarded_video", "all", "user_13_or_above"));
                else
                    SwrveManager.instance.LogAdAction(new AdActionAnalytics("rewarded_video", "all", "user_below_13"));
                
            }

            // The MoPub SDK needs to be manually initialised to enable GDPR checks (so GDPR can't be enabled in
            // the safe package in the editor - because it won't come thru the regular mopub customiser initialisation code)
            MopubManager.instance.Initialise(age);
        }

        // The OTA popup screen is enabled before any destination screen below is chosen.
        PanelManager.Instance.EnableScreen(PanelID.OTAPopup);
        
        // If the opened app was after downloading a car, automatically offer the chance to try it out!
        string carKeyToUnlock = PlayerPrefs.GetString("carToUnlock", string.Empty);
        bool unlockCarInstalled = Garage.instance.CarIsFromBinary(carKeyToUnlock) || AssetBundleLoader.Instance.bundlesDownloaded;
        if (!string.IsNullOrEmpty(carKeyToUnlock) && unlockCarInstalled)
        {
            Garage.instance.startPanel.SetActive(false);
            Debug.Log("Showing unlock screen for " + PlayerPrefs.GetString("carToUnlock", string.Empty));
            PanelManager.Instance.EnableOnlyScreen(PanelID.UnlockCar);
        }
        else if (PlayerPrefs.GetInt("playedTutorial", 0) == 1 && Global.menuDestination != MenuDestination.None)
        {
            StartSecondLevelFTUE();
        }
        else if (Global.menuDestination == MenuDestination.Garage)
        {
            Garage.instance.startPanel.SetActive(false);
            Garage.instance.ShowGarage(true);
			Garage.instance.garagePanel.SetActive(true);

            Garage.instance.GetComponent<MenuLogic>().ShowCurrencyBar(true);
            PanelManager.Instance.EnableScreen(PanelID.Garage);
            PanelManager.Instance.EnableScreen(PanelID.MainNav);

            // Stop the vo on the garage panel, just in case the player skips it
            Garage.instance.stopCarVO();
        }
        else if (Global.menuDestination == MenuDestination.Map)
        {
            startScreen.SetActive(false);
            PanelManager.Instance.EnableScreen(PanelID.SagaMap);

            // Check to see if the player just finished level 5. If so and they haven't seen this message, trigger it.
            if (Global.lastLevelPlayed == 5 && PlayerPrefs.GetInt("hasShownUpgradeReminder", 0) == 0)
            {
                PlayerPrefs.SetInt("hasShownUpgradeReminder", 1);

                PanelManager.Instance.EnableScreen(PanelID.FTUE);
                MenuFTUEContainer.instance.levelFiveUpgradeCarFTUE.SetActive(true);
            }
        }
        else if (Global.menuDestination == MenuDestination.Upgrade)
        {
            startScreen.SetActive(false);
            PanelManager.Instance.EnableScreen(PanelID.Garage);
            PanelManager.Instance.EnableScreen(PanelID.MainNav);
            PanelManager.Instance.EnableScreen(PanelID.GarageUpgrades);
            garageAnimContainer.SetTrigger("ToggleOn");
        }

        // startScreen is still active only when no branch above hid it, so this decides between
        // title and garage music.
        if (startScreen.activeSelf)
        {
            int playedTutorial = PlayerPrefs.GetInt("playedTutorial", 0);
            AudioManager.Instance.NewMusicEvent = "MX/GarageMusic/TitleIntroLoop";
            AudioManager.Instance.PlayMusic(); 

            // Only play the "title screen" start up music if it's the first play through
            if (playedTutorial == 0)
            {
			    // Spanish gets no title voice line; the music above still plays.
			    if(LocManager.Instance.CurrentLanguage != LocManager.Languages.Spanish)
			    {
				    AudioManager.Instance.PlayVO("DX/FTUE/TitleScreen");
			    }
            }
			else
			{
				if(LocManager.Instance.CurrentLanguage != LocManager.Languages.Spanish)
				{
					AudioManager.Instance.PlayVO("DX/TitleScreen");
				}
			}
        }
        else
        {
            // Play the garage music first up
            AudioManager.Instance.NewMusicEvent = "MX/GarageMusic/GarageLoop";
            AudioManager.Instance.PlayMusic(); 
        }


        // If the bundles are not ready, fuel limits keep their current values until the
        // tutorial-assets event fires.
        if (AssetBundleLoader.Instance.tutorialBundlesDownloaded)
            UpdateFuelRegenRateAndMax();
        else
            AssetBundleLoader.Instance.onTutorialAssetsLoaded += new AssetBundleLoader.OnLoadingComplete(UpdateFuelRegenRateAndMax);
    }
    #endregion MonoBehaviour

    #region FTUE
    /// <summary>
    /// Called after the FTUE race has been completed to initialises the next FTUE steps.
    /// </summary>
    void StartSecondLevelFTUE()
    {
        // if player has closed game on this menu after first pass, return user back here
        if (PlayerPrefs.GetInt("upgradedSpeedFTUEComplete", 0) == 1)
        {
            PanelManager.Instance.EnableScreen(PanelID.FTUE);
            startScreen.SetActive(false);

            // disable top bar elements and garage button
            FTUEDisableTopBarExceptGarage(ftueUnpressableButtonDarkenAmount);
            Image garageButtonImage = garageButton.GetComponent<Image>();
            // The three-argument Color constructor sets alpha to 1, and channels are lowered by
            // the darken amount. For example, 0.9 with an amount of 0.3 gives 0.6.
            garageButtonImage.color = new Color(garageButtonImage.color.r - ftueUnpressableButtonDarkenAmount, garageButtonImage.color.g - ftueUnpressableButtonDarkenAmount, garageButtonImage.color.b - ftueUnpressableButtonDarkenAmount);
            garageButton.enabled = false;

            PanelManager.Instance.EnableScreen(PanelID.SagaMap);
        }
        else
        {
            startScreen.SetActive(false);
            PanelManager.Instance.EnableScreen(PanelID.SagaMap);
            PanelManager.Instance.DisableScreen(PanelID.Garage);
            FTUEDisableTopBar();

            PanelManager.Instance.EnableScreen(PanelID.FTUE);
            MenuFTUEContainer.instance.welcomeFTUE.SetActive(true);

            // Scrolling the map nodes waits one frame so the just-enabled saga map has laid out
            // first.
            StartCoroutine(DelayedSetSagaNodesToTop());
        }
    }
    IEnumerator DelayedSetSagaNodesToTop()
    {
        yield return null;
        SagaNodesManager.instance.FTUESetToTop();
    }

    public void GarageAndSagaMapFTUEStart()
    {
        MenuFTUEContainer.instance.starsFTUE.SetActive(false);

        // Enable garage button
        EnableGarageButton();

        startScreen.SetActive(false);
        PanelManager.Instance.EnableScreen(PanelID.SagaMap);
        PanelManager.Instance.DisableScreen(PanelID.Garage);
        SagaNodesManager.instance.FTUEDisableAllButtons(ftueUnpressableButtonDarkenAmount);

        PanelManager.Instance.EnableScreen(PanelID.FTUE);

        MenuFTUEContainer.instance.switchToGarageFTUEHand.SetActive(true);

        // Disable the car arrows
        carArrowsHidden = true;

        MenuFTUEContainer.instance.switchToGarageFTUEHandAnimator.SetBool("shouldLoop", true);

        AudioManager.Instance.PlayVO("DX/FTUE/RaceResults/UpgradeStatsPrompt");

        if (SwrveManager.instance)
        {
            SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 14, "tapped_unlock_levels"));
            SwrveManager.instance.LogTimingAction(new TimingAnalytics(SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial", 14, "tapped_unlock_levels"));
        }
    }

    void FTUEDisableTopBarExceptGarage(float colourReduction)
    {
        Image optionsButtonImage = optionsButton.GetComponent<Image>();
        // Each call darkens again from the current colour, so calling twice doubles the darkening.
        // FTUEEnableTopBar restores only the coin and fuel colours.
        optionsButtonImage.color = new Color(optionsButtonImage.color.r - colourReduction, optionsButtonImage.color.g - colourReduction, optionsButtonImage.color.b - colourReduction, optionsButtonImage.color.a);
        optionsButton.enabled = false;

        Image shopButtonImage = shopButton.GetComponent<Image>();
        shopButtonImage.color = new Color(shopButtonImage.color.r - colourReduction, shopButtonImage.color.g - colourReduction, shopButtonImage.color.b - colourReduction, shopButtonImage.color.a);
        shopButton.enabled = false;

        Image buyCoinsButtonImage = buyCoinsButton.GetComponent<Image>();
        buyCoinsButtonImage.color = new Color(buyCoinsButtonImage.color.r - colourReduction, buyCoinsButtonImage.color.g - colourReduction, buyCoinsButtonImage.color.b - colourReduction, buyCoinsButtonImage.color.a);
        buyCoinsButton.enabled = false;

        Image buyFuelButtonImage = buyFuelButton.GetComponent<Image>();
        buyFuelButtonImage.color = new Color(buyFuelButtonImage.color.r - colourReduction, buyFuelButtonImage.color.g - colourReduction, buyFuelButtonImage.color.b - colourReduction, buyFuelButtonImage.color.a);
        buyFuelButton.enabled = false;
    }

    void EnableGarageButton()
    {
        Image garageButtonImage = garageButton.GetComponent<Image>();
        garageButtonImage.color = defaultGarageColour;
        garageButton.enabled = true;
    }

    public void FTUEDisableTopBar()
    {
        FTUEDisableTopBarExceptGarage(ftueUnpressableButtonDarkenAmount);

        Image garageButtonImage = garageButton.GetComponent<Image>();
        garageButtonImage.color = new Color(garageButtonImage.color.r - ftueUnpressableButtonDarkenAmount, garageButtonImage.color.g - ftueUnpressableButtonDarkenAmount, garageButtonImage.color.b - ftueUnpressableButtonDarkenAmount);
        garageButton.enabled = false;
    }

    public void FTUEEnableTopBar()
    {
        buyCoinsButton.GetComponent<Image>().color = defaultBuyCoinsColour;
        buyFuelButton.GetComponent<Image>().color = defaultBuyFuelColour;

        optionsButton.enabled = true;
        garageButton.enabled = true;
        buyCoinsButton.enabled = true;
        buyFuelButton.enabled = true;
        shopButton.enabled = true;
    }

    void OnSelectedGarageFTUE()
    {
        // Only applies on the first play through
        if (PlayerPrefs.GetInt("playedTutorial", 0) != 1)
            return;

        MenuFTUEContainer.instance.switchToGarageFTUEHand.SetActive(false);
        OnUpgradeButtonPushedFTUE();
    }

    public void OnUpgradeButtonPushedFTUE()
    {
        int playedTutorial = PlayerPrefs.GetInt("playedTutorial", 0);
        Debug.Log("OnUpgradeButtonPushedFTUE( )" + playedTutorial);
        // Stage 1 moves the hand to the speed upgrade. Stage 4 moves it to the play button.
        if (playedTutorial == 1)
        {
            MenuFTUEContainer.instance.upgradesFTUEHand.SetActive(false);
            MenuFTUEContainer.instance.upgradeSpeedFTUEHand.SetActive(true);
            MenuFTUEContainer.instance.upgradeSpeedFTUEHandAnimator.SetBool("shouldLoop", true);

            if (SwrveManager.instance)
            {
                SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 16, "tapped_upgrade"));
                SwrveManager.instance.LogTimingAction(new TimingAnalytics(SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial", 16, "tapped_upgrade"));
            }
        }
        else if (playedTutorial == 4)
        {
            MenuFTUEContainer.instance.playButtonFTUEHand.SetActive(true);
            MenuFTUEContainer.instance.playButtonFTUEHandAnimator.SetBool("shouldLoop", true);
            MenuFTUEContainer.instance.upgradesFTUEHand.SetActive(false);
        }
    }

    public void OnClosedUpgradesFTUE()
    {
        if (PlayerPrefs.GetInt("playedTutorial", 0) == 2)
        {
            MenuFTUEContainer.instance.closeButtonFTUEHand.SetActive(false);
            // Both interactable and enabled are set because the tutorial may have turned off
            // either one.
            playButton.interactable = true;
            playButton.enabled = true;
            playButton.GetComponent<Image>().color = playButtonDefaultColour;
            MenuFTUEContainer.instance.playButtonFTUEHandAnimator.SetBool("shouldLoop", true);

            // Disable the car arrows
            carArrowsHidden = true;

            if (SwrveManager.instance)
            {
                SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 18, "closed_upgrades_menu"));
                SwrveManager.instance.LogTimingAction(new TimingAnalytics(SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial", 18, "closed_upgrades_menu"));
            }
            
            AudioManager.Instance.PlayVO("DX/FTUE/SagaMap");
        }
    }
#endregion

    public void ShowCurrencyBar(bool state)
    {
        CurrencyBar.instance.ShowCurrencyBar(state, false);
    }

    public void ResetData()
    {
        Debug.Log("Resetting data");
        // Deleting everything also clears the age gate flag and tutorial progress, so the reloaded
        // menu starts as a brand new install.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("MainMenu");
    }

    public void PlaySound(string soundName)
    {
        AudioManager.Instance.PlaySfx(soundName);
    }

    public void StopSound(string soundName)
    {
        EventManager.Instance.PostEvent(soundName, EventAction.StopSound);
    }
        
    // start the currently set up level.
    public void StartLevel()
    {
        // startedRace is only set once fuel is actually spent, so a failed start can be tried
        // again.
        if (startedRace == true)
            return; // dont trigger this method if this has already been pressed once

        // on some occasions MissionDetails.SetDifficulty can interfere with this information!
        int cachedIndex = Global.CurrentLevelInfo.levelIndex;
        Global.CurrentLevelInfo = null;
        LevelsCSV.ForceLevelReload();
        Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(cachedIndex);

        int firstLevelIndexOfAR = 0;
        // Check to display the OTA dealios - choose them based on whether the next race is standard (level 3 or higher) or AR
        bool nextIsStandardRace = false;
        // The loop scans up to the first BossRace level and assumes one exists. For example, if
        // levels 0 and 1 are standard and 2 is a boss race, the scan gives 2 and only levels 3 and
        // up count as standard.
        do
        {
            if (LevelsCSV.GetLevelInfo(firstLevelIndexOfAR).gameMode != GameMode.BossRace)
                firstLevelIndexOfAR += 1;
            else
                break;
        }
        while (true);
        nextIsStandardRace = Global.CurrentLevelInfo.levelIndex > firstLevelIndexOfAR;

        // Only display the OTA stuff for moving onto any new race after the tutorial races, if OTA isn't disabled
        if (nextIsStandardRace && !AssetBundleLoader.Instance.forceNoOTA)
        {
            OTAPopup.instance.CheckForMessagesToDisplay(false, new System.Action(() =>
            {
                // Pop in the doober that's above the race loading screen so players know they're using their one life
                FuelDoober.instance.ShowDoober();

                // Only load the new level for the OTA assets if not turned off
                if (!AssetBundleLoader.Instance.forceNoOTA)
                {
                    // Once they've hit play, check whether OTA is currently downloading stuff
                    // If all bundles are finished downloading we can progress as normal
                    if (AssetBundleLoader.Instance.bundlesDownloaded)
                        FinishStartLevel();
                    // Otherwise, open the loading screen again, and after the race's bundle has finished downloading automatically close it and progress the user
                    else
                    {
                        otaLoadScreen.Open(false);
                        AssetBundleLoader.Instance.onNonTutorialAssetsLoaded += new AssetBundleLoader.OnLoadingComplete(() =>
                        {
                            // Check to prevent a possible edge-case - where all bundles finish downloading since the user pressed play, but before the OTA check finishes.
                            // In that case the OTA load screen might have closed already, meaning we don't want to start the level again!
                            if (otaLoadScreen.gameObject.activeSelf)
                                FinishStartLevel();
                        });
                    }
                }
            }));
        }
        else
        {
            if (FuelDoober.instance) FuelDoober.instance.ShowDoober();
            FinishStartLevel();
        }
    }

    void FinishStartLevel()
    {
        // If there is not enough fuel, nothing here runs: no scene load, no music, and no tutorial
        // stage change.
        if (Inventory.SpendFuel(Global.CurrentLevelInfo.fuelCost))
        {
            startedRace = true;
            this.StartCoroutine(LoadScene(Global.CurrentLevelInfo.enviromentName, Global.loadDelayTime, MopubManager.AdType.PRE_GAME_INTERSTITIAL));
            AudioManager.Instance.NewMusicEvent = "MX/GarageMusic/Transition";
            AudioManager.Instance.PlayMusic();

            if (Global.CurrentLevelInfo.levelIndex == 0)
            {
                AudioManager.Instance.PlayVO("DX/FTUE/Screen1");
            }
            else if (Global.CurrentLevelInfo.levelIndex == 1)
            {
                AudioManager.Instance.PlayVO("DX/FTUE/Race2/Intro");
                if (PlayerPrefs.GetInt("playedTutorial", 0) == 1)
                {
                    // Tutorial stages move forward when a race starts, not when it finishes: 1
                    // becomes 2 on level 1, and 3 becomes 4 on level 2.
                    PlayerPrefs.SetInt("playedTutorial", 2);
                }
            }
            else if (Global.CurrentLevelInfo.levelIndex == 2)
            {
                AudioManager.Instance.PlayVO("DX/PreRaceIntro/Ready");
                if (PlayerPrefs.GetInt("playedTutorial", 0) == 3)
                {
                    PlayerPrefs.SetInt("playedTutorial", 4);
                }
            }
            else
            {
                AudioManager.Instance.PlayVO("DX/PreRaceIntro/Ready");
            }
        }
    }

    IEnumerator LoadScene(string sceneName, float delay, MopubManager.AdType adType)
    {
        // The wait grows by 0.35 s per fuel unit. For example, a load delay of 1 and a fuel cost
        // of 2 gives 1.7 s.
        yield return new WaitForSeconds(delay + Global.CurrentLevelInfo.fuelCost * 0.35f); // Adding a delay to get synced with the loading screen

        InterimScene.sceneToLoad = sceneName;
        InterimScene.interstitialAdToPlay = adType;
        // Races always go through the "Interum" scene, which receives the target scene and the ad
        // to play.
        SceneManager.LoadScene("Interum");
    }

    public void LoadEndlessTest()
    {
        Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(0);
        Global.CurrentLevelInfo.enviromentName = "Game_Endless";
        StartLevel();
    }

    // Start boosts
    public void ToggleStartingBoost()
    {
        // Toggling twice in a row leaves the boost as it was.
        Global.hasStartingBoost = !Global.hasStartingBoost;
    }
    /// <summary>
    /// Each refund returns exactly one boost of that type and clears its flag, then saves. An
    /// unknown id logs an error and still saves.
    /// </summary>
    public void RemoveBoost(int boostID)
    {
        // Give back the boost
        switch (boostID)
        {
            case 0:
                Global.hasStartingBoost = false;
                Inventory.AddNOSBoosts(1, "boostRefund");
                break;
            case 1:
                Global.hasPickupMultiplier = false;
                Inventory.AddPickupBoosts(1, "boostRefund");
                break;
            case 2:
                Global.hasMagnet = false;
                Inventory.AddMagnetBoosts(1, "boostRefund");
                break;
            default:
                Debug.LogError("Incorrect boost ID when clicking boost button in menu.");
                break;
        }

        Inventory.SaveInventory();
    }

    public void AddBoost(int boostID)
    {
        // Saving comes before the flag flip. The flags are toggles, so calling twice with the same
        // id turns the boost back off.
        Inventory.SaveInventory();
        if (SwrveManager.instance)
        {
            string consumableType = string.Empty;
            if (boostID == 0)
                consumableType = "starting_boost";
            else if (boostID == 1)
                consumableType = "pickup_multiplier";
            else if (boostID == 2)
                consumableType = "magnet";

            SwrveManager.instance.LogNavigationAction(new NavigationActionAnalytics("buy", consumableType));
        }
        // Enable the boost
        switch (boostID)
        {
            case 0:
                Global.hasStartingBoost = !Global.hasStartingBoost;
                break;
            case 1:
                Global.hasPickupMultiplier = !Global.hasPickupMultiplier;
                break;
            case 2:
                Global.hasMagnet = !Global.hasMagnet;
                break;
            default:
                Debug.LogError("Incorrect boost ID when clicking boost button in menu.");
                break;
        }

        int playedTutorial = PlayerPrefs.GetInt("playedTutorial", 0);

        // In stage 3 the first boost chosen locks all three boost buttons and points the player to
        // play.
        if (playedTutorial == 3)
        {
            MissionDetails.instance.enableMultiplierBoostButton.enabled = false;
            MissionDetails.instance.enableSpeedBoostButton.enabled = false;
            MissionDetails.instance.enableMagnetBoostButton.enabled = false;
            MissionDetails.instance.playButton.interactable = true;

            MenuFTUEContainer.instance.magnetBoostFTUEHand.SetActive(false);
            MenuFTUEContainer.instance.multiplierBoostFTUEHand.SetActive(false);
            MenuFTUEContainer.instance.startingBoostFTUEHand.SetActive(false);

            MenuFTUEContainer.instance.levelThreePlayFTUEHand.SetActive(true);
            MenuFTUEContainer.instance.levelThreePlayFTUEHandAnimator.SetBool("shouldLoop", true);

            AudioManager.Instance.PlayVO("DX/FTUE/PreRaceBoostSelect");

            // hasUsedBoostBefore makes the funnel step log only once per install.
            if (SwrveManager.instance && PlayerPrefs.GetInt("hasUsedBoostBefore", 0) == 0)
            {
                PlayerPrefs.SetInt("hasUsedBoostBefore", 1);

                SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 29, "activate_boost"));
                SwrveManager.instance.LogTimingAction(new TimingAnalytics(SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial", 29, "activate_boost"));
            }
        }
        else
        {
            AudioManager.Instance.SelectBoostVO();
        }
    }

    public void OnSwitchedToGarage()
    {
        int playedTutorial = PlayerPrefs.GetInt("playedTutorial", 0);
        // Stage 1 sends the garage to the tutorial flow. Every other stage just plays the
        // welcome-back line.
        if (PlayerPrefs.GetInt("playedTutorial", 0) == 1)
        {
            OnSelectedGarageFTUE();
        }
        else
        {
            AudioManager.Instance.PlayVO("DX/Garage/WelcomeBack");
        }
    }

    public void DisableBottomArea()
    {
        playButton.gameObject.SetActive(false);
        bottomGradient.SetActive(false);
        bottomCarName.SetActive(false);
    }

    public void EnableBottomArea()
    {
        playButton.gameObject.SetActive(true);
        bottomGradient.SetActive(true);
        bottomCarName.SetActive(true);
    }

    public void ResetDials()
    {
        for (int i = 0; i < dials.Length; i++)
        {
            // Turning each dial off and on again restarts its animation from the beginning.
            dials[i].SetActive(false);
            dials[i].SetActive(true);
        }
    }

    void OnApplicationQuit()
    {
        // If they selected boosts before quitting the game and never used them,
        // refund those boosts
        if (Global.hasStartingBoost)
        {
            RemoveBoost(0);
        }
        if (Global.hasPickupMultiplier)
        {
            RemoveBoost(1);
        }
        if (Global.hasMagnet)
        {
            RemoveBoost(2);
        }
    }

    public void MuteMusic()
    {
        AudioManager.Instance.MuteMusic();
    }

    public void MuteSFX()
    {
        AudioManager.Instance.MuteSFX();
    }
}
