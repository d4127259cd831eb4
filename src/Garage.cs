using UnityEngine;

/// <summary>
/// Holds the car prefabs and the car shown in the garage. Sits on the same object as MenuLogic.
/// The selected car is saved in PlayerPrefs as an index into cars.
/// </summary>
public class Garage : MonoBehaviour
{
	private const string playerPrefsKeyCurrentCar = "currentCarIndex";

	public static Garage instance;

	/// <summary>
	/// Car prefabs, one per character. Entries may be left empty.
	/// </summary>
	public Car[] cars;

	public GameObject startPanel;
	public GameObject garagePanel;

	/// <summary>
	/// The instance of the selected car standing in the garage, or null before the first refresh.
	/// </summary>
	public GameObject currentCar;

	// Whether the car should be visible; a refreshed car takes this state.
	private bool carShown;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The saved selection, or 0 when nothing valid is saved.
	/// </summary>
	public int CurrentCarIndex()
	{
		int index = PlayerPrefs.GetInt(playerPrefsKeyCurrentCar, 0);
		if (index < 0 || index >= cars.Length)
		{
			index = 0;
		}
		return index;
	}

	public void SetNewCarIndex(int index)
	{
		PlayerPrefs.SetInt(playerPrefsKeyCurrentCar, index);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Replaces the garage car with a fresh instance of the selected prefab, named after it, and
	/// makes it the player's car.
	/// </summary>
	public void RefreshCar()
	{
		if (currentCar != null)
		{
			Destroy(currentCar);
			currentCar = null;
		}

		Car prefab = cars[CurrentCarIndex()];
		if (prefab == null)
		{
			Debug.LogWarning("Garage: no car prefab at index " + CurrentCarIndex());
			return;
		}

		currentCar = Instantiate(prefab.gameObject, transform);
		currentCar.name = prefab.carPrefabName;
		currentCar.SetActive(carShown);

		Global.CurrentCarObject = currentCar;
		Car.currentPlayer = currentCar.GetComponent<Car>();
	}

	/// <summary>
	/// Shows or hides the garage car, creating it first when there is none.
	/// </summary>
	public void ShowGarage(bool show)
	{
		carShown = show;
		if (show && currentCar == null)
		{
			RefreshCar();
		}
		if (currentCar != null)
		{
			currentCar.SetActive(show);
		}
	}

	public void GarageNextUnlockedCar()
	{
		SelectUnlockedCar(1);
	}

	public void GaragePrevUnlockedCar()
	{
		SelectUnlockedCar(-1);
	}

	/// <summary>
	/// Steps through cars in the given direction, wrapping round, to the first entry that is set
	/// and unlocked. If no other car qualifies, the current one is refreshed in place.
	/// </summary>
	void SelectUnlockedCar(int direction)
	{
		int count = cars.Length;
		int current = CurrentCarIndex();
		for (int step = 1; step <= count; step++)
		{
			int candidate = ((current + direction * step) % count + count) % count;
			if (cars[candidate] != null && !Inventory.IsCharacterLocked(cars[candidate].carPrefabName))
			{
				SetNewCarIndex(candidate);
				RefreshCar();
				return;
			}
		}
	}

	/// <summary>
	/// True when the car ships with the app: one of the garage's prefabs has that name.
	/// </summary>
	public bool CarIsFromBinary(string prefabName)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return false;
		}
		for (int i = 0; i < cars.Length; i++)
		{
			if (cars[i] != null && cars[i].carPrefabName == prefabName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stops the selected car's garage line (the event CarAnimAudio.GarageSFX plays).
	/// </summary>
	public void stopCarVO()
	{
		Car car = cars[CurrentCarIndex()];
		if (car == null)
		{
			return;
		}
		Fabric.EventManager.Instance.PostEvent("SFX/Anims/" + car.carPrefabName + "/Garage", Fabric.EventAction.StopSound);
	}
}
