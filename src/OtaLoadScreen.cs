using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full screen cover shown while over-the-air content is still loading.
/// </summary>
public class OtaLoadScreen : MonoBehaviour
{
	public static OtaLoadScreen instance = null;

	public Text loadingText;

	private bool firstLoad = true;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows the screen. The first load (the manifest) only says "Loading...", later ones show
	/// the download percentage.
	/// </summary>
	public void Open(bool firstLoad)
	{
		this.firstLoad = firstLoad;
		// Activating the object runs Awake the first time, which sets instance.
		gameObject.SetActive(true);
		UpdateText();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		UpdateText();
	}

	void UpdateText()
	{
		if (loadingText == null)
			return;

		AssetBundleLoader loader = AssetBundleLoader.Instance;
		if (loader != null && loader.displayNoInternetMessage)
		{
			loadingText.text = "No internet connection";
		}
		else if (firstLoad || loader == null || loader.displayLoadingInsteadOfDownloading)
		{
			loadingText.text = "Loading...";
		}
		else if (!loader.tutorialBundlesDownloaded)
		{
			// The percentage only counts the bundles after the tutorial ones.
			loadingText.text = "Downloading...";
		}
		else
		{
			// Truncated, as on the saga map, so 100% only shows once everything is in.
			loadingText.text = "Downloading... " + ((int)(loader.nonTutorialLoadProgress * 100)).ToString() + "%";
		}
	}
}
