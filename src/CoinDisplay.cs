using UnityEngine;

public class CoinDisplay : MonoBehaviour {

	void OnEnable () {
		// Shows the lugnut count, refreshed only when this object is enabled.
		GetComponent<UnityEngine.UI.Text>().text = Inventory.LugnutCount().ToString();
	}
}
