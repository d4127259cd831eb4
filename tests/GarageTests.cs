/*
 * Tests the garage screens on a booted menu: upgrade costs and buttons, levelling a car up, the
 * unlock moment, unlocking with lightning bolts and the tutorial hands, all set up by saving
 * PlayerPrefs before boot. Boot sets the tutorial stage and marks the age gate shown, Stats writes
 * McQueen's star and stat levels, and the checks read the same prefs back after an action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
	const string Mq = "Character_McQueen";

	/// <summary>
	/// prefs runs after the shared keys, so it can override them.
	/// </summary>
	static void Boot(int stage, Action prefs = null)
	{
		TestScene.Boot(() =>
		{
			PlayerPrefs.SetInt("ShownAgeGate", 1);
			PlayerPrefs.SetInt("playedTutorial", stage);
			if (prefs != null)
				prefs();
		});
	}

	static void Stats(int star, int speed, int accel, int boost)
	{
		PlayerPrefs.SetInt(Mq + "_level", star);
		PlayerPrefs.SetInt(Mq + "_level_speed", speed);
		PlayerPrefs.SetInt(Mq + "_level_accel", accel);
		PlayerPrefs.SetInt(Mq + "_level_boost", boost);
	}

	static CarUpgrades OpenUpgrades()
	{
		PanelManager.Instance.EnableScreen(PanelID.GarageUpgrades);
		return CarUpgrades.instance;
	}

	/// <summary>
	/// Reads the cost label by its path inside the button; if the layout changes, Find gives null
	/// and the call throws.
	/// </summary>
	static string Cost(Button b)
	{
		return b.transform.Find("UpgradeButtonLayout/UpgradeCostLayout/Txt_UpgradeCost").GetComponent<Text>().text;
	}

	[Fact]
	public void UpgradesShowCostsAndUpgrade()
	{
		// Star 2 with speed 4, accel 0, boost 1 and 300 lugnuts: speed shows MAXED, accel's 270 is
		// affordable, boost's 540 is not, and with stats unmaxed the level-up button stays hidden.
		Boot(3, () => { Stats(2, 4, 0, 1); PlayerPrefs.SetInt("lugnuts", 300); PlayerPrefs.SetInt("blueprints_" + Mq, 2); });
		CarUpgrades up = OpenUpgrades();
		Assert.True(up.levelStars[1].activeSelf);
		Assert.False(up.levelStars[2].activeSelf);
		Assert.Equal("MAXED", Cost(up.buttonUpgradeSpeed));
		Assert.False(up.buttonUpgradeSpeed.interactable);
		Assert.Equal("270", Cost(up.buttonUpgradeAccel));
		Assert.True(up.buttonUpgradeAccel.interactable);
		Assert.Equal("540", Cost(up.buttonUpgradeBoost));
		Assert.False(up.buttonUpgradeBoost.interactable);
		Assert.Equal("2", up.textBlueprintCountA.text);
		Assert.Equal("3 Blueprints", up.textBlueprintCountB.text);
		Assert.False(up.bpIconsToEnable[2].activeSelf);
		Assert.Equal("BP_" + Mq, up.bpIcons[0].overrideSprite.name);
		Assert.False(up.buttonLevelUp.gameObject.activeSelf);

		up.UpgradeAcceleration();
		// 300 minus 270 leaves 30; the accel dial fills to 0.25 at level 1, a quarter.
		Assert.Equal(30, PlayerPrefs.GetInt("lugnuts"));
		Assert.Equal(1, PlayerPrefs.GetInt(Mq + "_level_accel"));
		Assert.Equal("400", Cost(up.buttonUpgradeAccel));
		Assert.Equal(0.25f, TestScene.Find<CarUpgrades>().transform.parent.Find("Dial_Accel").GetComponent<Image>().fillAmount);
		Assert.True(GarageScreenContainer.instance.upgradeAccelFX.activeSelf);
	}

	[Fact]
	public void LevelUpRaisesStarAndContinueReturns()
	{
		// At star 1 with every stat at 4 and 4 blueprints, levelling up spends 3 blueprints,
		// leaving 1, raises the star to 2 and resets the boost level to 0.
		Boot(5, () => { Stats(1, 4, 4, 4); PlayerPrefs.SetInt("blueprints_" + Mq, 4); });
		CarUpgrades up = OpenUpgrades();
		Assert.True(up.buttonLevelUp.gameObject.activeSelf);
		up.LevelUp();
		Assert.Equal(1, Inventory.BlueprintCount(Mq));
		Assert.Equal(2, PlayerPrefs.GetInt(Mq + "_level"));
		Assert.Equal(0, PlayerPrefs.GetInt(Mq + "_level_boost"));
		Assert.Equal("McQueen", UnlockLevelUp.instance.carName.text);
		Assert.True(UnlockLevelUp.instance.levelledUpText.activeSelf);
		Assert.True(TestScene.Open(PanelID.UnlockLvlUp));
		Assert.False(TestScene.Open(PanelID.Garage));

		// Continue closes the level-up panel and reopens the garage with its upgrades screen.
		UnlockLevelUp.instance.ContinueButton();
		Assert.False(TestScene.Open(PanelID.UnlockLvlUp));
		Assert.True(TestScene.Open(PanelID.Garage) && TestScene.Open(PanelID.GarageUpgrades));
		Assert.False(GarageScreenContainer.instance.levelUpParticles.activeSelf);
	}

	[Fact]
	public void UnlockMomentSelectsThenUnlocksCar()
	{
		// A saved car to unlock with 3 blueprints makes boot open the unlock panel with that car
		// selected; it stays locked until two seconds of engine time pass.
		Boot(3, () => { PlayerPrefs.SetString("carToUnlock", "Character_Cruz"); PlayerPrefs.SetInt("blueprints_Character_Cruz", 3); });
		Assert.True(TestScene.Open(PanelID.UnlockCar));
		Assert.Equal(1, Garage.instance.CurrentCarIndex());
		Assert.Equal("Cruz", UnlockCarMoment.instance.carName.text);
		Assert.True(Inventory.IsCharacterLocked("Character_Cruz"));

		Engine.Run(2f);
		Assert.False(Inventory.IsCharacterLocked("Character_Cruz"));
		Assert.Contains("Fidget", Garage.instance.currentCar.GetComponent<Animator>().triggers);
		Assert.Contains("PlaySound SFX/UI/Garage/CarUnlocked", Fabric.EventManager.Instance.Posted);

		UnlockCarMoment.instance.ContinueButton();
		// Continue clears the saved name, uses up Cruz's blueprints and closes the panel.
		Assert.Equal("", PlayerPrefs.GetString("carToUnlock"));
		Assert.Equal(0, Inventory.BlueprintCount("Character_Cruz"));
		Assert.False(TestScene.Open(PanelID.UnlockCar));
	}

	[Fact]
	public void GemsUnlockCar()
	{
		Boot(3, () => { PlayerPrefs.SetInt("currentCarIndex", 1); PlayerPrefs.SetInt("lightningBolts", 60); });
		PanelManager.Instance.EnableScreen(PanelID.Garage);
		UnlockCarWithGems gems = TestScene.Find<UnlockCarWithGems>();
		// Cruz costs 50, so 60 bolts leave 10 and the car is unlocked and shown.
		Assert.Equal("50", gems.price.text);
		Assert.False(gems.lockedObject.activeSelf);
		gems.Clicked();
		Assert.Equal(10, Inventory.LightningBoltCount());
		Assert.False(Inventory.IsCharacterLocked("Character_Cruz"));
		Assert.Equal("Character_Cruz", Garage.instance.currentCar.name);
	}

	[Fact]
	public void GemsShortLeavesCarLocked()
	{
		Boot(3, () => { PlayerPrefs.SetInt("currentCarIndex", 2); PlayerPrefs.SetInt("lightningBolts", 119); });
		PanelManager.Instance.EnableScreen(PanelID.Garage);
		UnlockCarWithGems gems = TestScene.Find<UnlockCarWithGems>();
		// 119 bolts are short of Jackson Storm's price, so the button is disabled and a click
		// changes nothing.
		Assert.False(gems.GetComponent<Button>().interactable);
		Assert.True(gems.lockedObject.activeSelf);
		gems.Clicked();
		Assert.Equal(119, Inventory.LightningBoltCount());
		Assert.True(Inventory.IsCharacterLocked("Character_JacksonStorm"));
	}

	[Theory]
	[InlineData(3, 4, 3, false)]
	[InlineData(2, 3, 3, false)]
	[InlineData(2, 4, 2, false)]
	[InlineData(2, 4, 3, true)]
	public void CanLevelUpRules(int star, int stat, int blueprints, bool can)
	{
		// With both fixed 4s as passed here, only star 2, stat 4 and 3 blueprints allow a level
		// up; star 3, stat 3 or 2 blueprints each block it.
		Assert.Equal(can, CarUpgrades.CanLevelUp(star, 4, stat, 4, blueprints));
	}

	[Fact]
	public void CostsByCarStarAndStat()
	{
		Boot(3);
		CarLevels mq = LevelsCSV.GetCarLevels(0);
		CarLevels storm = LevelsCSV.GetCarLevels(2);
		Assert.Equal(100, mq.SpeedCost(1, 1));
		Assert.Equal(1440, mq.AccelCost(3, 4));
		Assert.Equal(1080, storm.BoostCost(2, 3));
		// For Jackson Storm's speed at star 3, a stat level of 5 costs the same as 4.
		Assert.Equal(storm.SpeedCost(3, 4), storm.SpeedCost(3, 5));
	}

	[Fact]
	public void TutorialStageOneSpeedOnly()
	{
		Boot(1, () => PlayerPrefs.SetInt("lugnuts", 500));
		CarUpgrades up = OpenUpgrades();
		// Stage 1 allows only the speed upgrade and hides the close button; upgrading moves the
		// stage to 2, shows the play hand and disables speed again.
		Assert.True(up.buttonUpgradeSpeed.interactable);
		Assert.False(up.buttonUpgradeAccel.interactable);
		Assert.False(up.closeButton.gameObject.activeSelf);
		up.UpgradeSpeed();
		Assert.Equal(2, PlayerPrefs.GetInt("playedTutorial"));
		Assert.True(MenuFTUEContainer.instance.playButtonFTUEHand.activeSelf);
		Assert.False(up.buttonUpgradeSpeed.interactable);
	}

	[Fact]
	public void TutorialStageFourLevelUp()
	{
		Boot(4, () => { Stats(1, 4, 4, 4); PlayerPrefs.SetInt("blueprints_" + Mq, 3); });
		CarUpgrades up = OpenUpgrades();
		// Stage 4 with the stats maxed shows the level-up hand; levelling up moves the stage to 5
		// and brings back the close button.
		Assert.True(MenuFTUEContainer.instance.levelUpFTUEHand.activeSelf);
		Assert.False(up.closeButton.gameObject.activeSelf);
		up.LevelUp();
		Assert.Equal(5, PlayerPrefs.GetInt("playedTutorial"));
		Assert.True(up.closeButton.gameObject.activeSelf);
		Assert.False(MenuFTUEContainer.instance.levelUpFTUEHand.activeSelf);
	}

	[Fact]
	public void NoCoinsPopupAfterUpgradeLeavesNoneAffordable()
	{
		Boot(5, () => PlayerPrefs.SetInt("lugnuts", 100));
		CarUpgrades up = OpenUpgrades();
		Assert.False(MenuFTUEContainer.instance.popupNoCoins.activeSelf);
		// Spending the 100 lugnuts on speed leaves no upgrade affordable, which opens the no-coins
		// popup on the FTUE panel.
		up.UpgradeSpeed();
		Assert.True(MenuFTUEContainer.instance.popupNoCoins.activeSelf);
		Assert.True(TestScene.Open(PanelID.FTUE));
	}

	[Fact]
	public void KeyFourGrantsDebugProgress()
	{
		Boot(3);
		OpenUpgrades();
		Engine.PressKey(KeyCode.Alpha4);
		// The key is read on a frame, so one is run before checking the granted stage, lugnuts and
		// blueprints.
		Engine.Frame();
		Assert.Equal(4, PlayerPrefs.GetInt("playedTutorial"));
		Assert.Equal(100000, Inventory.LugnutCount());
		Assert.Equal(3, Inventory.BlueprintCount(Mq));
	}
}
