/*
 * Flips the asset loader's forceNoOTA flag, rereads the levels from Level_0 and relabels the
 * button. The button removes itself on Awake when the flag is already set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleOTALocalLevels : MonoBehaviour {
	public Text buttonText;

	void Awake () {
		if(AssetBundleLoader.Instance.forceNoOTA) {
			Destroy (this.gameObject);
		}
		else {
			buttonText.text = "SWITCH TO LOCAL";
		}
	}

	public void ToggleOTA() {
		AssetBundleLoader.Instance.forceNoOTA = !AssetBundleLoader.Instance.forceNoOTA;
		LevelsCSV.ReadLevels("Level_0", true);
		buttonText.text = "SWITCH TO " + (AssetBundleLoader.Instance.forceNoOTA ? "OTA" : "LOCAL");
	}
}
