using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The IAP bundles sold in the shop, read from the bundle table. Each bundle belongs to a deal
/// slot (such as "StarterPack"), is meant for payers, non-payers or all, and can be bought a
/// limited number of times (-1: no limit).
/// </summary>
public class BundleCosts
{
	private const string tablePath = "Design/BundleCosts";

	public enum ItemType
	{
		Coins,
		Gems,
		BlueprintsRandom,
		BlueprintsDJ,
		BlueprintsCruz,
		BlueprintsStorm,
		BlueprintsRiver,
		BlueprintsLouise,
		Boost,
		Magnet,
		Pickup
	}

	public enum PayerType
	{
		All,
		Nonpayer,
		Payer
	}

	public class BundleInfo
	{
		public ItemType[] itemTypes;
		public int[] quantities;
		public string productIDiOS;
		public string productIDAndroid;
		public string uiArtBundle;
		public string uiArtSprite1;
		public string uiArtSprite2;
		public int locDocIndex;
		/// <summary>
		/// The shop slot this bundle is shown in.
		/// </summary>
		public string dealSlot;
		public PayerType payerType;
		/// <summary>
		/// How many times it can be bought; -1 for no limit.
		/// </summary>
		public int purchaseLimit;
	}

	/// <summary>
	/// Bundles by key; empty until the table is read.
	/// </summary>
	public static Dictionary<string, BundleInfo> database = new Dictionary<string, BundleInfo>();

	/// <summary>
	/// Bundle keys in table order, which is the order deal slots are filled in.
	/// </summary>
	public static List<string> tableOrder = new List<string>();

	/// <summary>
	/// Reads the bundle table into database. Keeps the old contents if the table is missing.
	/// </summary>
	public static void ReadBundleCosts()
	{
		List<Dictionary<string, string>> rows = LevelsCSV.ReadTable(tablePath);
		if (rows == null)
		{
			Debug.LogError("[BundleCosts] Table '" + tablePath + "' not found");
			return;
		}

		Dictionary<string, BundleInfo> newDatabase = new Dictionary<string, BundleInfo>();
		List<string> newOrder = new List<string>();
		for (int i = 0; i < rows.Count; i++)
		{
			Dictionary<string, string> row = rows[i];
			string key = LevelsCSV.GetString(row, "bundleKey", string.Empty);
			if (key.Length == 0 || newDatabase.ContainsKey(key))
			{
				Debug.LogError("[BundleCosts] Row " + (i + 1) + " has no bundle key or repeats one ('" + key + "')");
				continue;
			}

			BundleInfo info = new BundleInfo();
			info.dealSlot = LevelsCSV.GetString(row, "dealSlot", string.Empty);
			info.payerType = (PayerType)LevelsCSV.GetEnum(row, "payerType", PayerType.All);
			info.productIDiOS = LevelsCSV.GetString(row, "productIDiOS", string.Empty);
			info.productIDAndroid = LevelsCSV.GetString(row, "productIDAndroid", string.Empty);
			info.uiArtBundle = LevelsCSV.GetString(row, "uiArtBundle", string.Empty);
			info.uiArtSprite1 = LevelsCSV.GetString(row, "uiArtSprite1", string.Empty);
			info.uiArtSprite2 = LevelsCSV.GetString(row, "uiArtSprite2", string.Empty);
			info.locDocIndex = LevelsCSV.GetInt(row, "locDocIndex", -1);
			info.purchaseLimit = LevelsCSV.GetInt(row, "purchaseLimit", -1);

			if (!ReadItems(row, info))
			{
				Debug.LogError("[BundleCosts] Bundle '" + key + "' has unreadable items, skipped");
				continue;
			}

			newDatabase.Add(key, info);
			newOrder.Add(key);
		}

		database = newDatabase;
		tableOrder = newOrder;
		Debug.Log("[BundleCosts] Read " + database.Count + " bundles");
	}

	private static bool ReadItems(Dictionary<string, string> row, BundleInfo info)
	{
		string[] types = LevelsCSV.GetList(row, "itemTypes");
		string[] amounts = LevelsCSV.GetList(row, "quantities");
		if (types.Length != amounts.Length)
		{
			return false;
		}

		info.itemTypes = new ItemType[types.Length];
		info.quantities = new int[amounts.Length];
		for (int i = 0; i < types.Length; i++)
		{
			ItemType itemType;
			if (!System.Enum.TryParse(types[i], true, out itemType) || !System.Enum.IsDefined(typeof(ItemType), itemType))
			{
				return false;
			}
			int amount;
			if (!int.TryParse(amounts[i], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out amount))
			{
				return false;
			}
			info.itemTypes[i] = itemType;
			info.quantities[i] = amount;
		}
		return true;
	}
}
