/*
 * Puts the inventory star count in the attached Text once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class StarCountText : MonoBehaviour {

	void Start() {
		GetComponent<Text>().text = Inventory.StarCount().ToString();
	}
}
