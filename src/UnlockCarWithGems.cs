/*
 * Buy button for the car shown in the garage. Each time it is enabled, it looks up the car's cost
 * and shows it. It is clickable only when the lightning bolt count covers that cost, and a locked
 * overlay shows otherwise. A click spends the bolts, unlocks the car, starts effects and makes the
 * car fidget.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockCarWithGems : MonoBehaviour {

	public Text price;
	private Button button;
	public GameObject lockedObject;

	private int cost;

	void OnEnable () {
		if (button == null) {
			button = GetComponent<Button>();
		}

		// Cost is fetched only here, so it belongs to the car selected when the button was
		// enabled.
		cost = CarCostsCSV.GetCarCost (Garage.instance.cars [Garage.instance.CurrentCarIndex ()].carPrefabName);

		button.interactable = Inventory.LightningBoltCount () >= cost;
		price.text = cost.ToString ();
		lockedObject.SetActive (!button.interactable);
	}

	public void Clicked () {
		// The unlock and effects run only when SpendLightningBolts reports success.
		if (Inventory.SpendLightningBolts (cost, Garage.instance.cars [Garage.instance.CurrentCarIndex ()].carPrefabName, "car")) {
			Inventory.UnlockCharacter(Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName);
			Garage.instance.RefreshCar ();

			GarageScreenContainer.instance.levelUpParticles.SetActive (true);
			GarageScreenContainer.instance.ShowUnlockPFX (true);

			Garage.instance.currentCar.GetComponent<Car> ().ForceFidget ();
		}
	}

}
