using UnityEngine;

/// <summary>
/// Kept for the whole run (one copy across scenes). Counts the time played this session for the
/// analytics timing events.
/// </summary>
public class SwrveInitialiser : MonoBehaviour
{
	public static SwrveInitialiser instance;

	// Real time at which the session began.
	private float sessionStart;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		sessionStart = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Whole seconds played this session.
	/// </summary>
	public int GetTimePlayed()
	{
		return (int)(Time.realtimeSinceStartup - sessionStart);
	}
}
