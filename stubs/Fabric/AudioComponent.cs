// Stand-in for the Fabric audio middleware: a sound component that plays through the AudioSource on its object.
using UnityEngine;

namespace Fabric
{
	public class AudioComponent : MonoBehaviour
	{
		public AudioSource AudioSource
		{
			get
			{
				AudioSource source = GetComponent<AudioSource>();
				if (source == null)
					source = gameObject.AddComponent<AudioSource>();
				return source;
			}
		}
	}

	public class RandomAudioClipComponent : AudioComponent
	{
	}
}
