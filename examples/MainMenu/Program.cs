using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: boots the main menu as the engine would, then presses the buttons named on the
/// command line in order and prints what each press did.
/// Usage: MainMenuHost [--data DIR] [--fresh] [--seconds N] [--no-ota] [--ota URL] [--offline]
///        [Type.Method | Type.Method:value | Type:n.Method | Key:Alpha4 | Wait:seconds | Open:/Close:/Show:CanvasChild | Quit]...
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string dataPath = null, otaURL = null;
		bool fresh = false, noOTA = false;
		float seconds = 3f;
		List<string> presses = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--data": dataPath = args[++i]; break;
			case "--fresh": fresh = true; break;
			case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
			case "--no-ota": noOTA = true; break;
			case "--ota": otaURL = args[++i]; break;
			case "--offline": Application.internetReachability = NetworkReachability.NotReachable; break;
			default: presses.Add(args[i]); break;
			}
		}
		dataPath = Path.GetFullPath(dataPath ?? Application.persistentDataPath);
		if (fresh && Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);

		Engine.EchoLog = false;
		Report report = new Report();
		MainMenuScene.Boot(dataPath, noOTA, otaURL);
		Engine.Run(seconds);
		report.Print("start (data in " + dataPath + ")");
		foreach (string press in presses)
		{
			try
			{
				Press(press);
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Debug.LogException(inner);
			}
			if (!press.StartsWith("Wait:"))
				Engine.Run(seconds);
			report.Print(press);
		}
		Engine.Quit();
		return 0;
	}

	/// <summary>Presses one button: Type.Method[:value] on the first (or n-th) live object of
	/// the type, Key:Name for a key, Wait:seconds, or Quit.</summary>
	public static void Press(string press)
	{
		string value = null;
		int colon = press.LastIndexOf(':');
		int dot = press.LastIndexOf('.');
		if (press.StartsWith("Key:"))
		{
			Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), press.Substring(4)));
			return;
		}
		if (press.StartsWith("Wait:"))
		{
			Engine.Run(float.Parse(press.Substring(5), CultureInfo.InvariantCulture));
			return;
		}
		if (press.StartsWith("Open:") || press.StartsWith("Close:") || press.StartsWith("Show:"))
		{
			// An object under the Canvas by path: opened or closed as a wired button would, or
			// shown as the texts of its active parts.
			Transform t = GameObject.Find("Canvas").transform.Find(press.Substring(press.IndexOf(':') + 1));
			if (press[0] != 'S')
			{
				t.gameObject.SetActive(press[0] == 'O');
				return;
			}
			Debug.Log(t.name + " shows " + string.Join(", ", Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name)));
			foreach (UnityEngine.UI.Text text in t.GetComponentsInChildren<UnityEngine.UI.Text>())
				Debug.Log(text.transform.parent.name + "/" + text.name + ": " + text.text);
			return;
		}
		if (press == "Quit")
		{
			Engine.Quit();
			return;
		}
		if (colon > dot)
		{
			value = press.Substring(colon + 1);
			press = press.Substring(0, colon);
		}
		string target = press.Substring(0, press.LastIndexOf('.'));
		string methodName = press.Substring(press.LastIndexOf('.') + 1);
		int index = -1;
		if (target.Contains(":"))
		{
			index = int.Parse(target.Substring(target.IndexOf(':') + 1));
			target = target.Substring(0, target.IndexOf(':'));
		}
		Type type = typeof(MenuLogic).Assembly.GetType(target);
		if (type == null)
			throw new ArgumentException("No script named " + target);
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (value != null && m.GetParameters().Length > 0 ? 1 : 0))
			?? type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(m => m.Name == methodName);
		if (method == null)
			throw new ArgumentException("No public method " + target + "." + methodName);
		object instance = method.IsStatic ? null : Find(type, index);
		if (!method.IsStatic && instance == null)
			throw new ArgumentException("No " + target + (index >= 0 ? ":" + index : "") + " in the scene");
		object[] arguments = new object[method.GetParameters().Length];
		if (arguments.Length == 1)
		{
			Type paramType = method.GetParameters()[0].ParameterType;
			arguments[0] = paramType.IsEnum ? Enum.Parse(paramType, value) : Convert.ChangeType(value, paramType, CultureInfo.InvariantCulture);
		}
		else if (value != null && instance is MenuLogic)
		{
			// The value goes to the age slider first, as the player drags it before confirming.
			((MenuLogic)instance).ageSlider.value = float.Parse(value, CultureInfo.InvariantCulture);
		}
		method.Invoke(instance, arguments);
	}

	static object Find(Type type, int index)
	{
		List<Component> found = new List<Component>();
		foreach (GameObject root in Engine.SceneRoots)
			found.AddRange(root.GetComponentsInChildren<Component>(true).Where(c => type.IsInstanceOfType(c)));
		if (type == typeof(LevelButton))
			return found.FirstOrDefault(c => ((LevelButton)c).levelID == Math.Max(index, 0));
		return index < 0 ? found.FirstOrDefault() : (index < found.Count ? found[index] : null);
	}

	/// <summary>Prints what happened since the last report: the log, the audio events, scene
	/// loads, the PlayerPrefs that changed and the screens now open.</summary>
	public class Report
	{
		int log, audio, scenes;
		Dictionary<string, string> prefs = PlayerPrefs.Snapshot();

		public void Print(string title)
		{
			Console.WriteLine("> " + title);
			List<string> posted = Fabric.EventManager.Instance.Posted;
			foreach (string line in Engine.Log.Skip(log))
				Console.WriteLine("  log    " + line.Replace("\n", "\n         "));
			foreach (string line in posted.Skip(Math.Min(audio, posted.Count)))
				Console.WriteLine("  audio  " + line);
			foreach (string line in Engine.LoadedScenes.Skip(scenes))
				Console.WriteLine("  scene  " + line);
			Dictionary<string, string> now = PlayerPrefs.Snapshot();
			foreach (KeyValuePair<string, string> pair in now.OrderBy(p => p.Key))
			{
				string before;
				if (!prefs.TryGetValue(pair.Key, out before) || before != pair.Value)
					Console.WriteLine("  prefs  " + pair.Key + ": " + (before ?? "(none)") + " -> " + pair.Value);
			}
			foreach (string key in prefs.Keys.Where(k => !now.ContainsKey(k)).OrderBy(k => k))
				Console.WriteLine("  prefs  " + key + " deleted");
			Console.WriteLine("  open   " + string.Join(", ", OpenScreens()));
			log = Engine.Log.Count;
			audio = posted.Count;
			scenes = Engine.LoadedScenes.Count;
			prefs = now;
		}

		static IEnumerable<string> OpenScreens()
		{
			GameObject canvas = GameObject.Find("Canvas");
			if (canvas == null)
				return new[] { "(scene " + Engine.ActiveScene + ")" };
			List<string> open = new List<string>();
			foreach (GameObject screen in canvas.transform.Find("Panels") == null ? new GameObject[0] : Children(canvas.transform.Find("Panels")))
			{
				if (screen.activeSelf)
					open.Add(screen.name.Replace("Panel_", ""));
			}
			foreach (GameObject screen in Children(canvas.transform))
			{
				if (screen.activeSelf && screen.name != "Panels" && screen.name != "Camera_UI" && screen.name != "MenuLogic")
					open.Add(screen.name);
			}
			return open;
		}

		static IEnumerable<GameObject> Children(Transform t)
		{
			for (int i = 0; i < t.childCount; i++)
				yield return t.GetChild(i).gameObject;
		}
	}
}
