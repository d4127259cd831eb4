// Stand-in for the Swrve analytics service: the event records the game hands to SwrveManager. Each
// keeps only its values as the text that SwrveManager logs.
namespace ALVOVIA.Platforms.SwrveManager.Analytics
{
	public abstract class AnalyticsRecord
	{
		protected string text;

		public override string ToString()
		{
			return text;
		}
	}

	public class ActionAnalytics : AnalyticsRecord
	{
		public ActionAnalytics(string name, string category, int value, string detail1, string detail2, string detail3, string location)
		{
			text = string.Join(", ", name, category, value, detail1, detail2, detail3, location);
		}
	}

	public class NavigationActionAnalytics : AnalyticsRecord
	{
		public NavigationActionAnalytics(string action, string location)
		{
			text = action + ", " + location;
		}
	}

	public class FunnelStepsAnalytics : AnalyticsRecord
	{
		public FunnelStepsAnalytics(string funnel, int step, string stepName)
		{
			text = funnel + ", " + step + ", " + stepName;
		}
	}

	public class TimingAnalytics : AnalyticsRecord
	{
		public TimingAnalytics(int timePlayed, string funnel, int step, string stepName)
		{
			text = timePlayed + ", " + funnel + ", " + step + ", " + stepName;
		}
	}

	public class PurchaseAnalytics : AnalyticsRecord
	{
		public PurchaseAnalytics(string item, float cost, int quantity, string currency, string type, int levelIndex, string car, string starLevel)
		{
			text = string.Join(", ", item, cost, quantity, currency, type, levelIndex, car, starLevel);
		}

		public PurchaseAnalytics(string item, float cost, int quantity, string currency, string type, int levelIndex, string car, string starLevel, string level)
			: this(item, cost, quantity, currency, type, levelIndex, car, starLevel)
		{
			text += ", " + level;
		}
	}

	public class AdActionAnalytics : AnalyticsRecord
	{
		public AdActionAnalytics(string adType, string placement, string action)
		{
			text = adType + ", " + placement + ", " + action;
		}
	}
}
