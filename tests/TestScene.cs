using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the main menu as examples/MainMenu does, in a fresh save folder.</summary>
public static class TestScene
{
	/// <summary>Starts the app as a new process would: the game's statics and the stand-ins
	/// start fresh, then examples/MainMenu boots it.</summary>
	public static void Start(string path, bool forceNoOTA, string otaURL)
	{
		foreach (Type type in typeof(MenuLogic).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (type.TypeInitializer != null)
			{
				// Runs the static initialisers again (reflection would not run them twice).
				DynamicMethod rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				((Action)rerun.CreateDelegate(typeof(Action)))();
			}
		}
		Fabric.EventManager.Reset();
		Cytera.MobileConnector.Ads.MCAdsBinding.Reset();
		IAPManager.onProductListObtained.Clear();
		MainMenuScene.Boot(path, forceNoOTA, otaURL);
	}

	// The save folder of the last test; the tests run one at a time, so it goes when the next
	// starts, and the last when the run ends.
	static string lastPath;

	static TestScene()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => DeleteLastDataPath();
	}

	static void DeleteLastDataPath()
	{
		if (lastPath != null && Directory.Exists(lastPath))
			Directory.Delete(lastPath, true);
	}

	public static string NewDataPath()
	{
		DeleteLastDataPath();
		lastPath = Path.Combine(Path.GetTempPath(), "mainmenu-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(lastPath);
		return lastPath;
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
		Start(path, !ota, null);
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
