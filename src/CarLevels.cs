using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One car's upgrade costs from the vehicle table: for each star level, the lugnut cost of stat
/// levels 1 to 4 of speed, acceleration and boost. A stat level outside 1 to 4 is priced as the
/// nearest one (a maxed stat still shows a number behind its "maxed" label).
/// </summary>
public class CarLevels
{
	/// <summary>
	/// Stat levels per star level in the table.
	/// </summary>
	public const int statLevels = 4;

	private Dictionary<int, int[]> speedCosts = new Dictionary<int, int[]>();
	private Dictionary<int, int[]> accelCosts = new Dictionary<int, int[]>();
	private Dictionary<int, int[]> boostCosts = new Dictionary<int, int[]>();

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
	public void SetCosts(int starLevel, int[] speed, int[] accel, int[] boost)
	{
		speedCosts[starLevel] = speed;
		accelCosts[starLevel] = accel;
		boostCosts[starLevel] = boost;
	}

	private static int Cost(Dictionary<int, int[]> costs, int starLevel, int statLevel)
	{
		int[] starCosts;
		if (!costs.TryGetValue(starLevel, out starCosts))
		{
			Debug.LogError("[CarLevels] No upgrade costs read for star level " + starLevel);
			return 0;
		}

		int index = Mathf.Clamp(statLevel, 1, starCosts.Length) - 1;
		return starCosts[index];
	}
}
