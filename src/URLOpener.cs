/*
 * Holds four links set in the Inspector, each with its own handler that takes no arguments. UI
 * buttons can call these handlers to open the links through Application.OpenURL.
 */
using UnityEngine;

public class URLOpener : MonoBehaviour {

	public string url_privacy;
	public string url_eula;
	public string url_moreNick;
	public string url_seeTheMovie;

	public void OpenURL_Privacy() {
		Application.OpenURL(url_privacy);
	}

	public void OpenURL_EULA() {
		Application.OpenURL(url_eula);
	}

	public void OpenURL_MoreNick() {
		Application.OpenURL(url_moreNick);
	}

	public void OpenURL_SeeTheMovie() {
		Application.OpenURL(url_seeTheMovie);
	}
}
