using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows Inventory.maxFuel in this object's Text. UpdateDisplays refreshes every enabled one,
/// for when the maximum changes.
/// </summary>
public class FuelMaxDisplay : MonoBehaviour
{
	private static readonly List<FuelMaxDisplay> displays = new List<FuelMaxDisplay>();

	void OnEnable()
	{
		if (!displays.Contains(this))
		{
			displays.Add(this);
		}
		Refresh();
	}

	void OnDisable()
	{
		displays.Remove(this);
	}

	public static void UpdateDisplays()
	{
		for (int i = displays.Count - 1; i >= 0; i--)
		{
			// A display destroyed without being disabled is dropped.
			if (displays[i] == null)
			{
				displays.RemoveAt(i);
				continue;
			}
			displays[i].Refresh();
		}
	}

	void Refresh()
	{
		Text text = GetComponent<Text>();
		if (text != null)
		{
			text.text = Inventory.maxFuel.ToString();
		}
	}
}
