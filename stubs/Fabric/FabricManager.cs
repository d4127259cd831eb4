// Stand-in for the Fabric audio middleware: the manager that pauses and resumes all audio.
using UnityEngine;

namespace Fabric
{
	public class FabricManager
	{
		static FabricManager instance;

		public bool IsPaused { get; private set; }

		public static FabricManager Instance
		{
			get
			{
				if (instance == null)
					instance = new FabricManager();
				return instance;
			}
		}

		internal static void Reset()
		{
			instance = null;
		}

		public void Pause(bool pause)
		{
			IsPaused = pause;
			Debug.Log("[Fabric] Pause " + pause);
		}
	}
}
