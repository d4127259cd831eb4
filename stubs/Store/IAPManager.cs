// Stand-in for the in-app billing service: there is no store on this machine, so every purchase fails and no price is known.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IAPManager
{
	public const string NoStoreReason = "No store is available on this machine";

	// Called when the store's product list arrives; with no store it never arrives.
	public static List<Action> onProductListObtained = new List<Action>();

	// Every call in order, e.g. "BuyConsumable ios android", for a host or test to read.
	public static readonly List<string> Calls = new List<string>();

	public static void BuyConsumable(string iosId, string androidId, Action onSuccess, Action<string> onFailure)
	{
		Log("BuyConsumable " + iosId + " " + androidId);
		Fail(onFailure);
	}

	public static void BuyNonConsumable(string iosId, Action onSuccess, Action<string> onFailure)
	{
		Log("BuyNonConsumable " + iosId);
		Fail(onFailure);
	}

	public static string GetCostText(string iosId, string androidId)
	{
		Log("GetCostText " + iosId + " " + androidId);
		return string.Empty;
	}

	static void Fail(Action<string> onFailure)
	{
		Debug.Log("[IAP] purchase failed: " + NoStoreReason);
		if (onFailure != null)
			onFailure(NoStoreReason);
	}

	static void Log(string entry)
	{
		Calls.Add(entry);
		Debug.Log("[IAP] " + entry);
	}
}
