// Stand-in for the Unity engine (not rebuilt): the audio mixer and its snapshots. Values set are
// kept and can be read back; the last snapshot transitioned to is remembered.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			Debug.Log("[Audio] " + name + " " + value + " dB");
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return parameters.TryGetValue(name, out value);
		}
	}

	public class AudioMixerSnapshot : Object
	{
		/// <summary>The snapshot last transitioned to.</summary>
		public static AudioMixerSnapshot current;

		public void TransitionTo(float timeToReach)
		{
			current = this;
			Debug.Log("[Audio] Snapshot " + name + " over " + timeToReach + " s");
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Unloads the scene (keeping DontDestroyOnLoad objects) and builds the named one
		/// at the end of the frame.</summary>
		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(sceneName);
		}
	}
}
