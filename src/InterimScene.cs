using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The "Interum" scene between menu and race: plays the requested interstitial when the ad rules
/// allow it, and loads sceneToLoad once it has finished (or at once when no ad is shown).
/// </summary>
public class InterimScene : MonoBehaviour
{
	public static string sceneToLoad = "MainMenu";
	public static MopubManager.AdType interstitialAdToPlay;

	private bool loading;

	void Start()
	{
		MopubManager ads = MopubManager.instance;
		if (ads != null && ads.CheckShouldDisplayAd(interstitialAdToPlay))
		{
			ads.WatchInterstitialAd(interstitialAdToPlay, LoadNextScene);
		}
		else
		{
			LoadNextScene();
		}
	}

	void LoadNextScene()
	{
		// Loads once, whatever calls back.
		if (loading)
		{
			return;
		}
		loading = true;
		SceneManager.LoadScene(sceneToLoad);
	}
}
