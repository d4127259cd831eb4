// Stand-in for the mobile ad SDK: the events the ad service raises back into the game.
using System;

namespace Cytera.MobileConnector.Ads
{
	public static class MCAdsManager
	{
		public static event Action<string> rewardedVideoAdDidLoadAdEvent;
		public static event Action<string> rewardedVideoAdDidFailToLoadEvent;
		public static event Action<string> rewardedVideoAdDidAppearEvent;
		public static event Action<string> rewardedVideoAdDidDisappearEvent;
		public static event Action<string> rewardedVideoAdShouldRewardEvent;

		public static event Action<string> interstitialDidLoadAdEvent;
		public static event Action<string> interstitialDidFailToLoadAdEvent;
		public static event Action<string> interstitialWillAppearAdEvent;
		public static event Action<string> interstitialDidDismissEvent;

		internal static void RaiseRewardedVideoDidLoad(string adUnit) { Raise(rewardedVideoAdDidLoadAdEvent, adUnit); }
		internal static void RaiseRewardedVideoDidAppear(string adUnit) { Raise(rewardedVideoAdDidAppearEvent, adUnit); }
		internal static void RaiseRewardedVideoDidDisappear(string adUnit) { Raise(rewardedVideoAdDidDisappearEvent, adUnit); }
		internal static void RaiseRewardedVideoShouldReward(string adUnit) { Raise(rewardedVideoAdShouldRewardEvent, adUnit); }

		internal static void RaiseInterstitialDidLoad(string adUnit) { Raise(interstitialDidLoadAdEvent, adUnit); }
		internal static void RaiseInterstitialWillAppear(string adUnit) { Raise(interstitialWillAppearAdEvent, adUnit); }
		internal static void RaiseInterstitialDidDismiss(string adUnit) { Raise(interstitialDidDismissEvent, adUnit); }

		static void Raise(Action<string> handler, string adUnit)
		{
			if (handler != null)
				handler(adUnit);
		}
	}
}
