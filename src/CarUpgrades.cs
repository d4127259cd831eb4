/*
 * Drives the garage upgrade panel for the selected car. Levels are stored in PlayerPrefs under
 * keys built from the car's prefab name: the star level defaults to 1, and the speed, acceleration
 * and boost levels default to 0. The cost of each next step comes from CarLevels and is checked
 * against the lugnut count. OnEnable loads the car, then refreshes stars, buttons, tutorial
 * prompts and blueprint icons. Each Upgrade method charges lugnuts, writes and saves the raised
 * level, then refreshes buttons, stars and dials and replays its FX. LevelUp spends blueprints,
 * raises the star level and resets the three stats to 0, while the "playedTutorial" stage steers
 * the tutorial branches.
 */
using UnityEngine;
using UnityEngine.UI;
using ALVOVIA.Platforms.SwrveManager;
using ALVOVIA.Platforms.SwrveManager.Analytics;

public class CarUpgrades : MonoBehaviour
{
	//Articulation for visual dressings on the upgrade menu

    public GameObject[] levelStars;
    public Text textCarName;

    public Button buttonUpgradeSpeed;
    public Button buttonUpgradeAccel;
    public Button buttonUpgradeBoost;

    public ParticleSystem upgradeSpeedFX;
    public ParticleSystem upgradeAccelFX;
    public ParticleSystem upgradeSpecialFX;
    private Garage garage;
    private CarLevels currentCarLevels;
    private string currentCarName;
    /// <summary>
    /// When false, OnEnable skips UpdateButtons, so the buttons keep whatever state they already
    /// had while stars and blueprint icons still refresh.
    /// </summary>
    public bool isTheInteractivePanel = true;  //Because we recycle this script with the prospecitve upgrade panels to display reward upgrade


    /// <summary>
    /// Highest level for each of speed, acceleration and boost within one star level; a stat at or
    /// above this counts as maxed.
    /// </summary>
    public const int numberOfUpgrades = 4;
    /// <summary>
    /// Blueprints consumed by LevelUp and required by CanLevelUp; it also caps the blueprint count
    /// shown on the panel.
    /// </summary>
    public const int numberOfBlueprintsRequiredForLevelUp = 3;

    public Button buttonLevelUp;
    public Text textBlueprintCountA;
    public Text textBlueprintCountB;

    public Button skinsButton;
    public Button closeButton;

    private Color skinsButtonSavedColour;
    /// <summary>
    /// Time.time of the last no-coins popup; starting at -90 lets the first popup appear as soon as
    /// Time.time passes 0, with later ones at least 90 seconds apart.
    /// </summary>
    private float lastCoinNagTime = -90;


//Store some information for when we start and stop things
    public static CarUpgrades instance;
    /// <summary>
    /// Filled once in Awake from the DialFill objects that are active at that moment; dials
    /// activated later are not refreshed by UpdateDials.
    /// </summary>
    private DialFill[] dials;
    public Image[] bpIcons;
    public BlueprintSprite[] bpSprites;
    public GameObject[] bpIconsToEnable;


    void Awake()
    {
        instance = this;
        dials = GameObject.FindObjectsOfType<DialFill>();

        // These replace any inspector values with the first ParticleSystem under each upgrade
        // button, searching inactive children too, since the FX objects stay disabled between
        // upgrades.
        upgradeSpeedFX = buttonUpgradeSpeed.GetComponentInChildren<ParticleSystem>(true);
        upgradeAccelFX = buttonUpgradeAccel.GetComponentInChildren<ParticleSystem>(true);
        upgradeSpecialFX = buttonUpgradeBoost.GetComponentInChildren<ParticleSystem>(true);
    }

    void Start()
    {
    }

    void UpdateDials(DialType dialType)
    {
        for(int i = 0; i < dials.Length; i++)
        {
            // DialType.None acts as a wildcard that refreshes every dial; calling OnEnable
            // directly reruns a dial's enable logic without toggling its object.
            if(dials[i].dialType == dialType || dialType == DialType.None)
            {
                dials[i].OnEnable();    
            }
        }
    }

    /// <summary>
    /// Set by each of the three upgrade methods and never cleared here; UpdateButtons counts an
    /// unaffordable speed upgrade toward the no-coins popup only once this is true.
    /// </summary>
    private bool hasUpgradedOnce;
    public void OnEnable()
    {
        Debug.Log("Jumped into upgrades screen");
        // FX objects start hidden so that a burst left active from an earlier upgrade does not
        // show when the panel reopens.
        upgradeSpeedFX.gameObject.SetActive(false);
        upgradeAccelFX.gameObject.SetActive(false);
        upgradeSpecialFX.gameObject.SetActive(false);

        //record stats according to the car

        currentCarLevels = LevelsCSV.GetCarLevels(Garage.instance.CurrentCarIndex());
        Debug.Log("Loading levels for car " + Garage.instance.CurrentCarIndex());
        // The cost table and car name must be loaded before UpdatePanels and UpdateButtons, which
        // build PlayerPrefs keys from currentCarName and price the next upgrade from
        // currentCarLevels.
        currentCarName = Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName;
        UpdatePanels();

        if (isTheInteractivePanel)
        {
            UpdateButtons();
        }
        // Tutorial stage 1 restricts this panel to the speed upgrade, stage 4 may prompt a
        // level-up, and any other stage plays the normal entry voice line.
        int FTUEStage = PlayerPrefs.GetInt("playedTutorial", 0);
        if (FTUEStage == 1)
        {
            // Runs after UpdateButtons, so in stage 1 it re-enables the speed button that the
            // tutorial block in UpdateButtons has just disabled.
            OnUpgradeMenuOpenedFTUE(MenuLogic.instance.ftueUnpressableButtonDarkenAmount);
            AudioManager.Instance.PlayVO("DX/FTUE/Garage/UpgradeStatsPrompt");
        }
        else if (FTUEStage == 4)
        {
            CheckForLevelUpFTUE();
        }
        else
        {
            AudioManager.Instance.PlayVO("DX/Garage/UpgradeStats/Enter");
        }

        UpdateBlueprintIcons();
    }

    void UpdateBlueprintIcons()
    {
        string characterName = Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName;

        for (int i = 0; i < bpSprites.Length; i++)
        {
            // The first bpSprites entry whose carName matches wins; if none matches, the icons
            // keep the sprite they were last given.
            if (characterName == bpSprites[i].carName)
            {
                for (int j = 0; j < bpIcons.Length; j++)
                {
                    bpIcons[j].overrideSprite = bpSprites[i].blueprintSprite;
                }
                break;
            }
        }
    }

    void UpdateButtons()
    {
        // Stages 0 to 2 count as tutorial; from stage 3 on, upgrades are priced and gated by the
        // lugnut count.
        bool tutorialDontLetPlayerUpgrade = PlayerPrefs.GetInt("playedTutorial", 0) <= 2;
        int starLevel = PlayerPrefs.GetInt(currentCarName + "_level", 1);
        int speedLevel = PlayerPrefs.GetInt(currentCarName + "_level_speed", 0);
        int accelLevel = PlayerPrefs.GetInt(currentCarName + "_level_accel", 0);
        int boostLevel = PlayerPrefs.GetInt(currentCarName + "_level_boost", 0);
        int numberOfUnmaxedUpgradesPlayerCannotAfford = 0;

        //Speed
        Text textUpgradeSpeedCost = buttonUpgradeSpeed.transform.Find("UpgradeButtonLayout/UpgradeCostLayout/Txt_UpgradeCost").GetComponent<Text>();
        // The cost shown is for the next level: with a speed level of 2 this shows
        // SpeedCost(starLevel, 3).
        textUpgradeSpeedCost.text = currentCarLevels.SpeedCost(starLevel, speedLevel + 1).ToString();

        Debug.Log("Checkign for inventory lugnuts " + Inventory.LugnutCount() + " and button should be live " + (Inventory.LugnutCount() >= currentCarLevels.SpeedCost(starLevel, speedLevel + 1)));
        // A stat at numberOfUpgrades (4) or more is maxed: its button is locked and the cost text
        // is replaced by a localized menu string.
        if (speedLevel >= numberOfUpgrades)
        {
            buttonUpgradeSpeed.GetComponent<Animator>().SetTrigger("IsMaxed");
            buttonUpgradeSpeed.interactable = false;
            textUpgradeSpeedCost.text = LocManager.Instance.Get(LocManager.Categories.Menu, 23);
        }
        else
        {
            if (!tutorialDontLetPlayerUpgrade)
            {
                buttonUpgradeSpeed.interactable = Inventory.LugnutCount() >= currentCarLevels.SpeedCost(starLevel, speedLevel + 1);
                if (!buttonUpgradeSpeed.interactable && hasUpgradedOnce)
                {
                    // Only this speed branch requires hasUpgradedOnce before counting toward the
                    // popup; acceleration and boost count whenever they are unaffordable, tutorial
                    // or not.
                    numberOfUnmaxedUpgradesPlayerCannotAfford++;
                }

                if (!tutorialDontLetPlayerUpgrade)
                {
                    if (Inventory.LugnutCount() >= currentCarLevels.SpeedCost(starLevel, speedLevel + 1))
                    {
                        buttonUpgradeSpeed.GetComponent<Animator>().SetTrigger("IsActive");
                    }
                    else
                    {
                        buttonUpgradeSpeed.GetComponent<Animator>().SetTrigger("IsInactive");
                    }
                }
            }
            else
            {
                // In tutorial stages the speed button is shown as active regardless of lugnuts;
                // its interactable flag is then cleared by the tutorial block below, and
                // OnUpgradeMenuOpenedFTUE restores it in stage 1.
                buttonUpgradeSpeed.interactable = true;
                buttonUpgradeSpeed.GetComponent<Animator>().SetTrigger("IsActive");
            }
        }

        //Acceleration
        Text textUpgradeAccelCost = buttonUpgradeAccel.transform.Find("UpgradeButtonLayout/UpgradeCostLayout/Txt_UpgradeCost").GetComponent<Text>();
        textUpgradeAccelCost.text = currentCarLevels.AccelCost(starLevel, accelLevel + 1).ToString();
        if (accelLevel >= numberOfUpgrades)
        {
            buttonUpgradeAccel.interactable = false;
            textUpgradeAccelCost.text = LocManager.Instance.Get(LocManager.Categories.Menu, 23);
            buttonUpgradeAccel.GetComponent<Animator>().SetTrigger("IsMaxed");
        }
        else
        {
            buttonUpgradeAccel.interactable = Inventory.LugnutCount() >= currentCarLevels.AccelCost(starLevel, accelLevel + 1);
            if (!buttonUpgradeAccel.interactable)
            {
                numberOfUnmaxedUpgradesPlayerCannotAfford++;
            }
            if (!tutorialDontLetPlayerUpgrade)
            {
                if (buttonUpgradeAccel.interactable)
                {
                    buttonUpgradeAccel.GetComponent<Animator>().SetTrigger("IsActive");
                }
                else
                {
                    buttonUpgradeAccel.GetComponent<Animator>().SetTrigger("IsInactive");
                }
            }
        }

        //Boost
        Text textUpgradeBoostCost = buttonUpgradeBoost.transform.Find("UpgradeButtonLayout/UpgradeCostLayout/Txt_UpgradeCost").GetComponent<Text>();
        textUpgradeBoostCost.text = currentCarLevels.BoostCost(starLevel, boostLevel + 1).ToString();

        if (!tutorialDontLetPlayerUpgrade)
        {
            buttonUpgradeBoost.interactable = Inventory.LugnutCount() >= currentCarLevels.BoostCost(starLevel, boostLevel + 1);
        }

        if (boostLevel >= numberOfUpgrades)
        {
            buttonUpgradeBoost.interactable = false;
            textUpgradeBoostCost.text = LocManager.Instance.Get(LocManager.Categories.Menu, 23);
            buttonUpgradeBoost.GetComponent<Animator>().SetTrigger("IsMaxed");
        }
        else
        {
            buttonUpgradeBoost.interactable = Inventory.LugnutCount() >= currentCarLevels.BoostCost(starLevel, boostLevel + 1);
            if (!buttonUpgradeBoost.interactable)
            {
                numberOfUnmaxedUpgradesPlayerCannotAfford++;
            }
            if (buttonUpgradeBoost.interactable)
            {
                buttonUpgradeBoost.GetComponent<Animator>().SetTrigger("IsActive");
            }
            else
            {
                buttonUpgradeBoost.GetComponent<Animator>().SetTrigger("IsInactive");
            }
        }

        // Disable all upgrade buttons if player is in tutorial
        if (tutorialDontLetPlayerUpgrade)
        {
            // Speed keeps the IsActive animation it was given above, while acceleration and boost
            // are switched to IsInactive.
            buttonUpgradeSpeed.interactable = false;

            buttonUpgradeAccel.interactable = false;
            buttonUpgradeAccel.GetComponent<Animator>().SetTrigger("IsInactive");

            buttonUpgradeBoost.interactable = false;
            buttonUpgradeBoost.GetComponent<Animator>().SetTrigger("IsInactive");
        }
        //Blueprints
        int blueprintNumber = Mathf.Clamp(Inventory.BlueprintCount(currentCarName), 0, numberOfBlueprintsRequiredForLevelUp);

        // blueprintNumber is clamped for display only, so 5 owned blueprints still show as 3;
        // CanLevelUp below receives the unclamped count.
        if (textBlueprintCountA)
        {
            textBlueprintCountA.text = (blueprintNumber).ToString();
        }
        if (textBlueprintCountB)
        {
            textBlueprintCountB.text = numberOfBlueprintsRequiredForLevelUp + " " + LocManager.Instance.Get(138);
        }

        for (int i = 0; i < bpIconsToEnable.Length; i++)
        {
            // Lights the first blueprintNumber icons, for example two of three when the count is
            // 2.
            bpIconsToEnable[i].SetActive(i < blueprintNumber);
        }

        if (buttonLevelUp)
        {
            // The level-up button is hidden as well as locked unless every stat is maxed, the star
            // level is below 3 and enough blueprints are owned.
            if (CanLevelUp(starLevel, speedLevel, accelLevel, boostLevel,
                           Inventory.BlueprintCount(currentCarName)))
            {
                buttonLevelUp.interactable = true;
            }
            else
            {
                buttonLevelUp.interactable = false;
            }

            //if button is interactable button active, otherwise disable it
            buttonLevelUp.gameObject.SetActive(buttonLevelUp.interactable);
        }

        //popUpNoCoins
        if (numberOfUnmaxedUpgradesPlayerCannotAfford >= 3 && (Time.time > (lastCoinNagTime + 90f)) && PlayerPrefs.GetInt("playedTutorial", 0) > 3)
        {
            // Reached only when the count is at least 3, which needs all three stats unmaxed and
            // unaffordable (speed only after an upgrade), at least 90 seconds since the last
            // popup, and a tutorial stage above 3; for example, a popup at t=100 blocks the next
            // one until after t=190.
            MenuFTUEContainer.instance.popupNoCoins.SetActive(true);
            PanelManager.Instance.EnableScreen(PanelID.FTUE);
            lastCoinNagTime = Time.time;
        }
    }

    void UpdatePanels()
    {
        int starLevel = PlayerPrefs.GetInt(currentCarName + "_level", 1);
        int speedLevel = PlayerPrefs.GetInt(currentCarName + "_level_speed", 0);
        int accelLevel = PlayerPrefs.GetInt(currentCarName + "_level_accel", 0);
        int boostLevel = PlayerPrefs.GetInt(currentCarName + "_level_boost", 0);

        //remove stars if the character hasnt got enough available to him
        for (int i = 0; i < levelStars.Length; i++)
        {
            // Shows the first starLevel star objects; with star level 2 and three stars, the first
            // two are active and the third is hidden.
            levelStars[i].SetActive(i < starLevel);
        }
    }

    /// <summary>
    /// True only when the star level is below 3, all three stats are at least numberOfUpgrades and
    /// at least numberOfBlueprintsRequiredForLevelUp blueprints are owned; for example, star 2 with
    /// stats 4/4/4 and 3 blueprints passes, while star 3 fails whatever the rest.
    /// </summary>
    public static bool CanLevelUp(int starLevel, int speedLevel, int accelLevel, int boostLevel, int blueprintCount)
    {
        if (starLevel >= 3)
        {
            return false;
        }
        else if (speedLevel < numberOfUpgrades || accelLevel < numberOfUpgrades || boostLevel < numberOfUpgrades)
        {
            return false;
        }
        else if (blueprintCount < numberOfBlueprintsRequiredForLevelUp)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Charges for and applies one speed level with no affordability or max check of its own;
    /// UpdateButtons decides whether the button can be pressed.
    /// </summary>
    public void UpgradeSpeed()
    {
        if (PlayerPrefs.GetInt("playedTutorial", 0) == 1)
        {
            // Moves the tutorial to stage 2 before UpdateButtons runs below, so the refreshed
            // buttons see the new stage.
            OnUpgradedSpeedFTUE();
        }
        else
        {
            AudioManager.Instance.PlayVO("DX/Garage/UpgradeStats/ConfirmUpgrade");
        }
        hasUpgradedOnce = true;
        GarageScreenContainer.instance.ShowUpgradeFX_Speed();

        int starLevel = PlayerPrefs.GetInt(currentCarName + "_level", 1);
        int speedLevel = PlayerPrefs.GetInt(currentCarName + "_level_speed", 0);

        Debug.Log("Upgrading speed to level " + (speedLevel + 1));
        // Priced before the new level is written, so the cost logged and spent is for the level
        // being bought.
        int speedCost = currentCarLevels.SpeedCost(starLevel, speedLevel + 1);


        //Swrve funnel Event#1
        if (SwrveManager.instance)
        {
            //count current level number
            int levelNumber = 0;
            // Counts consecutive finishedLevel_N keys with a positive value, starting at N = 0: if
            // 0 and 1 are set and 2 is not, levelNumber is 2 and the analytics receive "1"; with
            // none finished they receive "-1".
            while (PlayerPrefs.GetInt("finishedLevel_" + (levelNumber).ToString(), -1) > 0)
            {
                levelNumber++;
            }

            SwrveManager.instance.LogSwrvePurchase("upgrade_speed", speedCost, 1, "Coins");
            SwrveManager.instance.LogPurchaseAction(new PurchaseAnalytics("upgrade_speed", speedCost, 1, "Coins", "durable", PlayerPrefs.GetInt("lastPlayedLevelIndex", 0), currentCarName, (starLevel).ToString(), (levelNumber - 1).ToString()));
        }

        Inventory.SpendLugnuts(speedCost, "upgrade_speed", "upgrade");

        // Levels are kept per car under its prefab name, and Save writes them out at once.
        PlayerPrefs.SetInt(currentCarName + "_level_speed", speedLevel + 1);
        PlayerPrefs.Save();

        // Only speed dials are refreshed; buttons, costs and stars then re-read the new level from
        // PlayerPrefs.
        UpdateDials(DialType.Speed);
        UpdateButtons();
        UpdatePanels();

        // Switching the FX object off and then on re-enables it even when it is still active from
        // the previous upgrade.
        upgradeSpeedFX.gameObject.SetActive(false);
        upgradeSpeedFX.gameObject.SetActive(true);

        // Lets tutorial stage 4 show the level-up prompt as soon as the last stat is maxed.
        CheckForLevelUpFTUE();
        AudioManager.Instance.PlaySfx("SFX/UI/Upgrade/Select");
    }


    /// <summary>
    /// Follows the same flow as UpgradeSpeed without the tutorial branch: the confirm voice line
    /// always plays, and dials refresh after buttons and stars.
    /// </summary>
    public void UpgradeAcceleration()
    {
        int starLevel = PlayerPrefs.GetInt(currentCarName + "_level", 1);
        int accelLevel = PlayerPrefs.GetInt(currentCarName + "_level_accel", 0);
        int accelCost = currentCarLevels.AccelCost(starLevel, accelLevel + 1);

        hasUpgradedOnce = true;
        GarageScreenContainer.instance.ShowUpgradeFX_Accel();

        //Swrve funnel Event#1
        if (SwrveManager.instance)
        {

            //count current level number
            int levelNumber = 0;
            // The same finished-level count as in UpgradeSpeed, logged as levelNumber - 1.
            while (PlayerPrefs.GetInt("finishedLevel_" + (levelNumber).ToString(), -1) > 0)
            {
                levelNumber++;
            }

            SwrveManager.instance.LogSwrvePurchase("upgrade_accel", accelCost, 1, "Coins");
            SwrveManager.instance.LogPurchaseAction(new PurchaseAnalytics("upgrade_accel", accelCost, 1, "Coins", "durable", PlayerPrefs.GetInt("lastPlayedLevelIndex", 0), currentCarName, (starLevel).ToString(), (levelNumber - 1).ToString()));
        }
        Inventory.SpendLugnuts(accelCost, "upgrade_accel", "upgrade");

        PlayerPrefs.SetInt(currentCarName + "_level_accel", accelLevel + 1);
        PlayerPrefs.Save();

        UpdateButtons();
        UpdatePanels();
        UpdateDials(DialType.Accel);

        upgradeAccelFX.gameObject.SetActive(false);
        upgradeAccelFX.gameObject.SetActive(true);
        CheckForLevelUpFTUE();
        AudioManager.Instance.PlayVO("DX/Garage/UpgradeStats/ConfirmUpgrade");
        AudioManager.Instance.PlaySfx("SFX/UI/Upgrade/Select");
    }

    /// <summary>
    /// Boost is logged and charged as upgrade_ability and refreshes the Special dial type.
    /// </summary>
    public void UpgradeBoost()
    {
        int starLevel = PlayerPrefs.GetInt(currentCarName + "_level", 1);
        int boostLevel = PlayerPrefs.GetInt(currentCarName + "_level_boost", 0);
        int boostCost = currentCarLevels.BoostCost(starLevel, boostLevel + 1);

        hasUpgradedOnce = true;
        GarageScreenContainer.instance.ShowUpgradeFX_Ability();
        //Swrve funnel Event#1
        if (SwrveManager.instance)
        {

            //count current level number
            int levelNumber = 0;
            while (PlayerPrefs.GetInt("finishedLevel_" + (levelNumber).ToString(), -1) > 0)
            {
                levelNumber++;
            }

            SwrveManager.instance.LogSwrvePurchase("upgrade_ability", boostCost, 1, "Coins");
            SwrveManager.instance.LogPurchaseAction(new PurchaseAnalytics("upgrade_ability", boostCost, 1, "Coins", "durable", PlayerPrefs.GetInt("lastPlayedLevelIndex", 0), currentCarName, (starLevel).ToString(), (levelNumber - 1).ToString()));
        }
        Inventory.SpendLugnuts(boostCost, "upgrade_ability", "upgrade");

        PlayerPrefs.SetInt(currentCarName + "_level_boost", boostLevel + 1);
        PlayerPrefs.Save();

        UpdateButtons();
        UpdatePanels();
        UpdateDials(DialType.Special);

        upgradeSpecialFX.gameObject.SetActive(false);
        upgradeSpecialFX.gameObject.SetActive(true);

        CheckForLevelUpFTUE();
        AudioManager.Instance.PlayVO("DX/Garage/UpgradeStats/ConfirmUpgrade");
        AudioManager.Instance.PlaySfx("SFX/UI/Upgrade/Select");
    }

    void Update()
    {
        // The Alpha4 key jumps the tutorial to stage 4 and grants 100000 lugnuts plus three
        // blueprints for one hard-coded car, then saves the inventory; the panel is not refreshed
        // until the next UpdateButtons call.
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            PlayerPrefs.SetInt("playedTutorial", 4);
            Inventory.AddLugnuts(100000, "debug", true);
            Inventory.AddBlueprints("Character_McQueen", 3, "debug");
            Inventory.SaveInventory();
        }
    }



    /// <summary>
    /// Spends blueprints and raises the star level without calling CanLevelUp; the level-up button
    /// is shown only when that check passes.
    /// </summary>
    public void LevelUp()
    {
        Inventory.SpendBlueprints(currentCarName, numberOfBlueprintsRequiredForLevelUp);
        int starLevel = PlayerPrefs.GetInt(currentCarName + "_level", 1);
        starLevel++;
        //Swrve funnel Event#1
        if (SwrveManager.instance)
        {
            SwrveManager.instance.LogSwrvePurchase("level_up", numberOfBlueprintsRequiredForLevelUp, 1, "blue_print");
            // Logs the new star level, taking the level index from Global.CurrentLevelInfo rather
            // than from lastPlayedLevelIndex.
            SwrveManager.instance.LogPurchaseAction(new PurchaseAnalytics("level_up", numberOfBlueprintsRequiredForLevelUp, 1, "blue_print", "durable", Global.CurrentLevelInfo.levelIndex, currentCarName, (starLevel).ToString()));
        }

        PlayerPrefs.SetInt(currentCarName + "_level", starLevel);
        // Resetting all three stats to 0 starts each star tier's upgrades over, so CanLevelUp
        // stays false until they are maxed again.
        PlayerPrefs.SetInt(currentCarName + "_level_speed", 0);
        PlayerPrefs.SetInt(currentCarName + "_level_accel", 0);
        PlayerPrefs.SetInt(currentCarName + "_level_boost", 0);
        PlayerPrefs.Save();

        UpdatePanels();
        UpdateButtons();

        // Hands control to the level-up screen and hides the garage.
        PanelManager.Instance.EnableScreen(PanelID.UnlockLvlUp);
        PanelManager.Instance.DisableScreen(PanelID.Garage);
        UnlockLevelUp.instance.OpenScreen(true);

        // Stage 4 advances to 5 only after the level-up has been saved and the screens have
        // switched.
        if (PlayerPrefs.GetInt("playedTutorial", 0) == 4)
        {
            OnLevelUpFTUE();
        }
    }

    /// <summary>
    /// Only in tutorial stage 4, shows the level-up prompt when CanLevelUp passes for the current
    /// car.
    /// </summary>
    public void CheckForLevelUpFTUE()
    {
        if (PlayerPrefs.GetInt("playedTutorial", 0) == 4)
        {
            int starLevel = PlayerPrefs.GetInt(currentCarName + "_level", 1);
            int speedLevel = PlayerPrefs.GetInt(currentCarName + "_level_speed", 0);
            int accelLevel = PlayerPrefs.GetInt(currentCarName + "_level_accel", 0);
            int boostLevel = PlayerPrefs.GetInt(currentCarName + "_level_boost", 0);

            if (CanLevelUp(starLevel, speedLevel, accelLevel, boostLevel, Inventory.BlueprintCount(currentCarName)))
            {
                DisplayLevelUpFTUE();
            }
        }
    }

    /// <summary>
    /// Guarded on stage 4 so it acts only once: it moves to stage 5, hides the hand, and restores
    /// the close button, top bar and play button that DisplayLevelUpFTUE took away.
    /// </summary>
    public void OnLevelUpFTUE()
    {
        if (PlayerPrefs.GetInt("playedTutorial", 0) == 4)
        {
            PlayerPrefs.SetInt("playedTutorial", 5);

            if (MenuFTUEContainer.instance.levelUpFTUEHand)
            {
                MenuFTUEContainer.instance.levelUpFTUEHand.SetActive(false);
            }

            closeButton.gameObject.SetActive(true);

            MenuLogic.instance.FTUEEnableTopBar();
            MenuLogic.instance.playButton.interactable = true;
            MenuLogic.instance.playButton.enabled = true;

            if (SwrveManager.instance)
            {
                SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 32, "upgrade_star_level"));
                SwrveManager.instance.LogTimingAction(new TimingAnalytics(SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial", 32, "upgrade_star_level"));
            }
        }
    }

    /// <summary>
    /// Removes the other exits (top bar, play button component and close button) so that leveling
    /// up is the way forward; the hand is shown only if one is assigned.
    /// </summary>
    public void DisplayLevelUpFTUE()
    {
        MenuLogic.instance.FTUEDisableTopBar();
        MenuLogic.instance.playButton.enabled = false;
        closeButton.gameObject.SetActive(false);

        PanelManager.Instance.EnableScreen(PanelID.FTUE);
        if (MenuFTUEContainer.instance.levelUpFTUEHand)
        {
            MenuFTUEContainer.instance.levelUpFTUEHand.SetActive(true);
            MenuFTUEContainer.instance.levelUpFTUEHandAnimator.SetBool("shouldLoop", true);
        }
    }

    /// <summary>
    /// Leaves only the speed upgrade interactable and hides the close button.
    /// </summary>
    public void OnUpgradeMenuOpenedFTUE(float darkenAmount)
    {
        if (skinsButton != null)
        {
            skinsButton.interactable = false;

            Image img = skinsButton.GetComponent<Image>();
            // Subtracts darkenAmount from each channel of the current colour and sets alpha to 1;
            // for example, 0.3 turns white into (0.7, 0.7, 0.7), and each further call darkens it
            // again.
            img.color = new Color(img.color.r - darkenAmount, img.color.g - darkenAmount, img.color.b - darkenAmount);
        }

        buttonUpgradeAccel.interactable = false;
        buttonUpgradeBoost.interactable = false;

        buttonUpgradeSpeed.interactable = true;

        closeButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks the speed step as done, moves the tutorial to stage 2, and moves the pointing hand
    /// from the upgrade button to the play button.
    /// </summary>
    public void OnUpgradedSpeedFTUE()
    {
        PlayerPrefs.SetInt("upgradedSpeedFTUEComplete", 1);
        PlayerPrefs.SetInt("playedTutorial", 2);

        MenuFTUEContainer.instance.upgradeSpeedFTUEHand.SetActive(false);

        MenuFTUEContainer.instance.playButtonFTUEHand.SetActive(true);
        MenuFTUEContainer.instance.playButtonFTUEHandAnimator.SetBool("shouldLoop", true);

        if (SwrveManager.instance)
        {
            SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 17, "tapped_upgrade_speed"));
            SwrveManager.instance.LogTimingAction(new TimingAnalytics(SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial", 17, "tapped_upgrade_speed"));
        }

        AudioManager.Instance.PlayVO("DX/FTUE/Garage/UpgradeStats");
    }
}
