using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One car's upgrade costs from the vehicle table: for each star level, the lugnut cost of stat
/// levels 1 to 4 of speed, acceleration and boost. A level outside the table is priced as the
/// nearest level in it (a maxed stat still shows a number behind its "maxed" label).
/// </summary>
public class CarLevels
{
	/// <summary>
	/// Stat levels per star level in the table.
	/// </summary>
	public const int statLevels = 4;

	private SortedDictionary<int, int[]> speedCosts = new SortedDictionary<int, int[]>();
	private SortedDictionary<int, int[]> accelCosts = new SortedDictionary<int, int[]>();
	private SortedDictionary<int, int[]> boostCosts = new SortedDictionary<int, int[]>();

	public int SpeedCost(int starLevel, int statLevel)
	{
		return Cost(speedCosts, starLevel, statLevel);
	}

	public int AccelCost(int starLevel, int statLevel)
	{
		return Cost(accelCosts, starLevel, statLevel);
	}

	public int BoostCost(int starLevel, int statLevel)
	{
		return Cost(boostCosts, starLevel, statLevel);
	}

	/// <summary>
	/// Stores the costs of one star level, as read by LevelsCSV.ReadVehicles.
	/// </summary>
	internal void SetCosts(int starLevel, int[] speed, int[] accel, int[] boost)
	{
		speedCosts[starLevel] = speed;
		accelCosts[starLevel] = accel;
		boostCosts[starLevel] = boost;
	}

	private static int Cost(SortedDictionary<int, int[]> costs, int starLevel, int statLevel)
	{
		if (costs.Count == 0)
		{
			Debug.LogError("[CarLevels] No upgrade costs read for this car");
			return 0;
		}

		int[] starCosts = null;
		if (!costs.TryGetValue(starLevel, out starCosts))
		{
			// Nearest star level in the table
			foreach (KeyValuePair<int, int[]> entry in costs)
			{
				if (starCosts == null || entry.Key <= starLevel)
				{
					starCosts = entry.Value;
				}
			}
		}

		int index = Mathf.Clamp(statLevel, 1, starCosts.Length) - 1;
		return starCosts[index];
	}
}
