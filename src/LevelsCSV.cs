using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads the level table and the vehicle upgrade table. Tables are CSV with a header row and are
/// read by column name, from the downloaded "design" bundle when there is one, else from Resources.
/// The small table helpers at the bottom are shared by the other design-table readers.
/// </summary>
public static class LevelsCSV
{
	private const string designBundle = "design";
	private const string designFolder = "Design/";
	private const string defaultLevelTable = "Level_0";
	private const string vehicleTable = "Vehicles";

	/// <summary>
	/// How many levels the level table holds, reading it first if needed.
	/// </summary>
	public static int numberOfLevels
	{
		get
		{
			EnsureLevelsRead();
			return levels.Count;
		}
	}

	private static List<LevelInfo> levels = new List<LevelInfo>();
	private static string levelTableName = defaultLevelTable;
	private static bool levelsRead;

	private static Dictionary<int, CarLevels> carLevels = new Dictionary<int, CarLevels>();
	private static bool vehiclesRead;

	#region Levels
	/// <summary>
	/// Reads the level table "Design/" + name. Without force, a table that is already read is kept.
	/// </summary>
	public static void ReadLevels(string name, bool force)
	{
		if (!force && levelsRead && name == levelTableName)
		{
			return;
		}

		levelTableName = name;
		List<Dictionary<string, string>> rows = ReadTable(designFolder + name);
		if (rows == null)
		{
			Debug.LogError("[LevelsCSV] Level table '" + designFolder + name + "' not found");
			return;
		}

		List<LevelInfo> newLevels = new List<LevelInfo>();
		for (int i = 0; i < rows.Count; i++)
		{
			Dictionary<string, string> row = rows[i];
			LevelInfo info = new LevelInfo();
			info.levelIndex = GetInt(row, "levelIndex", i);
			info.enviromentName = GetString(row, "enviromentName", string.Empty);
			info.gameMode = (GameMode)GetEnum(row, "gameMode", GameMode.Race);
			info.enemyCarID = GetInt(row, "enemyCarID", 0);
			info.mileStone = (MileStone)GetEnum(row, "mileStone", MileStone.Default);
			info.fuelCost = GetInt(row, "fuelCost", 1);
			info.requiredStars = GetInt(row, "requiredStars", 0);
			info.target1Star = GetInt(row, "target1Star", 0);
			info.target2Star = GetInt(row, "target2Star", 0);
			info.target3Star = GetInt(row, "target3Star", 0);
			info.reward1star = GetInt(row, "reward1star", 0);
			info.reward2star = GetInt(row, "reward2star", 0);
			info.reward3star = GetInt(row, "reward3star", 0);
			info.gachaBlueprints = GetInt(row, "gachaBlueprints", 0);
			info.gachaMagnets = GetInt(row, "gachaMagnets", 0);
			info.gachaLightning = GetInt(row, "gachaLightning", 0);
			info.gachaLugnuts = GetInt(row, "gachaLugnuts", 0);
			info.gachaBlueprintOwner = GetString(row, "gachaBlueprintOwner", string.Empty);
			newLevels.Add(info);
		}

		levels = newLevels;
		levelsRead = true;
		Debug.Log("[LevelsCSV] Read " + levels.Count + " levels from " + designFolder + name);
	}

	/// <summary>
	/// The stored record of a level, reading the table first if none is read. Null for an unknown index.
	/// </summary>
	public static LevelInfo GetLevelInfo(int index)
	{
		EnsureLevelsRead();

		if (index < 0 || index >= levels.Count)
		{
			Debug.LogError("[LevelsCSV] GetLevelInfo: no level " + index + " (" + levels.Count + " levels)");
			return null;
		}
		return levels[index];
	}

	/// <summary>
	/// Makes the next ReadLevels read the table again, dropping any changes made to the records.
	/// </summary>
	public static void ForceLevelReload()
	{
		levelsRead = false;
	}

	/// <summary>
	/// Reads the current level table if no level is read yet.
	/// </summary>
	private static void EnsureLevelsRead()
	{
		if (levels.Count == 0)
		{
			ReadLevels(levelTableName, false);
		}
	}
	#endregion

	#region Vehicles
	/// <summary>
	/// Reads the upgrade costs of every car: a row per car index and star level, with the cost of
	/// each of the four stat levels of speed, acceleration and boost.
	/// </summary>
	public static void ReadVehicles()
	{
		List<Dictionary<string, string>> rows = ReadTable(designFolder + vehicleTable);
		if (rows == null)
		{
			Debug.LogError("[LevelsCSV] Vehicle table '" + designFolder + vehicleTable + "' not found");
			return;
		}

		Dictionary<int, CarLevels> newCarLevels = new Dictionary<int, CarLevels>();
		for (int i = 0; i < rows.Count; i++)
		{
			Dictionary<string, string> row = rows[i];
			int carIndex = GetInt(row, "carIndex", -1);
			int starLevel = GetInt(row, "starLevel", -1);
			if (carIndex < 0 || starLevel < 1)
			{
				Debug.LogError("[LevelsCSV] Vehicle table row " + (i + 1) + " has no car index or star level");
				continue;
			}

			CarLevels levelsOfCar;
			if (!newCarLevels.TryGetValue(carIndex, out levelsOfCar))
			{
				levelsOfCar = new CarLevels();
				newCarLevels.Add(carIndex, levelsOfCar);
			}
			levelsOfCar.SetCosts(starLevel, ReadStatCosts(row, "speed"), ReadStatCosts(row, "accel"), ReadStatCosts(row, "boost"));
		}

		carLevels = newCarLevels;
		vehiclesRead = true;
		Debug.Log("[LevelsCSV] Read upgrade costs for " + carLevels.Count + " cars");
	}

	/// <summary>
	/// The upgrade costs of the car at this index of the car list, reading the table first if needed.
	/// </summary>
	public static CarLevels GetCarLevels(int carIndex)
	{
		if (!vehiclesRead)
		{
			ReadVehicles();
		}

		CarLevels result;
		if (!carLevels.TryGetValue(carIndex, out result))
		{
			Debug.LogError("[LevelsCSV] GetCarLevels: no upgrade costs for car " + carIndex);
			return null;
		}
		return result;
	}

	private static int[] ReadStatCosts(Dictionary<string, string> row, string stat)
	{
		int[] costs = new int[CarLevels.statLevels];
		for (int i = 0; i < costs.Length; i++)
		{
			costs[i] = GetInt(row, stat + (i + 1), 0);
		}
		return costs;
	}
	#endregion

	#region Table helpers
	/// <summary>
	/// Loads a design text asset through the OTA loader (downloaded bundle, else Resources).
	/// Null when it does not exist.
	/// </summary>
	public static TextAsset LoadDesignText(string path)
	{
		object asset;
		if (AssetBundleLoader.Instance != null)
		{
			asset = AssetBundleLoader.Instance.LoadTutorialAsset(designBundle, path);
		}
		else
		{
			asset = Resources.Load(path);
		}
		return asset as TextAsset;
	}

	/// <summary>
	/// Loads and parses a design table. Null when the table does not exist.
	/// </summary>
	public static List<Dictionary<string, string>> ReadTable(string path)
	{
		TextAsset textAsset = LoadDesignText(path);
		if (textAsset == null)
		{
			return null;
		}
		return ParseTable(textAsset.text);
	}

	/// <summary>
	/// Parses CSV text with a header row into one dictionary per row, keyed by column name.
	/// Blank lines are skipped.
	/// </summary>
	public static List<Dictionary<string, string>> ParseTable(string text)
	{
		List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
		string[] header = null;
		foreach (string line in text.TrimStart('\uFEFF').Split('\n'))
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}

			string[] cells = line.Split(',');
			if (header == null)
			{
				header = cells;
				continue;
			}

			Dictionary<string, string> row = new Dictionary<string, string>();
			for (int c = 0; c < header.Length; c++)
			{
				string column = header[c].Trim();
				if (column.Length > 0 && !row.ContainsKey(column))
				{
					row.Add(column, c < cells.Length ? cells[c].Trim() : string.Empty);
				}
			}
			rows.Add(row);
		}
		return rows;
	}

	public static string GetString(Dictionary<string, string> row, string column, string defaultValue)
	{
		string value;
		if (row.TryGetValue(column, out value) && !string.IsNullOrEmpty(value))
		{
			return value;
		}
		return defaultValue;
	}

	public static int GetInt(Dictionary<string, string> row, string column, int defaultValue)
	{
		string value;
		if (!row.TryGetValue(column, out value) || string.IsNullOrEmpty(value))
		{
			return defaultValue;
		}

		int result;
		if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		Debug.LogError("[LevelsCSV] '" + value + "' in column " + column + " is not a whole number");
		return defaultValue;
	}

	/// <summary>
	/// The enum value named in the column (in any case), of the default value's type; the default
	/// when the cell is empty or names no value.
	/// </summary>
	public static object GetEnum(Dictionary<string, string> row, string column, object defaultValue)
	{
		string value = GetString(row, column, string.Empty);
		if (value.Length == 0)
		{
			return defaultValue;
		}

		Type type = defaultValue.GetType();
		object result;
		if (Enum.TryParse(type, value, true, out result) && Enum.IsDefined(type, result))
		{
			return result;
		}
		Debug.LogError("[LevelsCSV] '" + value + "' in column " + column + " is not a " + type.Name);
		return defaultValue;
	}

	/// <summary>
	/// Splits a ';'-separated list cell into its trimmed, non-empty parts.
	/// </summary>
	public static string[] GetList(Dictionary<string, string> row, string column)
	{
		string value = GetString(row, column, string.Empty);
		List<string> parts = new List<string>();
		string[] split = value.Split(';');
		for (int i = 0; i < split.Length; i++)
		{
			string part = split[i].Trim();
			if (part.Length > 0)
			{
				parts.Add(part);
			}
		}
		return parts.ToArray();
	}
	#endregion
}
