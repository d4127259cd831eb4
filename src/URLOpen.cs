/*
 * Opens the URL set in the Inspector through Application.OpenURL.
 */
using UnityEngine;

public class URLOpen : MonoBehaviour {
	public string urlToOpen;

	public void UrlToOpen() {
		Application.OpenURL (urlToOpen);
	}
}
