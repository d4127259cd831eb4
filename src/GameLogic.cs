using UnityEngine;

/// <summary>
/// The race's logic object; only present in a race scene.
/// </summary>
public class GameLogic : MonoBehaviour
{
	public static GameLogic instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Stops the music AudioManager is playing (its last music event).
	/// </summary>
	public void EndMusic()
	{
		if (AudioManager.Instance == null)
		{
			return;
		}
		string musicEvent = AudioManager.Instance.NewMusicEvent;
		if (!string.IsNullOrEmpty(musicEvent))
		{
			Fabric.EventManager.Instance.PostEvent(musicEvent, Fabric.EventAction.StopSound, AudioManager.Instance.gameObject);
		}
	}
}
