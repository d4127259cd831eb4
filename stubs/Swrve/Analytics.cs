// Stand-in for the Swrve analytics service: the event records the game hands to SwrveManager.
namespace ALVOVIA.Platforms.SwrveManager.Analytics
{
	public class ActionAnalytics
	{
		public readonly string name, category;
		public readonly int value;
		public readonly string detail1, detail2, detail3, location;

		public ActionAnalytics(string name, string category, int value, string detail1, string detail2, string detail3, string location)
		{
			this.name = name;
			this.category = category;
			this.value = value;
			this.detail1 = detail1;
			this.detail2 = detail2;
			this.detail3 = detail3;
			this.location = location;
		}

		public override string ToString()
		{
			return string.Join(", ", name, category, value, detail1, detail2, detail3, location);
		}
	}

	public class NavigationActionAnalytics
	{
		public readonly string action, location;

		public NavigationActionAnalytics(string action, string location)
		{
			this.action = action;
			this.location = location;
		}

		public override string ToString()
		{
			return action + ", " + location;
		}
	}

	public class FunnelStepsAnalytics
	{
		public readonly string funnel;
		public readonly int step;
		public readonly string stepName;

		public FunnelStepsAnalytics(string funnel, int step, string stepName)
		{
			this.funnel = funnel;
			this.step = step;
			this.stepName = stepName;
		}

		public override string ToString()
		{
			return funnel + ", " + step + ", " + stepName;
		}
	}

	public class TimingAnalytics
	{
		public readonly int timePlayed;
		public readonly string funnel;
		public readonly int step;
		public readonly string stepName;

		public TimingAnalytics(int timePlayed, string funnel, int step, string stepName)
		{
			this.timePlayed = timePlayed;
			this.funnel = funnel;
			this.step = step;
			this.stepName = stepName;
		}

		public override string ToString()
		{
			return timePlayed + ", " + funnel + ", " + step + ", " + stepName;
		}
	}

	public class PurchaseAnalytics
	{
		public readonly string item;
		public readonly float cost;
		public readonly int quantity;
		public readonly string currency, type;
		public readonly int levelIndex;
		public readonly string car, starLevel, level;

		public PurchaseAnalytics(string item, float cost, int quantity, string currency, string type, int levelIndex, string car, string starLevel)
			: this(item, cost, quantity, currency, type, levelIndex, car, starLevel, null)
		{
		}

		public PurchaseAnalytics(string item, float cost, int quantity, string currency, string type, int levelIndex, string car, string starLevel, string level)
		{
			this.item = item;
			this.cost = cost;
			this.quantity = quantity;
			this.currency = currency;
			this.type = type;
			this.levelIndex = levelIndex;
			this.car = car;
			this.starLevel = starLevel;
			this.level = level;
		}

		public override string ToString()
		{
			string text = string.Join(", ", item, cost, quantity, currency, type, levelIndex, car, starLevel);
			return level == null ? text : text + ", " + level;
		}
	}

	public class AdActionAnalytics
	{
		public readonly string adType, placement, action;

		public AdActionAnalytics(string adType, string placement, string action)
		{
			this.adType = adType;
			this.placement = placement;
			this.action = action;
		}

		public override string ToString()
		{
			return adType + ", " + placement + ", " + action;
		}
	}
}
