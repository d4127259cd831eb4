/*
 * Covers the shop, the daily rewards and the ad rules through the menu scene. Panels are shown by
 * activating named children of the Canvas object. Results are read back from the panel fields, the
 * Inventory counts, saved PlayerPrefs keys and the call lists recorded by the store and ad
 * bindings. Several tests seed PlayerPrefs before boot, such as purchase counts, the last claim
 * date or the age, so the panels build from that state.
 */
using System;
using System.IO;
using System.Linq;
using Cytera.MobileConnector.Ads;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Ad = MopubManager.AdType;

public class ShopTests
{
	/// <summary>
	/// Finds a direct child of Canvas by name and sets whether it is active. A panel is reopened by
	/// calling this with false and then with true.
	/// </summary>
	static GameObject Canvas(string name, bool open)
	{
		GameObject go = GameObject.Find("Canvas").transform.Find(name).gameObject;
		go.SetActive(open);
		return go;
	}

	/// <summary>
	/// The notifier selects the gems screen before the Shop object is activated.
	/// </summary>
	static ShopPanel OpenShop()
	{
		TestScene.Find<ShopPanelNotifier>().ShopShowGemsScreen();
		return Canvas("Shop", true).GetComponent<ShopPanel>();
	}

	[Fact]
	public void ShopShowsDealsAndFailsUnpaid()
	{
		TestScene.Boot();
		ShopPanel shop = OpenShop();
		Assert.True(shop.gemsScreenContainer.activeSelf);
		Assert.False(shop.packsScreenContainer.activeSelf);
		ShopDeal deal = shop.deals[0];
		Assert.Equal("Starter Pack", deal.nameText.text);
		Assert.Equal(new[] { "StarterPack_1", "Character_Cruz" }, new[] { deal.image1.sprite.name, deal.image2.sprite.name });
		Assert.Equal(string.Format("{0:n0} Lugnuts\n50 Lightning Bolts\n3 x Blueprints (Cruz)\n", 5000), deal.contentsText.text);
		Assert.EndsWith("6 x Blueprints (Jackson Storm)\n3 x Power-ups\n", shop.deals[1].contentsText.text);
		// The cost text stays empty. With no real store behind it, the confirmed buy is only
		// recorded, lands on the failed panel and saves no purchase.
		Assert.Equal("", deal.costText.text);
		deal.Purchase();
		Assert.True(shop.confirmationPanel.activeSelf);
		shop.ConfirmPurchase();
		Assert.Contains("BuyConsumable com.mainmenu.starterpack1 com.mainmenu.starter_pack_1", IAPManager.Calls);
		Assert.False(shop.verifyingPanel.activeSelf);
		Assert.True(shop.purchaseFailedPanel.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("purchasesOfcom.mainmenu.starterpack1", 0));
	}

	[Fact]
	public void PurchaseGrantsEveryItemAndRefreshes()
	{
		string path = TestScene.Boot();
		ShopPanel shop = OpenShop();
		ShopDeal deal = shop.deals[0];
		deal.Purchase();
		// Invoking the success callback grants the whole pack, updates the header labels, saves
		// PlayerPrefs to the text file, and moves the first slot on to the next pack.
		shop.onLastPurchaseSuccessful();
		Assert.Equal(5000, Inventory.LugnutCount());
		Assert.Equal(50, Inventory.LightningBoltCount());
		Assert.Equal(3, Inventory.BlueprintCount("Character_Cruz"));
		Assert.Equal(string.Format("x{0:n0}", 5000), shop.coinsAmountLabel.text);
		Assert.Equal("x50", shop.gemsAmountLabel.text);
		Assert.Equal("x3", shop.blueprintAmountLabels[0].text);
		Assert.True(shop.packPurchasePopup.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("purchasesOfcom.mainmenu.starterpack1"));
		Assert.Contains("lugnuts\t5000", File.ReadAllText(Path.Combine(path, "PlayerPrefs.txt")));
		Assert.Equal("Racer Pack", deal.nameText.text);

		deal.Purchase();
		shop.onLastPurchaseSuccessful();
		// The second pack adds 3 blueprints to one car: either Cruz, already at 3, reaches 6, or
		// another car reaches 3. It also gives 2 of each boost, and with nothing left for the
		// slot, the slot is hidden.
		string car = Array.Find(MainMenuScene.CarNames, c => Inventory.BlueprintCount(c) == (c == "Character_Cruz" ? 6 : 3));
		Assert.NotNull(car);
		Assert.Equal("x3", shop.blueprintAmountLabels[0].text);
		Assert.False(shop.gemsContainer.activeSelf);
		Assert.True(shop.powerupsContainer.activeSelf);
		Assert.Equal(new[] { 2, 2, 2 }, new[] { PlayerPrefs.GetInt("nosBoosts"), PlayerPrefs.GetInt("magnetBoosts"), PlayerPrefs.GetInt("pickupBoosts") });
		Assert.False(deal.container.activeSelf);
		Assert.True(shop.packsTab.activeSelf);
	}

	[Theory]
	[InlineData(false, 2, false)]
	[InlineData(true, 1, true)]
	public void SoldOutDealsHide(bool payer, int megaBought, bool megaShown)
	{
		// Both starter packs are already bought. Two mega pack buys by a non-payer hide that pack,
		// remove the packs tab and fall back to the gems screen. One buy by a payer keeps it
		// listed as the Champion Pack.
		TestScene.Boot(() =>
		{
			PlayerPrefs.SetInt("isPayingPlayer", payer ? 1 : 0);
			PlayerPrefs.SetInt("purchasesOfcom.mainmenu.starterpack1", 1);
			PlayerPrefs.SetInt("purchasesOfcom.mainmenu.starterpack2", 1);
			PlayerPrefs.SetInt("purchasesOfcom.mainmenu.megapack1", megaBought);
		});
		ShopPanelNotifier notifier = TestScene.Find<ShopPanelNotifier>();
		notifier.ShopShowPacksScreen();
		ShopPanel shop = Canvas("Shop", true).GetComponent<ShopPanel>();
		Assert.False(shop.deals[0].container.activeSelf);
		Assert.Equal(megaShown, shop.deals[1].container.activeSelf);
		Assert.Equal(megaShown, shop.packsTab.activeSelf);
		Assert.Equal(megaShown, shop.packsScreenContainer.activeSelf);
		Assert.Equal(!megaShown, shop.gemsScreenContainer.activeSelf);
		if (megaShown)
			Assert.Equal("Champion Pack", shop.deals[1].nameText.text);
	}

	[Fact]
	public void RewardPanelFillsBoxesAndClaims()
	{
		TestScene.Boot();
		RewardPanel panel = Canvas("DailyRewards", true).GetComponent<RewardPanel>();
		// Box 0 holds 100 lugnuts and box 6 holds a box worth 3. Claiming grants the first box,
		// and after the panel is reopened the claim button is gone.
		DailyRewardBox first = panel.drBoxes[0].GetComponent<DailyRewardBox>(), last = panel.drBoxes[6].GetComponent<DailyRewardBox>();
		Assert.Equal("100", first.amountText.text);
		Assert.Same(first.lugnutsSprite, first.icon.sprite);
		Assert.Equal("3", last.amountText.text);
		Assert.Same(last.gachaSprite, last.icon.sprite);
		Assert.True(panel.claimRewardButton.activeSelf);
		panel.ReceivedReward();
		Assert.Equal(100, Inventory.LugnutCount());
		Canvas("DailyRewards", false);
		Canvas("DailyRewards", true);
		Assert.False(panel.claimRewardButton.activeSelf);
	}

	[Theory]
	[InlineData(0, false, 3)]
	[InlineData(-1, true, 4)]
	[InlineData(-2, true, 0)]
	public void StreakFollowsLastClaim(int daysAgo, bool due, int day)
	{
		// With day 3 claimed today, nothing is due and the index stays at 3. If it was claimed
		// yesterday, the next box, 4, is due. If it was claimed two days ago, the streak restarts
		// at 0.
		TestScene.Boot(() => Claimed(daysAgo, 3));
		RewardPanel panel = Canvas("DailyRewards", true).GetComponent<RewardPanel>();
		Assert.Equal(due, panel.claimRewardButton.activeSelf);
		Assert.Equal(day, RewardsManager.currentDaysIdx);
	}

	/// <summary>
	/// daysAgo is added to today, so past claims use negative numbers. The date is stored in
	/// yyyy-MM-dd form together with the last claimed day index.
	/// </summary>
	static void Claimed(int daysAgo, int day)
	{
		PlayerPrefs.SetString("dailyRewardLastClaimDate", DateTime.Now.Date.AddDays(daysAgo).ToString("yyyy-MM-dd"));
		PlayerPrefs.SetInt("dailyRewardLastClaimDay", day);
	}

	[Fact]
	public void GachaDayGrantsBlueprintsToRandomCar()
	{
		// A claim yesterday on day 5 makes today's reward the gacha box, which gives 3 blueprints
		// to a randomly picked car and records that car on the current level info. The gacha scene
		// clone is gone after about three seconds, its three box sounds were posted in order, and
		// day 6 is saved.
		TestScene.Boot(() => Claimed(-1, 5));
		Canvas("DailyRewards", true).GetComponent<RewardPanel>().ReceivedReward();
		string owner = Global.CurrentLevelInfo.gachaBlueprintOwner;
		Assert.Contains(owner, MainMenuScene.CarNames);
		Assert.Equal(3, Inventory.BlueprintCount(owner));
		Assert.NotNull(GameObject.Find("GachaScene(Clone)"));
		Engine.Run(3.1f);
		Assert.Null(GameObject.Find("GachaScene(Clone)"));
		Assert.Equal(new[] { "PlaySound SFX/UI/Rewards/BoxFalls", "PlaySound SFX/UI/Rewards/BoxIdle", "PlaySound SFX/UI/Rewards/BoxShakesOpen" }, Fabric.EventManager.Instance.Posted.FindAll(e => e.Contains("Rewards/")));
		Assert.Equal(6, PlayerPrefs.GetInt("dailyRewardLastClaimDay"));
		// A second claim the same day grants nothing.
		Canvas("DailyRewards", true).GetComponent<RewardPanel>().ReceivedReward();
		// Total blueprints across all cars stay at 3, so the repeat claim granted nothing.
		Assert.Equal(3, MainMenuScene.CarNames.Sum(Inventory.BlueprintCount));
	}

	/// <summary>
	/// Marks the age gate as passed with age 15, which the ad binding then receives as the guest
	/// age.
	/// </summary>
	static void AdsReady()
	{
		PlayerPrefs.SetInt("ShownAgeGate", 1);
		PlayerPrefs.SetInt("age", 15);
	}

	[Theory]
	[InlineData(1080, 1920, 420f, "PHONE")]
	[InlineData(1536, 2048, 264f, "TABLET")]
	public void InitialiseSetsUnitsForScreen(int width, int height, float dpi, string form)
	{
		// Screen size and dpi are static and are restored right after boot to the phone values.
		// 1080x1920 at 420 picks the phone ad unit, and 1536x2048 at 264 picks the tablet one.
		Screen.width = width; Screen.height = height; Screen.dpi = dpi;
		try { TestScene.Boot(AdsReady); }
		finally { Screen.width = 1080; Screen.height = 1920; Screen.dpi = 420f; }
		Assert.Contains("SetGuestAge 15", MCAdsBinding.Calls);
		Assert.Contains(MCAdsBinding.Calls, c => c.StartsWith("InitializeInterstitialAdSystem YOUR_" + form + "_APP_STARTUP"));
	}

	[Fact]
	public void StartupInterstitialGoesThroughInterum()
	{
		TestScene.Boot(() =>
		{
			AdsReady();
			PlayerPrefs.SetInt("playedTutorial", 3);
			PlayerPrefs.SetInt("finishedLevel_3", 1);
		});
		// A player past the tutorial with level 3 finished gets the startup interstitial on tap,
		// routed through Interum and back to MainMenu. The watch is counted under the post-game
		// interstitial keys, with a timestamp from the last minute.
		TestScene.Find<MenuLogic>().TapToPlay();
		Engine.Run(1f);
		Assert.Equal(new[] { "Interum", "MainMenu" }, Engine.LoadedScenes.GetRange(Engine.LoadedScenes.Count - 2, 2));
		Assert.Contains("ShowInterstitialAd YOUR_PHONE_APP_STARTUP_AD_UNIT_ID", MCAdsBinding.Calls);
		Assert.Equal(1, PlayerPrefs.GetInt("POST_GAME_INTERSTITIALtimesWatched"));
		Assert.True(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("POST_GAME_INTERSTITIALlastDayWatched")) < TimeSpan.FromMinutes(1));
	}

	[Fact]
	public void RewardedAdCallsBack()
	{
		TestScene.Boot(AdsReady);
		bool rewarded = false;
		// The callback must have run by the time WatchRewardedAd returns, and the soft fail count
		// must be 1.
		MopubManager.instance.WatchRewardedAd(Ad.SOFT_FAIL_CONTINUE, () => rewarded = true);
		Assert.True(rewarded);
		Assert.Equal(1, PlayerPrefs.GetInt("SOFT_FAIL_CONTINUEtimesWatched"));
	}

	[Theory]
	[InlineData(Ad.APP_STARTUP_INTERSTITIAL, true, true, 0, 0, false)]
	[InlineData(Ad.PRE_GAME_INTERSTITIAL, false, false, 0, 0, false)]
	[InlineData(Ad.SOFT_FAIL_CONTINUE, false, false, 0, 0, false)]
	[InlineData(Ad.SOFT_FAIL_CONTINUE, false, true, 3, 200, false)]
	[InlineData(Ad.PRE_GAME_INTERSTITIAL, false, true, 1, 100, false)]
	[InlineData(Ad.PRE_GAME_INTERSTITIAL, false, true, 2, 200, false)]
	[InlineData(Ad.PRE_GAME_INTERSTITIAL, false, true, 2, 400, true)]
	[InlineData(Ad.SOFT_FAIL_CONTINUE, false, true, 9, 90000, true)]
	public void AdRules(Ad ad, bool payer, bool reached, int times, int secondsAgo, bool shown)
	{
		// Each case seeds a watch history and asks whether the ad may show. Paying players, levels
		// before 5 and recent watches give false; 400 seconds after two watches, or 90000 seconds
		// after nine, give true. Soft fail uses its own keys, while both interstitial types share
		// the post-game keys.
		TestScene.Boot(AdsReady);
		AdDataCSV.ReadData();
		PlayerPrefs.SetInt("isPayingPlayer", payer ? 1 : 0);
		PlayerPrefs.SetInt("finishedLevel_4", reached ? 1 : -1);
		Global.CurrentLevelInfo.levelIndex = reached ? 5 : 0;
		string key = ad == Ad.SOFT_FAIL_CONTINUE ? "SOFT_FAIL_CONTINUE" : "POST_GAME_INTERSTITIAL";
		// A secondsAgo of zero leaves the last-watched date unset.
		if (secondsAgo > 0)
			PlayerPrefs.SetString(key + "lastDayWatched", DateTime.Now.AddSeconds(-secondsAgo).ToString());
		PlayerPrefs.SetInt(key + "timesWatched", times);
		Assert.Equal(shown, MopubManager.instance.CheckShouldDisplayAd(ad));
	}
}
