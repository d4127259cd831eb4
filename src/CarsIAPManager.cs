using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses which bundle each shop deal slot shows: the first bundle of the slot, in table order,
/// that is meant for this kind of player and has not been bought as often as it may be.
/// A slot with no such bundle is absent from bundlesToDisplay, which hides its deal.
/// </summary>
public class CarsIAPManager : MonoBehaviour
{
	public static CarsIAPManager instance;

	/// <summary>
	/// Deal slot id (such as "StarterPack") -> key of the bundle to show in BundleCosts.database.
	/// </summary>
	public Dictionary<string, string> bundlesToDisplay = new Dictionary<string, string>();

	void Awake()
	{
		instance = this;
		RefreshDisplayedBundles();
	}

	/// <summary>
	/// Re-reads the bundle table (it may have been downloaded since) and fills bundlesToDisplay
	/// from the purchases counted so far.
	/// </summary>
	public void RefreshDisplayedBundles()
	{
		BundleCosts.ReadBundleCosts();

		bool isPayer = PlayerPrefs.GetInt("isPayingPlayer", 0) == 1;
		bundlesToDisplay.Clear();

		for (int i = 0; i < BundleCosts.tableOrder.Count; i++)
		{
			string key = BundleCosts.tableOrder[i];
			BundleCosts.BundleInfo info = BundleCosts.database[key];

			if (string.IsNullOrEmpty(info.dealSlot) || bundlesToDisplay.ContainsKey(info.dealSlot))
			{
				continue;
			}

			if ((isPayer && info.payerType == BundleCosts.PayerType.Nonpayer) || (!isPayer && info.payerType == BundleCosts.PayerType.Payer))
			{
				continue;
			}

			int purchases = PlayerPrefs.GetInt("purchasesOf" + info.productIDiOS, 0);
			if (info.purchaseLimit >= 0 && purchases >= info.purchaseLimit)
			{
				continue;
			}

			bundlesToDisplay.Add(info.dealSlot, key);
		}

		foreach (KeyValuePair<string, string> entry in bundlesToDisplay)
		{
			Debug.Log("[CarsIAPManager] Deal slot " + entry.Key + " shows " + entry.Value);
		}
	}
}
