using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the coin packs sold for gems: how many lugnuts each pack holds and its gem price.
/// </summary>
public class CoinCostsCSV
{
	private const string tablePath = "Design/CoinCosts";

	public static void ReadCoinCosts()
	{
		List<Dictionary<string, string>> rows = LevelsCSV.ReadTable(tablePath);
		if (rows == null)
		{
			Debug.LogError("[CoinCostsCSV] Table '" + tablePath + "' not found");
			return;
		}

		for (int i = 0; i < rows.Count; i++)
		{
			int amount = LevelsCSV.GetInt(rows[i], "amount", -1);
			int gems = LevelsCSV.GetInt(rows[i], "gems", -1);
			if (amount <= 0 || gems < 0)
			{
				Debug.LogError("[CoinCostsCSV] Row " + (i + 1) + " has no amount or no gem price");
				continue;
			}
			Debug.Log("[CoinCostsCSV] Coin pack " + i + ": " + amount + " lugnuts for " + gems + " gems");
		}
	}
}
