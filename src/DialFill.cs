using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills its Image to the selected car's saved level for one stat, out of
/// CarUpgrades.numberOfUpgrades; DialType.None shows the star level out of 3.
/// </summary>
public class DialFill : MonoBehaviour
{
	private const int maxStarLevel = 3;

	public DialType dialType;

	/// <summary>
	/// Public so CarUpgrades can refresh the dial after a purchase without toggling it.
	/// </summary>
	public void OnEnable()
	{
		Image image = GetComponent<Image>();
		if (image == null || Garage.instance == null)
		{
			return;
		}

		Car car = Garage.instance.cars[Garage.instance.CurrentCarIndex()];
		if (car == null)
		{
			return;
		}

		string carName = car.carPrefabName;
		float fill;
		switch (dialType)
		{
		case DialType.Speed:
			fill = PlayerPrefs.GetInt(carName + "_level_speed", 0) / (float)CarUpgrades.numberOfUpgrades;
			break;
		case DialType.Accel:
			fill = PlayerPrefs.GetInt(carName + "_level_accel", 0) / (float)CarUpgrades.numberOfUpgrades;
			break;
		case DialType.Special:
			fill = PlayerPrefs.GetInt(carName + "_level_boost", 0) / (float)CarUpgrades.numberOfUpgrades;
			break;
		default:
			fill = PlayerPrefs.GetInt(carName + "_level", 1) / (float)maxStarLevel;
			break;
		}

		image.fillAmount = Mathf.Clamp(fill, 0f, 1f);
	}
}
