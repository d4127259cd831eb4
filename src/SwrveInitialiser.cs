using UnityEngine;

/// <summary>
/// Kept for the whole run (one copy across scenes). Counts the time played across sessions for the
/// analytics timing events: finished stretches are banked in PlayerPrefs on pause and quit.
/// </summary>
public class SwrveInitialiser : MonoBehaviour
{
	private const string playerPrefsKeyTimePlayed = "timePlayedSeconds";

	public static SwrveInitialiser instance;

	// Real time at which the stretch not yet banked began.
	private float stretchStart;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		stretchStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Whole seconds played, this session included.
	/// </summary>
	public int GetTimePlayed()
	{
		return PlayerPrefs.GetInt(playerPrefsKeyTimePlayed, 0) + (int)(Time.realtimeSinceStartup - stretchStart);
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			BankTimePlayed();
		}
		else
		{
			// Time spent paused is not play time.
			stretchStart = Time.realtimeSinceStartup;
		}
	}

	void OnApplicationQuit()
	{
		BankTimePlayed();
	}

	void BankTimePlayed()
	{
		int seconds = (int)(Time.realtimeSinceStartup - stretchStart);
		PlayerPrefs.SetInt(playerPrefsKeyTimePlayed, PlayerPrefs.GetInt(playerPrefsKeyTimePlayed, 0) + seconds);
		PlayerPrefs.Save();
		// The part-second left over stays in the running stretch.
		stretchStart += seconds;
	}
}
