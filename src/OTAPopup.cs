using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the messages of the over-the-air manifest, each one once per install.
/// </summary>
public class OTAPopup : MonoBehaviour
{
	// One pref per message shown, keyed by its text.
	private const string shownMessagePrefsPrefix = "OTAMessageShown_";

	public static OTAPopup instance = null;

	[Tooltip("The popup itself, a child of this object; hidden until a message is due.")]
	public GameObject popup;
	public Text messageText;

	// Called once the player has closed the last waiting message.
	private System.Action pendingOnDone;
	private bool showing = false;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Hidden until a message is due (unless one was shown before the first frame).
		if (popup != null && popup != gameObject && !showing)
		{
			popup.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the manifest messages not shown yet, one after another, and calls onDone once the
	/// player has closed the last of them; with none waiting, calls onDone at once.
	/// </summary>
	public void CheckForMessagesToDisplay(bool atStartup, System.Action onDone)
	{
		string message = NextMessage();
		if (message == null)
		{
			if (onDone != null)
				onDone();
			return;
		}

		pendingOnDone += onDone;
		Debug.Log("OTA popup " + (atStartup ? "at startup" : "before a race"));
		Show(message);
	}

	/// <summary>
	/// Called by the popup's close button.
	/// </summary>
	public void Close()
	{
		string next = NextMessage();
		if (next != null)
		{
			Show(next);
			return;
		}

		showing = false;
		if (popup != null)
			popup.SetActive(false);

		System.Action done = pendingOnDone;
		pendingOnDone = null;
		if (done != null)
			done();
	}

	void Show(string message)
	{
		PlayerPrefs.SetInt(PrefsKey(message), 1);
		PlayerPrefs.Save();

		showing = true;
		if (messageText != null)
			messageText.text = message;
		// The panel may have been switched off by another screen.
		gameObject.SetActive(true);
		if (popup != null)
			popup.SetActive(true);
		Debug.Log("OTA message: " + message);
	}

	/// <summary>
	/// The first manifest message not shown before, or null.
	/// </summary>
	string NextMessage()
	{
		AssetBundleLoader loader = AssetBundleLoader.Instance;
		if (loader == null || loader.forceNoOTA)
			return null;

		string[] messages = loader.Messages;
		for (int i = 0; i < messages.Length; i++)
		{
			if (!string.IsNullOrEmpty(messages[i]) && PlayerPrefs.GetInt(PrefsKey(messages[i]), 0) == 0)
				return messages[i];
		}
		return null;
	}

	static string PrefsKey(string message)
	{
		return shownMessagePrefsPrefix + message;
	}
}
