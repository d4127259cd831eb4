using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the main menu as examples/MainMenu does, in a fresh save folder.</summary>
public static class TestScene
{
	public static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "mainmenu-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>Boots the menu (local content unless ota is set) and runs a second of frames.
	/// Prefs set in the given action are saved first, as a returning player's would be.</summary>
	public static string Boot(Action savedPrefs = null, bool ota = false)
	{
		Engine.EchoLog = false;
		string path = NewDataPath();
		if (savedPrefs != null)
		{
			Engine.Reset(path);
			savedPrefs();
			PlayerPrefs.Save();
		}
		MainMenuScene.Boot(path, !ota, null);
		Engine.Run(1f);
		return path;
	}

	public static T Find<T>() where T : Component
	{
		foreach (GameObject root in Engine.SceneRoots)
		{
			T found = root.GetComponentInChildren<T>(true);
			if (found != null)
				return found;
		}
		return null;
	}

	public static bool Open(PanelID id)
	{
		return PanelManager.Instance.panels[(int)id].gameObject.activeSelf;
	}
}
