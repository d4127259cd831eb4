/*
 * Keeps the input handler in upgrade-screen mode only while this object is enabled.
 */
using UnityEngine;

public class UpgradesCameraSwitcher : MonoBehaviour {
	
	void OnEnable() {

		InputHandler.instance.SetUpgradeScreenMode(true);
	}

	void OnDisable() {

		InputHandler.instance.SetUpgradeScreenMode(false);
	}
}
