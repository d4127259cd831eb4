using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's belongings, kept in PlayerPrefs. LoadInventory reads the saved counts, every
/// change is written back to PlayerPrefs at once, and SaveInventory (also called by every spend)
/// flushes them to disk. Blueprints are saved per car under "blueprints_" + car prefab name, locks
/// under "locked_" + car prefab name (1 locked, 0 unlocked), and stars per level under
/// "finishedLevel_" + level index (-1: never finished).
/// A spend that cannot be paid returns false and changes nothing.
/// </summary>
public static class Inventory
{
	private const string keyLugnuts = "lugnuts";
	private const string keyLightningBolts = "lightningBolts";
	private const string keyMagnetBoosts = "magnetBoosts";
	private const string keyNOSBoosts = "nosBoosts";
	private const string keyPickupBoosts = "pickupBoosts";
	private const string keyFuel = "fuel";
	private const string keyLastFuelFill = "lastFuelFillTime";
	private const string keyBlueprintsPrefix = "blueprints_";
	private const string keyLockedPrefix = "locked_";
	private const string keyStarsPrefix = "finishedLevel_";

	private const string defaultUnlockedCar = "Character_McQueen";

	/// <summary>
	/// Every car of the game, in car list order.
	/// </summary>
	private static readonly string[] carPrefabNames = new string[]
	{
		"Character_McQueen",
		"Character_Cruz",
		"Character_JacksonStorm",
		"Character_DJ",
		"Character_Mater",
		"Character_RiverScott",
		"Character_Ramone",
		"Character_Louise",
		"Character_Broadside",
		"Character_APB"
	};

	/// <summary>
	/// Most fuel the player can hold; fuel refills up to this.
	/// </summary>
	public static int maxFuel = 5;

	/// <summary>
	/// Real-time minutes it takes to refill one unit of fuel.
	/// </summary>
	public static int minutesBetweenFuelFills = 30;

	private static bool loaded;
	private static int lugnuts;
	private static int lightningBolts;
	private static int magnetBoosts;
	private static int nosBoosts;
	private static int pickupBoosts;
	private static int fuel;
	private static DateTime lastFuelFill;

	#region Load and save
	/// <summary>
	/// Reads the saved counts. A new install starts with no currency or boosts and a full tank.
	/// </summary>
	public static void LoadInventory()
	{
		lugnuts = PlayerPrefs.GetInt(keyLugnuts, 0);
		lightningBolts = PlayerPrefs.GetInt(keyLightningBolts, 0);
		magnetBoosts = PlayerPrefs.GetInt(keyMagnetBoosts, 0);
		nosBoosts = PlayerPrefs.GetInt(keyNOSBoosts, 0);
		pickupBoosts = PlayerPrefs.GetInt(keyPickupBoosts, 0);
		fuel = PlayerPrefs.GetInt(keyFuel, maxFuel);
		lastFuelFill = ReadTime(PlayerPrefs.GetString(keyLastFuelFill, string.Empty));
		loaded = true;
	}

	/// <summary>
	/// Writes the counts and flushes PlayerPrefs to disk.
	/// </summary>
	public static void SaveInventory()
	{
		EnsureLoaded();
		WriteCounts();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// McQueen starts unlocked and every other car locked; a car whose lock is already saved keeps it.
	/// </summary>
	public static void SetDefaultLocks()
	{
		for (int i = 0; i < carPrefabNames.Length; i++)
		{
			string key = keyLockedPrefix + carPrefabNames[i];
			if (!PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.SetInt(key, carPrefabNames[i] == defaultUnlockedCar ? 0 : 1);
			}
		}
		PlayerPrefs.Save();
	}

	private static void EnsureLoaded()
	{
		if (!loaded)
		{
			LoadInventory();
		}
	}

	private static void WriteCounts()
	{
		PlayerPrefs.SetInt(keyLugnuts, lugnuts);
		PlayerPrefs.SetInt(keyLightningBolts, lightningBolts);
		PlayerPrefs.SetInt(keyMagnetBoosts, magnetBoosts);
		PlayerPrefs.SetInt(keyNOSBoosts, nosBoosts);
		PlayerPrefs.SetInt(keyPickupBoosts, pickupBoosts);
		PlayerPrefs.SetInt(keyFuel, fuel);
		PlayerPrefs.SetString(keyLastFuelFill, lastFuelFill.ToString("o", CultureInfo.InvariantCulture));
	}
	#endregion

	#region Lugnuts (soft currency)
	public static int LugnutCount()
	{
		EnsureLoaded();
		return lugnuts;
	}

	public static void AddLugnuts(int amount, string source, bool saveNow)
	{
		EnsureLoaded();
		lugnuts += amount;
		Debug.Log("[Inventory] +" + amount + " lugnuts from " + source + " (now " + lugnuts + ")");
		WriteCounts();
		if (saveNow)
		{
			PlayerPrefs.Save();
		}
	}

	public static bool SpendLugnuts(int amount, string item, string itemType)
	{
		EnsureLoaded();
		if (amount < 0 || lugnuts < amount)
		{
			Debug.Log("[Inventory] Cannot spend " + amount + " lugnuts on " + itemType + " " + item + " (have " + lugnuts + ")");
			return false;
		}
		lugnuts -= amount;
		Debug.Log("[Inventory] -" + amount + " lugnuts on " + itemType + " " + item + " (now " + lugnuts + ")");
		SaveInventory();
		return true;
	}
	#endregion

	#region Lightning bolts (gems)
	public static int LightningBoltCount()
	{
		EnsureLoaded();
		return lightningBolts;
	}

	public static void AddLightningBolts(int amount, string source)
	{
		EnsureLoaded();
		lightningBolts += amount;
		Debug.Log("[Inventory] +" + amount + " lightning bolts from " + source + " (now " + lightningBolts + ")");
		WriteCounts();
	}

	public static bool SpendLightningBolts(int amount, string item, string itemType)
	{
		EnsureLoaded();
		if (amount < 0 || lightningBolts < amount)
		{
			Debug.Log("[Inventory] Cannot spend " + amount + " lightning bolts on " + itemType + " " + item + " (have " + lightningBolts + ")");
			return false;
		}
		lightningBolts -= amount;
		Debug.Log("[Inventory] -" + amount + " lightning bolts on " + itemType + " " + item + " (now " + lightningBolts + ")");
		SaveInventory();
		return true;
	}
	#endregion

	#region Stars
	/// <summary>
	/// Stars earned over every level of the level table.
	/// </summary>
	public static int StarCount()
	{
		int stars = 0;
		for (int i = 0; i < LevelsCSV.numberOfLevels; i++)
		{
			int levelStars = PlayerPrefs.GetInt(keyStarsPrefix + i, -1);
			if (levelStars > 0)
			{
				stars += levelStars;
			}
		}
		return stars;
	}
	#endregion

	#region Blueprints
	public static int BlueprintCount(string car)
	{
		return PlayerPrefs.GetInt(keyBlueprintsPrefix + car, 0);
	}

	public static void AddBlueprints(string car, int amount, string source)
	{
		int count = BlueprintCount(car) + amount;
		PlayerPrefs.SetInt(keyBlueprintsPrefix + car, count);
		Debug.Log("[Inventory] +" + amount + " blueprints of " + car + " from " + source + " (now " + count + ")");
	}

	/// <summary>
	/// Gives the blueprints to a car picked at random from the garage and returns its prefab name.
	/// </summary>
	public static string AddBlueprintsToRandomCar(string bundleId, int amount, string source)
	{
		string car = PickRandomCar();
		Debug.Log("[Inventory] " + bundleId + " gives its random blueprints to " + car);
		AddBlueprints(car, amount, source);
		return car;
	}

	public static bool SpendBlueprints(string car, int amount)
	{
		int count = BlueprintCount(car);
		if (amount < 0 || count < amount)
		{
			Debug.Log("[Inventory] Cannot spend " + amount + " blueprints of " + car + " (have " + count + ")");
			return false;
		}
		PlayerPrefs.SetInt(keyBlueprintsPrefix + car, count - amount);
		Debug.Log("[Inventory] -" + amount + " blueprints of " + car + " (now " + (count - amount) + ")");
		SaveInventory();
		return true;
	}

	private static string PickRandomCar()
	{
		if (Garage.instance != null && Garage.instance.cars != null)
		{
			Car[] cars = Garage.instance.cars;
			int carCount = 0;
			for (int i = 0; i < cars.Length; i++)
			{
				if (cars[i] != null)
				{
					carCount++;
				}
			}

			if (carCount > 0)
			{
				int pick = UnityEngine.Random.Range(0, carCount);
				for (int i = 0; i < cars.Length; i++)
				{
					if (cars[i] == null)
					{
						continue;
					}
					if (pick == 0)
					{
						return cars[i].carPrefabName;
					}
					pick--;
				}
			}
		}

		// No garage loaded: any car of the game
		Debug.LogWarning("[Inventory] No garage cars to pick from, picking from the car list");
		return carPrefabNames[UnityEngine.Random.Range(0, carPrefabNames.Length)];
	}
	#endregion

	#region Boosts
	public static void AddMagnetBoosts(int amount, string source)
	{
		EnsureLoaded();
		magnetBoosts += amount;
		Debug.Log("[Inventory] +" + amount + " magnet boosts from " + source + " (now " + magnetBoosts + ")");
		WriteCounts();
	}

	public static int MagnetBoostCount()
	{
		EnsureLoaded();
		return magnetBoosts;
	}

	public static void AddNOSBoosts(int amount, string source)
	{
		EnsureLoaded();
		nosBoosts += amount;
		Debug.Log("[Inventory] +" + amount + " NOS boosts from " + source + " (now " + nosBoosts + ")");
		WriteCounts();
	}

	public static void AddPickupBoosts(int amount, string source)
	{
		EnsureLoaded();
		pickupBoosts += amount;
		Debug.Log("[Inventory] +" + amount + " pickup boosts from " + source + " (now " + pickupBoosts + ")");
		WriteCounts();
	}
	#endregion

	#region Fuel
	/// <summary>
	/// Refills first, then spends the fuel if there is enough.
	/// </summary>
	public static bool SpendFuel(int amount)
	{
		RefillFuel();
		if (amount < 0 || fuel < amount)
		{
			Debug.Log("[Inventory] Not enough fuel: need " + amount + ", have " + fuel);
			return false;
		}
		fuel -= amount;
		Debug.Log("[Inventory] -" + amount + " fuel (now " + fuel + "/" + maxFuel + ")");
		SaveInventory();
		return true;
	}

	/// <summary>
	/// Adds one unit of fuel for every minutesBetweenFuelFills minutes since the last fill, up to
	/// maxFuel. While the tank is full the refill clock waits, so it starts again from the first spend.
	/// </summary>
	private static void RefillFuel()
	{
		EnsureLoaded();
		DateTime now = DateTime.UtcNow;

		if (fuel >= maxFuel)
		{
			// Full tank: count from now
			lastFuelFill = now;
			WriteCounts();
			return;
		}

		int units = (int)((now - lastFuelFill).TotalMinutes / minutesBetweenFuelFills);
		if (units <= 0)
		{
			return;
		}

		int before = fuel;
		fuel = Mathf.Min(maxFuel, fuel + units);
		lastFuelFill = fuel >= maxFuel ? now : lastFuelFill.AddMinutes((double)units * minutesBetweenFuelFills);
		Debug.Log("[Inventory] Refilled " + (fuel - before) + " fuel (now " + fuel + "/" + maxFuel + ")");
		WriteCounts();
	}

	private static DateTime ReadTime(string saved)
	{
		DateTime time;
		if (!string.IsNullOrEmpty(saved) && DateTime.TryParse(saved, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time))
		{
			return time.ToUniversalTime();
		}
		return DateTime.UtcNow;
	}
	#endregion

	#region Characters
	public static bool IsCharacterLocked(string car)
	{
		return PlayerPrefs.GetInt(keyLockedPrefix + car, car == defaultUnlockedCar ? 0 : 1) == 1;
	}

	public static void UnlockCharacter(string car)
	{
		PlayerPrefs.SetInt(keyLockedPrefix + car, 0);
		PlayerPrefs.Save();
		Debug.Log("[Inventory] Unlocked " + car);
	}
	#endregion
}
