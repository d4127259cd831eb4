/*
 * Reveals a car earned by unlock. On Start it reads the prefab name stored in the carToUnlock
 * preference and selects that car in the garage. It also hides the navigation panels. After 2.5
 * seconds it shows the container, unlocks the car in the inventory, and plays effects and a sound.
 * ContinueButton restores the menus, clears the preference and spends three blueprints of the car
 * on show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockCarMoment : MonoBehaviour {

	public Text carName;
	/// <summary>
	/// Set in Awake, so it points at the instance that woke last.
	/// </summary>
	public static UnlockCarMoment instance;
	public GameObject container;

	void Awake () {
		instance = this;
	}

	void Start () {
		OpenScreen ();
		// Hiding the container right after OpenScreen keeps the panel unseen until ShowUnlock
		// turns it on after the delay.
		container.SetActive(false);
	}

	static readonly Dictionary<string, int> carList = new Dictionary<string, int>()
	{
		{"Character_JacksonStorm", LocTerm.CHARACTER_JACKSON_STORM},
		{"Character_McQueen", LocTerm.CHARACTER_MCQUEEN},
		{"Character_Cruz", LocTerm.CHARACTER_CRUZ},
		{"Character_DJ", LocTerm.CHARACTER_DJ},
		{"Character_Mater", LocTerm.CHARACTER_MATER},
		{"Character_RiverScott", LocTerm.CHARACTER_LIGHTNING_MCQUEEN_RIVERSCOTT},
		{"Character_Ramone", LocTerm.CHARACTER_RAMONE},
		{"Character_Louise", LocTerm.CHARACTER_SHARKTEETH},
		{"Character_Broadside", LocTerm.CHARACTER_BROADSIDE},
		{"Character_APB", LocTerm.CHARACTER_APB},
	};

	private string GetCarName(string prefabName) {
		// Prefab names that no case matches keep this first term, so an unknown car gets this name
		// instead of an error.
		int carNumber = LocTerm.CHARACTER_JACKSON_STORM;
		switch (prefabName) {
			case "Character_JacksonStorm": 
				carNumber = LocTerm.CHARACTER_JACKSON_STORM; 
			break;
			case "Character_McQueen":      
				carNumber = LocTerm.CHARACTER_MCQUEEN; 
			break;
			case "Character_Cruz":         
				carNumber = LocTerm.CHARACTER_CRUZ; 
			break;
			case "Character_DJ":           
				carNumber = LocTerm.CHARACTER_DJ; 
			break;
			case "Character_Mater":        
				carNumber = LocTerm.CHARACTER_MATER; 
				break;
			case "Character_RiverScott":   
				carNumber = LocTerm.CHARACTER_LIGHTNING_MCQUEEN_RIVERSCOTT; 
				break;
			case "Character_Ramone":       
				carNumber = LocTerm.CHARACTER_RAMONE; 
				break;
			case "Character_Louise":       
				carNumber = LocTerm.CHARACTER_SHARKTEETH; 
				break;
			case "Character_Broadside":    
				carNumber = LocTerm.CHARACTER_BROADSIDE; 
				break;
			case "Character_APB":          
				carNumber = LocTerm.CHARACTER_APB; 
				break;
			default: break;
		}
		return LocManager.Instance.Get(carNumber);
	}

	public void OpenScreen () {
		string carjustunlockedprefab = PlayerPrefs.GetString ("carToUnlock");

		PanelManager.Instance.DisableScreen(PanelID.GarageUpgrades);
		PanelManager.Instance.DisableScreen(PanelID.FTUE);
		MenuLogic.instance.DisableBottomArea();
		PanelManager.Instance.DisableScreen(PanelID.MainNav);

		// If no garage car matches the stored name, the selection stays as it was.
		for (int i = 0; i < Garage.instance.cars.Length; i++) {
			if (Garage.instance.cars [i].carPrefabName == carjustunlockedprefab) {
				Global.CurrentCarObject = null;
				Garage.instance.SetNewCarIndex (i);
				Garage.instance.RefreshCar ();
				break;
			}
		}

		// Reads the current index after the loop. It names the matched car, or the car that was
		// already selected when nothing matched.
		carName.text = GetCarName(Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName);

		Garage.instance.ShowGarage (true);
		StartCoroutine (ShowUnlock ());
	}

	IEnumerator ShowUnlock () {
		yield return new WaitForSeconds (2.5f);

		container.SetActive(true);

		GarageScreenContainer.instance.levelUpParticles.SetActive (true);
		GarageScreenContainer.instance.ShowUnlockPFX (true);
		// The unlock waits for the delay, and RefreshCar runs again after it so the garage sees
		// the changed inventory.
		Inventory.UnlockCharacter(Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName);
		Garage.instance.RefreshCar();
		Garage.instance.currentCar.GetComponent<Car> ().ForceFidget ();

		AudioManager.Instance.PlaySfx ("SFX/UI/Garage/CarUnlocked");
	}

	public void ContinueButton () {
		PanelManager.Instance.EnableScreen(PanelID.MainNav);
		GarageScreenContainer.instance.levelUpParticles.SetActive (false);
		PanelManager.Instance.DisableScreen(PanelID.UnlockCar);
		PanelManager.Instance.EnableScreen(PanelID.SagaMap);
		GarageScreenContainer.instance.ShowUnlockPFX (false);
		MenuLogic.instance.EnableBottomArea();



		// Clearing the preference means the next OpenScreen reads an empty name.
		PlayerPrefs.SetString ("carToUnlock", string.Empty);
		// Spends 3 blueprints of the car at the current index. That is the car revealed here only
		// if the garage selection has not changed since OpenScreen.
		Inventory.SpendBlueprints(Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName, 3);
		Garage.instance.ShowGarage (false);
	}
}
