// Stand-in for the Fabric audio middleware: the event manager that plays and stops named sound events.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public enum EventAction
	{
		PlaySound,
		StopSound
	}

	public class EventManager
	{
		static EventManager instance;

		// Every post in order, as "PlaySound name" or "StopSound name", for a host or test to read.
		public List<string> Posted = new List<string>();

		readonly HashSet<string> active = new HashSet<string>();

		public static EventManager Instance
		{
			get
			{
				if (instance == null)
					instance = new EventManager();
				return instance;
			}
		}

		// Starts the audio stand-in fresh: no events posted or playing, not paused.
		public static void Reset()
		{
			instance = null;
			FabricManager.Reset();
		}

		public bool PostEvent(string eventName, GameObject parentGameObject)
		{
			return PostEvent(eventName, EventAction.PlaySound, parentGameObject);
		}

		public bool PostEvent(string eventName, EventAction action)
		{
			return PostEvent(eventName, action, null);
		}

		public bool PostEvent(string eventName, EventAction action, GameObject parentGameObject)
		{
			if (string.IsNullOrEmpty(eventName))
				return false;
			string entry = action + " " + eventName;
			Posted.Add(entry);
			Debug.Log("[Fabric] " + entry);
			if (action == EventAction.PlaySound)
				active.Add(eventName);
			else
				active.Remove(eventName);
			return true;
		}

		public bool IsEventActive(string eventName, GameObject parentGameObject)
		{
			return !string.IsNullOrEmpty(eventName) && active.Contains(eventName);
		}
	}
}
