using UnityEngine;

public class Confetti : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Only three-star results keep the confetti.
		if(Car.currentPlayer.StarsEarned() < 3)
		{
			Destroy(gameObject);
		}
	}
}
