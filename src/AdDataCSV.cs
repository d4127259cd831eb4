using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the rules for each kind of ad: who sees it, from which level, how often a day and how
/// long apart (seconds). A daily limit of -1 means no limit.
/// </summary>
public class AdDataCSV
{
	private const string tablePath = "Design/AdData";

	public class AdData
	{
		public BundleCosts.PayerType payerType;
		public int firstLevel;
		public int dailyLimit;
		public int firstCooldownTime;
		public int otherCooldownTime;
	}

	/// <summary>
	/// The rules per ad type; empty until ReadData.
	/// </summary>
	public static Dictionary<MopubManager.AdType, AdData> database = new Dictionary<MopubManager.AdType, AdData>();

	public static void ReadData()
	{
		List<Dictionary<string, string>> rows = LevelsCSV.ReadTable(tablePath);
		if (rows == null)
		{
			Debug.LogError("[AdDataCSV] Table '" + tablePath + "' not found");
			return;
		}

		Dictionary<MopubManager.AdType, AdData> newDatabase = new Dictionary<MopubManager.AdType, AdData>();
		for (int i = 0; i < rows.Count; i++)
		{
			Dictionary<string, string> row = rows[i];
			string adTypeName = LevelsCSV.GetString(row, "adType", string.Empty);
			MopubManager.AdType adType;
			if (!System.Enum.TryParse(adTypeName, true, out adType) || !System.Enum.IsDefined(typeof(MopubManager.AdType), adType))
			{
				Debug.LogError("[AdDataCSV] Row " + (i + 1) + ": unknown ad type '" + adTypeName + "'");
				continue;
			}

			AdData data = new AdData();
			data.payerType = (BundleCosts.PayerType)LevelsCSV.GetEnum(row, "payerType", BundleCosts.PayerType.All);
			data.firstLevel = LevelsCSV.GetInt(row, "firstLevel", 0);
			data.dailyLimit = LevelsCSV.GetInt(row, "dailyLimit", -1);
			data.firstCooldownTime = LevelsCSV.GetInt(row, "firstCooldownTime", 0);
			data.otherCooldownTime = LevelsCSV.GetInt(row, "otherCooldownTime", 0);
			newDatabase[adType] = data;
		}

		database = newDatabase;
		Debug.Log("[AdDataCSV] Read the rules of " + database.Count + " ad types");
	}
}
