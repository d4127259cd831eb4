using UnityEngine;

public class CoinDisplay : MonoBehaviour {

	void OnEnable () {
		UnityEngine.UI.Text tmproText = GetComponent<UnityEngine.UI.Text>();
		// Reads the balance only when enabled. It does not update while the object stays visible.
		tmproText.text = Inventory.LugnutCount().ToString();
	}
}
