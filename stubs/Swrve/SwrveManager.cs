// Stand-in for the Swrve analytics service: the scene object that logs analytics events (no network).
using UnityEngine;
using ALVOVIA.Platforms.SwrveManager.Analytics;

namespace ALVOVIA.Platforms.SwrveManager
{
	public class SwrveManager : MonoBehaviour
	{
		public static SwrveManager instance;

		readonly SwrveResourceManager resourceManager = new SwrveResourceManager();

		public SwrveResourceManager SwrveResourceManager
		{
			get { return resourceManager; }
		}

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		public void LogAction(ActionAnalytics action)
		{
			Record("Action", action);
		}

		public void LogNavigationAction(NavigationActionAnalytics action)
		{
			Record("Navigation", action);
		}

		public void LogFunnelAction(FunnelStepsAnalytics action)
		{
			Record("Funnel", action);
		}

		public void LogTimingAction(TimingAnalytics action)
		{
			Record("Timing", action);
		}

		public void LogSwrvePurchase(string item, int cost, int quantity, string currency)
		{
			Record("SwrvePurchase", item + ", " + cost + ", " + quantity + ", " + currency);
		}

		public void LogPurchaseAction(PurchaseAnalytics action)
		{
			Record("Purchase", action);
		}

		public void LogAdAction(AdActionAnalytics action)
		{
			Record("Ad", action);
		}

		void Record(string kind, object values)
		{
			Debug.Log("[Swrve] " + kind + ": " + values);
		}
	}
}
