/*
 * Button handler that only sets the menu destination to the upgrade screen.
 */
using UnityEngine;

public class ToUpgradesFromGameButton : MonoBehaviour {

	public void ToUpgrades() {
		Global.menuDestination = MenuDestination.Upgrade;
	}

}
