// Stand-in for the Unity engine (not rebuilt): the built-in components the scripts touch. Nothing
// is rendered or played; each remembers what it was told so a host can read it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float fieldOfView = 60f;
	}

	public class Animator : Behaviour
	{
		/// <summary>Every trigger set, in order.</summary>
		public readonly List<string> triggers = new List<string>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}
	}

	public class ParticleSystem : Component
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
