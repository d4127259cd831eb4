// Stand-in for the Swrve analytics service: the event records the game hands to SwrveManager. Each
// keeps only its values as the text that SwrveManager logs.
namespace ALVOVIA.Platforms.SwrveManager.Analytics
{
	public class ActionAnalytics
	{
		readonly string text;

		public ActionAnalytics(string name, string category, int value, string detail1, string detail2, string detail3, string location)
		{
			text = string.Join(", ", name, category, value, detail1, detail2, detail3, location);
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class NavigationActionAnalytics
	{
		readonly string text;

		public NavigationActionAnalytics(string action, string location)
		{
			text = action + ", " + location;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class FunnelStepsAnalytics
	{
		readonly string text;

		public FunnelStepsAnalytics(string funnel, int step, string stepName)
		{
			text = funnel + ", " + step + ", " + stepName;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class TimingAnalytics
	{
		readonly string text;

		public TimingAnalytics(int timePlayed, string funnel, int step, string stepName)
		{
			text = timePlayed + ", " + funnel + ", " + step + ", " + stepName;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class PurchaseAnalytics
	{
		readonly string text;

		public PurchaseAnalytics(string item, float cost, int quantity, string currency, string type, int levelIndex, string car, string starLevel)
		{
			text = string.Join(", ", item, cost, quantity, currency, type, levelIndex, car, starLevel);
		}

		public PurchaseAnalytics(string item, float cost, int quantity, string currency, string type, int levelIndex, string car, string starLevel, string level)
			: this(item, cost, quantity, currency, type, levelIndex, car, starLevel)
		{
			text += ", " + level;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class AdActionAnalytics
	{
		readonly string text;

		public AdActionAnalytics(string adType, string placement, string action)
		{
			text = adType + ", " + placement + ", " + action;
		}

		public override string ToString()
		{
			return text;
		}
	}
}
