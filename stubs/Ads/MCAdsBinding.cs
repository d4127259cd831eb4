// Stand-in for the mobile ad SDK: the calls into the ad service (no network; every initialised unit
// is loaded, and says so on the next frame, as the SDK does once an ad has loaded).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cytera.MobileConnector.Ads
{
	public static class MCAdsBinding
	{
		static readonly HashSet<string> rewardedUnits = new HashSet<string>();
		static readonly HashSet<string> interstitialUnits = new HashSet<string>();

		// Every call in order, e.g. "ShowRewardedVideo unit", for a host or test to read.
		public static readonly List<string> Calls = new List<string>();

		public static int GuestAge { get; private set; }

		// Starts the ad stand-in fresh: no units, no calls, no guest details. Subscribers stay.
		public static void Reset()
		{
			rewardedUnits.Clear();
			interstitialUnits.Clear();
			Calls.Clear();
			MCAdsCallbacks.Clear();
			GuestAge = 0;
		}

		public static void ReportApplicationOpen(string appId)
		{
			Log("ReportApplicationOpen " + appId);
		}

		public static void SetGuestAge(int age)
		{
			Log("SetGuestAge " + age);
			GuestAge = age;
		}

		public static void SetGuestIsPayer(bool isPayer)
		{
			Log("SetGuestIsPayer " + isPayer);
		}

		public static void InitializeRewardedVideo(string[] adUnitIds)
		{
			Log("InitializeRewardedVideo " + Join(adUnitIds));
			if (adUnitIds == null)
				return;
			foreach (string adUnit in adUnitIds)
			{
				if (string.IsNullOrEmpty(adUnit))
					continue;
				rewardedUnits.Add(adUnit);
				MCAdsCallbacks.Later(MCAdsManager.RaiseRewardedVideoDidLoad, adUnit);
			}
		}

		public static void InitializeInterstitialAdSystem(string[] adUnitIds)
		{
			Log("InitializeInterstitialAdSystem " + Join(adUnitIds));
			if (adUnitIds == null)
				return;
			foreach (string adUnit in adUnitIds)
			{
				if (string.IsNullOrEmpty(adUnit))
					continue;
				interstitialUnits.Add(adUnit);
				MCAdsCallbacks.Later(MCAdsManager.RaiseInterstitialDidLoad, adUnit);
			}
		}

		public static bool IsRewardedVideoReady(string adUnit)
		{
			bool ready = adUnit != null && rewardedUnits.Contains(adUnit);
			Log("IsRewardedVideoReady " + adUnit + " -> " + ready);
			return ready;
		}

		public static bool IsInterstitalAdReady(string adUnit)
		{
			bool ready = adUnit != null && interstitialUnits.Contains(adUnit);
			Log("IsInterstitalAdReady " + adUnit + " -> " + ready);
			return ready;
		}

		public static void ShowRewardedVideo(string adUnit)
		{
			Log("ShowRewardedVideo " + adUnit);
			if (adUnit == null || !rewardedUnits.Contains(adUnit))
			{
				Debug.LogWarning("[MCAds] rewarded unit " + adUnit + " is not loaded; nothing shown");
				return;
			}
			MCAdsManager.RaiseRewardedVideoDidAppear(adUnit);
			MCAdsManager.RaiseRewardedVideoShouldReward(adUnit);
			MCAdsManager.RaiseRewardedVideoDidDisappear(adUnit);
		}

		public static void ShowInterstitialAd(string adUnit)
		{
			Log("ShowInterstitialAd " + adUnit);
			if (adUnit == null || !interstitialUnits.Contains(adUnit))
			{
				Debug.LogWarning("[MCAds] interstitial unit " + adUnit + " is not loaded; nothing shown");
				return;
			}
			MCAdsManager.RaiseInterstitialWillAppear(adUnit);
			MCAdsManager.RaiseInterstitialDidDismiss(adUnit);
		}

		public static void PauseRewardedVideo()
		{
			Log("PauseRewardedVideo");
		}

		public static void ResumeRewardedVideo()
		{
			Log("ResumeRewardedVideo");
		}

		static void Log(string entry)
		{
			Calls.Add(entry);
			Debug.Log("[MCAds] " + entry);
		}

		static string Join(string[] items)
		{
			return items == null ? "(none)" : string.Join(", ", items);
		}
	}

	// The SDK's messages back into the game: an object kept across scenes that raises each one on
	// the frame after it was queued.
	public class MCAdsCallbacks : MonoBehaviour
	{
		static MCAdsCallbacks instance;
		static readonly List<Action> queued = new List<Action>();

		internal static void Later(Action<string> raise, string adUnit)
		{
			if (!instance)
			{
				GameObject go = new GameObject("MCAdsCallbacks");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<MCAdsCallbacks>();
			}
			queued.Add(() => raise(adUnit));
		}

		internal static void Clear()
		{
			queued.Clear();
		}

		void Update()
		{
			Action[] due = queued.ToArray();
			queued.Clear();
			foreach (Action message in due)
				message();
		}
	}
}
