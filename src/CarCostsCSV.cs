using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the gem price of unlocking each car, keyed by car prefab name.
/// </summary>
public class CarCostsCSV
{
	private const string tablePath = "Design/CarCosts";

	private static Dictionary<string, int> carCosts = new Dictionary<string, int>();
	private static bool costsRead;

	public static void ReadCarCosts()
	{
		List<Dictionary<string, string>> rows = LevelsCSV.ReadTable(tablePath);
		if (rows == null)
		{
			Debug.LogError("[CarCostsCSV] Table '" + tablePath + "' not found");
			return;
		}

		Dictionary<string, int> newCosts = new Dictionary<string, int>();
		for (int i = 0; i < rows.Count; i++)
		{
			string prefabName = LevelsCSV.GetString(rows[i], "carPrefabName", string.Empty);
			int gems = LevelsCSV.GetInt(rows[i], "gems", -1);
			if (prefabName.Length == 0 || gems < 0)
			{
				Debug.LogError("[CarCostsCSV] Row " + (i + 1) + " has no car or no gem price");
				continue;
			}
			newCosts[prefabName] = gems;
		}

		carCosts = newCosts;
		costsRead = true;
		Debug.Log("[CarCostsCSV] Read the prices of " + carCosts.Count + " cars");
	}

	/// <summary>
	/// Gems it costs to unlock this car. A car the table does not price cannot be bought, so it
	/// costs more gems than anyone can hold.
	/// </summary>
	public static int GetCarCost(string prefabName)
	{
		if (!costsRead)
		{
			ReadCarCosts();
		}

		int gems;
		if (prefabName != null && carCosts.TryGetValue(prefabName, out gems))
		{
			return gems;
		}
		Debug.LogError("[CarCostsCSV] No price for car '" + prefabName + "'");
		return int.MaxValue;
	}
}
