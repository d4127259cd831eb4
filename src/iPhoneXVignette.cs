/*
 * Destroys its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class iPhoneXVignette : MonoBehaviour {

	public GameObject landscapeVig;
	public GameObject portraitVig;

	void Awake () {
		Destroy (gameObject);
	}
}
