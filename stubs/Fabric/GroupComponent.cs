// Stand-in for the Fabric audio middleware: a group of sound components that can be stopped together.
using UnityEngine;

namespace Fabric
{
	public class GroupComponent : MonoBehaviour
	{
		public bool IsStopped { get; private set; }

		public void Stop()
		{
			IsStopped = true;
			Debug.Log("[Fabric] Stop group " + name);
		}
	}
}
