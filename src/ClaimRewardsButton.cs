using Fabric;
using UnityEngine;
using UnityEngine.UI;

public class ClaimRewardsButton : MonoBehaviour {
	void OnEnable () {
		// Hides the button on enable unless the current player earned at least one star.
		gameObject.SetActive(Car.currentPlayer.StarsEarned() > 0);
	}
}
