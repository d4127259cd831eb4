// Stand-in for the Swrve analytics service: the SDK's scene component that takes user properties.
using System.Collections.Generic;
using UnityEngine;

public class SwrveComponent : MonoBehaviour
{
	public static SwrveComponent Instance;

	readonly SwrveSDK sdk = new SwrveSDK();

	public SwrveSDK SDK
	{
		get { return sdk; }
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}

public class SwrveSDK
{
	// The user properties sent so far, latest value per key.
	public Dictionary<string, string> UserProperties = new Dictionary<string, string>();

	public void UserUpdate(Dictionary<string, string> attributes)
	{
		foreach (KeyValuePair<string, string> pair in attributes)
		{
			UserProperties[pair.Key] = pair.Value;
			Debug.Log("[Swrve] UserUpdate " + pair.Key + " = " + pair.Value);
		}
	}
}
