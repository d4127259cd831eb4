#define ADS_ENABLED

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Cytera.MobileConnector.Ads;
using SwrveManager = ALVOVIA.Platforms.SwrveManager;

#if UNITY_EDITOR
using UnityEditor;

#elif UNITY_ANDROID
using Cytera.MobileConnector;

#endif

public class MopubManager : MonoBehaviour
{
	#region Constants
	private static bool initialised = false;

	private const string playerPrefsSuffixLastWatched = "lastDayWatched";
	private const string playerPrefsSuffixTimesWatched = "timesWatched";
	#endregion Constants

	#region Types

	// WARNING! This type needs to match the same type declared on the Java side of the API for all ad unit types.
	// If you need to add a new ad unit, be sure to:
	// - Add the new ad unit to this enum definition
	// - Add the new ad unit to the enum definition on the Java side (the AdUnitType enum within MCAdsBinding.java)
	// - Add the ID of the new ad unit to the bridge ad config file (see the readme in /Plugins/Android/MCAdsBindings.java
	//   for details on the config file)
	//
	// This type is also declared in the platform-specific native plugin scripts in Unity.
	public enum AdType
	{
		POST_GAME_BONUS_CURRENCY = 0,
		APP_STARTUP_INTERSTITIAL,
		PRE_GAME_INTERSTITIAL,
		POST_GAME_INTERSTITIAL,
		SOFT_FAIL_CONTINUE,
	}

	#endregion Types

	public string appID;

	Action rewardedAdOnReward;
	Action interstitialAdOnFinish;

	Dictionary<AdType, string> adUnitsReward;
	Dictionary<AdType, string> adUnitsInterstitial;

	public static MopubManager instance;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
	}


	#region Private Methods

	public void Initialise(int age)
	{
		if (initialised)
			return;

#if ADS_ENABLED

		Debug.Log("[MOPUBMANAGER] Initialise(" + age + ")");

		// These 3 calls must be executed by every game, as early in the life of the app as possible.

		// 1. Call this first to set up ad reporting.
		MCAdsBinding.ReportApplicationOpen(appID);

		// 2. Call this to specify the age of the user so that the ad server knows how to display ads.
		MCAdsBinding.SetGuestAge(age);

		// 3. If a customer has purchased an in-app item, call this to tell the ad system to not show ads.
		MCAdsBinding.SetGuestIsPayer(PlayerPrefs.GetInt("isPayingPlayer", 0) == 1);

		// Set up a dictionary to store the ad unit IDs.
		adUnitsReward = new Dictionary<AdType, string>();
		adUnitsInterstitial = new Dictionary<AdType, string>();

		//
		// IMPORTANT: When adding a new ad unit, be sure to make the same update to the bridge config file.
		// See the readme file in /Plugins/Android/MCAdsBindings.java for details on the config file.
		//

		// Set up the reward ID.
		adUnitsReward.Add(AdType.POST_GAME_BONUS_CURRENCY, "YOUR_BONUS_CURRENCY_REWARDED_AD_UNIT_ID");

		// Because of the way Mopub works, we need to determine for ourselves whether we're using a phone or a tablet, and use different
		// ad units for each one, rather than letting Mopub handle it based on form factor.

		// During our tests, we found the 7" was 6.91"/17.5cm, and 6.185"/15.7cm for an iPhone 5.
		// Therefore, any screen above 6.5" diagonal should be a tablet.
        if (DeviceDiagonalSizeInInches() > 6.5f)
		{
			adUnitsInterstitial.Add(AdType.APP_STARTUP_INTERSTITIAL, "YOUR_TABLET_APP_STARTUP_AD_UNIT_ID");
			adUnitsInterstitial.Add(AdType.PRE_GAME_INTERSTITIAL, "YOUR_TABLET_PRE_GAME_AD_UNIT_ID");
			adUnitsInterstitial.Add(AdType.POST_GAME_INTERSTITIAL, "YOUR_TABLET_POST_GAME_AD_UNIT_ID");
		}
		else
		{
			adUnitsInterstitial.Add(AdType.APP_STARTUP_INTERSTITIAL, "YOUR_PHONE_APP_STARTUP_AD_UNIT_ID");
			adUnitsInterstitial.Add(AdType.PRE_GAME_INTERSTITIAL, "YOUR_PHONE_PRE_GAME_AD_UNIT_ID");
			adUnitsInterstitial.Add(AdType.POST_GAME_INTERSTITIAL, "YOUR_PHONE_POST_GAME_AD_UNIT_ID");
		}

		adUnitsReward.Add(AdType.SOFT_FAIL_CONTINUE, "YOUR_SOFT_FAIL_CONTINUE_REWARDED_AD_UNIT_ID");

		// Initialise the reward video ad.
		string[] adUnitIDsReward = new List<string>(adUnitsReward.Values).ToArray();
		MCAdsBinding.InitializeRewardedVideo(adUnitIDsReward);

		// Initialise the interstitial video ad.
		string[] adUnitIDsInterstitial = new List<string>(adUnitsInterstitial.Values).ToArray();
		MCAdsBinding.InitializeInterstitialAdSystem(adUnitIDsInterstitial);

		// Remove any delegates that may already be assigned (e.g. through scene changes), so we don't end up with them more than once.
		RemoveAllDelegates();

		// Sign up for any events we want to know about.
		MCAdsManager.rewardedVideoAdDidLoadAdEvent += RewardedVideoDidLoadAd;
        MCAdsManager.rewardedVideoAdDidFailToLoadEvent += RewardedVideoAdDidFailToLoad;
        MCAdsManager.rewardedVideoAdDidAppearEvent += RewardedVideoAdDidAppear;
        MCAdsManager.rewardedVideoAdDidDisappearEvent += RewardedVideoAdDidDisappear;
        MCAdsManager.rewardedVideoAdShouldRewardEvent += RewardedVideoAdShouldReward;

        MCAdsManager.interstitialDidLoadAdEvent += InterstitialDidLoadAdEvent;
        MCAdsManager.interstitialDidFailToLoadAdEvent += InterstitialDidFailToLoadAdEvent;
        MCAdsManager.interstitialWillAppearAdEvent += InterstitialWillAppearAdEvent;
        MCAdsManager.interstitialDidDismissEvent += InterstitialDidDismissEvent;

		initialised = true;

#endif // ADS_ENABLED
	}

	/// <summary>
	/// Determines the screen diagonal size in inches (hopefully).
	/// </summary>
	/// 
	/// <remarks>
	/// Unity treats the width and height of the screen as the shortest and longest sides respectively,
	/// regardless of the oriented of the screen, so it's safe to use them both without comparison.
	/// </remarks>
	/// 
	/// <returns>The device's screen diagonal size in inches.</returns>
	public static float DeviceDiagonalSizeInInches()
	{
		// Unity can only get the current screen DPI, not the native one, so we need a different method.
		float width = SplashScreenLoader.screenFullWidth / SplashScreenLoader.screenFullDpi;
		float height = SplashScreenLoader.screenFullHeight / SplashScreenLoader.screenFullDpi;
		float diag = Mathf.Sqrt(width * width + height * height);

        Debug.Log("Diagonal screen size = " + diag + " inches");
		return diag;
	}

	void OnApplicationPause(bool pause)
    {
		if (pause)
		{
			MCAdsBinding.PauseRewardedVideo();
		}
		else
		{
			MCAdsBinding.ResumeRewardedVideo();
		}
	}

    /// <summary>
    /// Shows an interstitial ad if it's both not too early to show it, and if it's ready to play.
    /// </summary>
    /// 
    /// <param name="adType">The ad to attempt to play</param>
    /// <returns>Returns <see langword="true"/> if ad is shown, or <see langword="false"/> if not.</returns>
    public bool ShowInterstitialIfNecessary(AdType adType)
    {
        if (instance.CheckShouldDisplayAd(adType))
        {
	        Debug.Log ("[INTERSTITIAL CHECK] Ad ready and enough time passed since last one, loading Interim scene.");
			StartCoroutine(LoadInterimSceneAndPlayInterstitial(adType));
            return true;
        }

        Debug.Log("[INTERSTITIAL CHECK] Enough time passed but ad not ready, continuing.");
        return false;
    }

	IEnumerator LoadInterimSceneAndPlayInterstitial(AdType adType)
	{
		InterimScene.sceneToLoad = "MainMenu";
		InterimScene.interstitialAdToPlay = adType;

        GameObject.Instantiate(Resources.Load("UI/LoadingScreen") as GameObject);

		if (GameLogic.instance != null)
			GameLogic.instance.EndMusic();

		// Small delay so that we really trust the scene-change - otherwise the screen can go black for a split-second before loading the interim scene.
		yield return new WaitForSecondsRealtime(0.5f);

		UnityEngine.SceneManagement.SceneManager.LoadScene("Interum");
	}

	#region Checking for times since last watch, and checking ad availability.

	public bool CheckShouldDisplayAd(AdType adType)
	{
		// Check data exists for this ad type.
		if (!AdDataCSV.database.ContainsKey(adType))
		{
			Debug.LogError("[MOPUBMANAGER] CheckShouldDisplayAd: Data not found for ad " + adType + " in the AdData CSV, not displaying!");
			return false;
		}

		AdDataCSV.AdData adData = AdDataCSV.database[adType];

		// Without this check, we get nulls from Swrve until we login, which fills the logs with errors.
		if (SwrveManager.SwrveManager.instance)
		{
			SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("interstitial_video", "Post Game", "trigger_achieved"));
		}
	
		// Is this ad even relevant to this type of user?
		bool isPayer = PlayerPrefs.GetInt("isPayingPlayer", 0) == 1;
		if ((isPayer && adData.payerType == BundleCosts.PayerType.Nonpayer) || (!isPayer && adData.payerType == BundleCosts.PayerType.Payer))
		{
			Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: Is paying player, not displaying " + adType);
			return false;
		}

		// These different ad types use different ad systems, so choose the correct one.
		bool isInterstitial = adType == AdType.APP_STARTUP_INTERSTITIAL || adType == AdType.PRE_GAME_INTERSTITIAL || adType == AdType.POST_GAME_INTERSTITIAL;

		// Check the highest level has reached the minimum level.
		// NB At the moment we're using PlayerPrefs as that's what the Career Level I wrote does. In the future, it'll
		// be better to use some kind of game state though.
		if (isInterstitial)
		{
			if (PlayerPrefs.GetInt("finishedLevel_" + (adData.firstLevel - 1), -1) < 0)
			{
				Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: Highest level is less than " + adData.firstLevel + " for " + adType + ", not displaying");
				return false;
			}
		}
		else
		{
			if (Global.CurrentLevelInfo.levelIndex < adData.firstLevel)
			{
				Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: Current level is less than " + adData.firstLevel + " for " + adType + ", not displaying");
				return false;
			}
		}

		// Check the ad is actually ready to show.
		// NB the functions used are actually asking if an ad is ready *if* one of the correct transitions are made.
		// For example, IsInterstitalAdReady might be true even if you can't really show it yet, but as long as
		// ShowInterstitialAd gets called after a user flip, then it will show.
		bool adIsReady;
		if (isInterstitial)
		{
			adIsReady = MCAdsBinding.IsInterstitalAdReady(adUnitsInterstitial[adType]);
		}
		else
		{
			adIsReady = MCAdsBinding.IsRewardedVideoReady(adUnitsReward[adType]);
		}

		if (!adIsReady)
		{
			Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: Ad '" + adType + "' isn't ready yet, not displaying!");
			return false;
		}

		// Check current time versus the last time the video was watched, if it was watched today.

		// The playerprefs keys are the ad unit type with a suffix, defined above.
		// Post-game interstitials share the player-pref keys, but not the ad unit IDs.
		string adKeyPrefix = (isInterstitial) ? AdType.POST_GAME_INTERSTITIAL.ToString() : adType.ToString();
		string lastWatchedString = PlayerPrefs.GetString(adKeyPrefix + playerPrefsSuffixLastWatched, String.Empty);

		Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: lastDayWatched for '" + adKeyPrefix + "' = '" + lastWatchedString + " (firstCooldown = " + adData.firstCooldownTime + ", otherCooldown = " + adData.otherCooldownTime + ")");

		if (lastWatchedString != String.Empty)
		{
			DateTime lastWatchedTime = DateTime.Parse(lastWatchedString);
			if (lastWatchedTime.Date == DateTime.Now.Date)
			{
				int timesWatched = PlayerPrefs.GetInt(adKeyPrefix + playerPrefsSuffixTimesWatched, 0);

				// Check the daily limit - a limit of '-1' means unlimited, so ignore it.
				if (timesWatched >= adData.dailyLimit && adData.dailyLimit >= 0)
				{
					Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: timesWatched (" + timesWatched + ") is greater than daily limit (" + adData.dailyLimit + ") for " + adKeyPrefix + ", not displaying");
					return false;
				}

				int timeSinceLastWatch = (int)DateTime.Now.Subtract(lastWatchedTime).TotalSeconds;
				Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: timeSinceLastWatch = " + timeSinceLastWatch + " seconds, timesWatched = '" + timesWatched + "'");

				// The first watch of the day uses the first cooldown, any later watch uses the other cooldown.
				if (timesWatched == 1 && timeSinceLastWatch < adData.firstCooldownTime)
				{
					Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: timeSinceLastWatch (" + timeSinceLastWatch + ") not yet reached firstCooldownTime (" + adData.firstCooldownTime + ") for " + adKeyPrefix + ", not displaying");
					return false;
				}

				if (timesWatched > 1 && timeSinceLastWatch < adData.otherCooldownTime)
				{
					Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: timeSinceLastWatch (" + timeSinceLastWatch + ") not yet reached otherCooldownTime (" + adData.otherCooldownTime + ") for " + adKeyPrefix + ", not displaying");
					return false;
				}
			}
		}

		if (SwrveManager.SwrveManager.instance)
		{
			switch (adType)
			{
			case AdType.SOFT_FAIL_CONTINUE:
				SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("rewarded_video", "Level Fail", "offer_extended"));
				break;
			case AdType.APP_STARTUP_INTERSTITIAL:
				SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("interstitial_video", "App Startup", "offer_extended"));
				break;
			case AdType.PRE_GAME_INTERSTITIAL:
				SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("interstitial_video", "Pre Game", "offer_extended"));
				break;
			case AdType.POST_GAME_INTERSTITIAL:
				SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("interstitial_video", "Post Game", "offer_extended"));
				break;
			case AdType.POST_GAME_BONUS_CURRENCY:
				SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("rewarded_video", "Post Game", "offer_extended"));
				break;
			}
		}
				
		Debug.Log("[MOPUBMANAGER] CheckShouldDisplayAd: all looks good for " + adType);

		// All checks passed, so try to show ad.
		return true;
	}

	#endregion Checking for times since last watch, and checking ad availability.


	#region Rewardwed Ads

	/// <summary>
	/// Plays a reward video ad if it's not too early to show it, and if it's ready to play.
	/// </summary>
	/// 
	/// <param name="adType">The ad to attempt to play</param>
	/// <param name="onReward">A function to be executed if the ad is played through to the end.</param>
	public void WatchRewardedAd(AdType adType, Action onReward)
	{
		Debug.Log("[MOPUBMANAGER] WatchRewardedAd: Calling MCAdsBinding.IsRewardedVideoReady(" + adUnitsReward[adType] + ")...");
		if (MCAdsBinding.IsRewardedVideoReady(adUnitsReward[adType]))
		{
			Debug.Log("[MOPUBMANAGER] WatchRewardedAd: Setting time variables to prevent immediately watching again.");
			UpdateWatchedTime(adType);

			// Set up the function to be called if the ad gets played fully. This is set as a function to be called after the player presses a button, for example when they want a level retry.
			rewardedAdOnReward = () =>
			{
				onReward();

				if (SwrveManager.SwrveManager.instance)
				{
					switch (adType)
					{
					case AdType.SOFT_FAIL_CONTINUE:
						SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("rewarded_video", "Level Fail", "reward_received"));
						break;
					case AdType.POST_GAME_BONUS_CURRENCY:
						SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("rewarded_video", "Post Game", "reward_received"));
						break;
					default:
						Debug.LogWarning("Unhandled ad type " + adType);
						break;
					}
				}
			};

			Debug.Log("[MOPUBMANAGER] WatchRewardedAd: ...Rewarded ad is ready! Playing now.");
			MCAdsBinding.ShowRewardedVideo(adUnitsReward[adType]);
		}
		else
		{
            Debug.Log("[MOPUBMANAGER] WatchRewardedAd: Ad video not ready, not showing!");
		}

		if (SwrveManager.SwrveManager.instance)
		{
			if (adType == AdType.SOFT_FAIL_CONTINUE)
			{
				SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("rewarded_video", "Level Fail", "offer_accepted"));
			}
			else if(adType == AdType.POST_GAME_BONUS_CURRENCY)
			{
				SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("rewarded_video", "Post Game", "offer_accepted"));
			}
		}
	}

	#endregion Rewarded Ads

	#region Interstitial Ads

	/// <summary>
	/// Plays an interstitial ad if it's not too early to show it, and if it's ready to play.
	/// </summary>
	/// 
	/// <param name="adType">The ad to attempt to play</param>
	/// <param name="onFinish">A function to be executed if the ad is played through to the end.</param>
	public void WatchInterstitialAd(AdType adType, Action onFinish)
	{
		Debug.Log("[MOPUBMANAGER] WatchInterstitialAd: Calling MCAdsBinding.IsIntersitialVideoReady(" + adUnitsInterstitial[adType] + ")...");
		if (MCAdsBinding.IsInterstitalAdReady(adUnitsInterstitial[adType]))
		{
			Debug.Log("[MOPUBMANAGER] WatchInterstitialAd: Setting time variables to prevent immediately watching again.");
			UpdateWatchedTime(AdType.POST_GAME_INTERSTITIAL);

			interstitialAdOnFinish = onFinish;

			Debug.Log("[MOPUBMANAGER] WatchInterstitialAd: ...Interstitial ad is ready! Playing now.");
			MCAdsBinding.ShowInterstitialAd(adUnitsInterstitial[adType]);
		}
		else
		{
			Debug.Log("[MOPUBMANAGER] WatchInterstitialAd: Ad video not ready, not showing!");
		}

		if (SwrveManager.SwrveManager.instance)
		{
			SwrveManager.SwrveManager.instance.LogAdAction(new SwrveManager.Analytics.AdActionAnalytics("interstitial_video", "Level Finish", "offer_accepted"));
		}
	}

	#endregion Interstitial Ads


	#region Updating last watch time.

	void UpdateWatchedTime(AdType adType)
	{
		string lastWatchedKey = adType.ToString() + MopubManager.playerPrefsSuffixLastWatched;
		string lastDayWatched = PlayerPrefs.GetString(lastWatchedKey, string.Empty);

		DateTime currentTime = DateTime.Now;

		if (lastDayWatched != String.Empty)
		{
			DateTime lastWatchedDateTime = DateTime.Parse(lastDayWatched);
			if (currentTime.Date > lastWatchedDateTime.Date)
			{
				PlayerPrefs.SetInt(adType.ToString() + MopubManager.playerPrefsSuffixTimesWatched, 1);
			}
			else
			{
				int timesWatched = PlayerPrefs.GetInt(adType.ToString() + MopubManager.playerPrefsSuffixTimesWatched, 0);
				PlayerPrefs.SetInt(adType.ToString() + MopubManager.playerPrefsSuffixTimesWatched, timesWatched + 1);
			}
		}
		else
		{
			PlayerPrefs.SetInt(adType.ToString() + MopubManager.playerPrefsSuffixTimesWatched, 1);
		}

		PlayerPrefs.SetString(adType.ToString() + MopubManager.playerPrefsSuffixLastWatched, currentTime.ToString());

		Debug.Log("[MOPUBMANAGER] WatchInterstitialAd: Setting lastDayWatched for '" + adType + "' to '" + PlayerPrefs.GetString(adType.ToString() + MopubManager.playerPrefsSuffixLastWatched) + "', and timesWatched to '" + PlayerPrefs.GetInt(adType + MopubManager.playerPrefsSuffixTimesWatched) + "'");
	}

	#endregion Updating last watch time

	#region MopubManager Event Handling

	void RemoveAllDelegates()
	{
		MCAdsManager.rewardedVideoAdDidLoadAdEvent -= RewardedVideoDidLoadAd;
        MCAdsManager.rewardedVideoAdDidFailToLoadEvent -= RewardedVideoAdDidFailToLoad;
        MCAdsManager.rewardedVideoAdDidAppearEvent -= RewardedVideoAdDidAppear;
        MCAdsManager.rewardedVideoAdDidDisappearEvent -= RewardedVideoAdDidDisappear;
        MCAdsManager.rewardedVideoAdShouldRewardEvent -= RewardedVideoAdShouldReward;

        MCAdsManager.interstitialDidLoadAdEvent -= InterstitialDidLoadAdEvent;
        MCAdsManager.interstitialDidFailToLoadAdEvent -= InterstitialDidFailToLoadAdEvent;
        MCAdsManager.interstitialWillAppearAdEvent -= InterstitialWillAppearAdEvent;
        MCAdsManager.interstitialDidDismissEvent -= InterstitialDidDismissEvent;
	}

	void RewardedVideoDidLoadAd(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] RewardedVideoDidLoadAd '" + adUnit + "'");
	}

	void RewardedVideoAdDidFailToLoad(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] RewardedVideoAdDidFailToLoad '" + adUnit + "'");
	}

	void RewardedVideoAdDidAppear(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] RewardedVideoAdDidAppear '" + adUnit + "'");

		// Silence the game's audio while the ad plays.
		AudioListener.volume = 0;
	}

	void RewardedVideoAdDidFailToPlay(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] RewardedVideoAdDidFailToPlay '" + adUnit + "'");
	}

	void RewardedVideoAdDidDisappear(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] RewardedVideoAdDidDisappear '" + adUnit + "'");
		AudioListener.volume = 1;
	}

	void RewardedVideoAdShouldReward(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] RewardedVideoAdShouldReward '" + adUnit + "'");

		if (rewardedAdOnReward != null)
		{
			rewardedAdOnReward();
		}
	}

	void InterstitialDidLoadAdEvent(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] InterstitialDidLoadAdEvent '" + adUnit + "'");
	}

	void InterstitialDidFailToLoadAdEvent(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] InterstitialDidFailToLoadAdEvent '" + adUnit + "'");
	}

	void InterstitialWillAppearAdEvent(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] InterstitialWillAppearAdEvent '" + adUnit + "'");
	}

	void InterstitialDidDismissEvent(string adUnit)
	{
		Debug.Log("[MOPUBMANAGER] InterstitialDidDismissEvent '" + adUnit + "'");

		if (interstitialAdOnFinish != null)
		{
			interstitialAdOnFinish();
		}
	}

	#endregion MopubManager Event Handling

	#endregion Private Methods

}
