using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: boots the main menu as the engine would, then presses the buttons named on the
/// command line in order and prints what each press did.
/// Usage: MainMenuHost [--data DIR] [--fresh] [--seconds N] [--no-ota] [--ota URL] [--offline] [--screen WxH[@DPI]]
///        [Type.Method | Type.Method:value,value | Type:n.Method | Key:Alpha4 | Wait:seconds | Open:/Close:/Show:Path
///         | Drive:metresPerSecond | Finish:score | Quit]...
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
			case "--screen": SetScreen(args[++i]); break;
			default: presses.Add(args[i]); break;
			}
		}
		dataPath = Path.GetFullPath(dataPath ?? Application.persistentDataPath);
		if (fresh && Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);

		Engine.EchoLog = false;
		Engine.Reset(dataPath);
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

	/// <summary>The screen the game plays on, as WIDTHxHEIGHT or WIDTHxHEIGHT@DPI.</summary>
	static void SetScreen(string size)
	{
		string[] parts = size.Split('x', '@');
		Screen.width = int.Parse(parts[0]);
		Screen.height = int.Parse(parts[1]);
		if (parts.Length > 2)
			Screen.dpi = float.Parse(parts[2], CultureInfo.InvariantCulture);
	}

	/// <summary>Presses one button: Type.Method[:value,value...] on the first (or n-th) live
	/// component of the type in the scene, Key:Name for a key, Wait:seconds, or Quit. A press on
	/// a component whose object is not active, or whose Button cannot be pressed, is refused.</summary>
	public static void Press(string press)
	{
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
			// An object by path, under the Canvas or from a scene root: opened or closed as a
			// wired button would, or shown as its turn and the texts, pictures, clips and cameras of its active parts.
			string path = press.Substring(press.IndexOf(':') + 1);
			Transform t = Locate(path);
			if (t == null)
				throw new ArgumentException("No object " + path + " in the scene");
			if (press[0] != 'S')
			{
				t.gameObject.SetActive(press[0] == 'O');
				return;
			}
			Debug.Log(t.name + " at " + t.localPosition + (t.eulerAngles == Vector3.zero ? "" : " turned " + t.eulerAngles) + " shows " + string.Join(", ", Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name)));
			foreach (Component part in t.GetComponentsInChildren<Component>())
			{
				// The texts, the pictures set, the clips and the cameras of its active parts.
				string shown = part is Text ? ((Text)part).text
					: part is Image && ((Image)part).sprite != null ? "sprite " + ((Image)part).sprite.name
					: part is RawImage && ((RawImage)part).texture != null ? "texture " + ((RawImage)part).texture.name
					: part is AudioSource ? "clip " + (((AudioSource)part).clip == null ? "(none)" : ((AudioSource)part).clip.name)
					: part is Camera ? (((Camera)part).orthographic ? "orthographic" : "perspective") + " camera, field of view " + ((Camera)part).fieldOfView : null;
				if (shown != null)
					Debug.Log((part.transform.parent == null ? "" : part.transform.parent.name + "/") + part.name + ": " + shown);
			}
			return;
		}
		if (press.StartsWith("Drive:") || press.StartsWith("Finish:"))
		{
			// The race is not in this project: these two stand in for it in a level's scene.
			float value = float.Parse(press.Substring(press.IndexOf(':') + 1), CultureInfo.InvariantCulture);
			if (press[0] == 'D')
				MainMenuScene.Drive(value);
			else
				MainMenuScene.Finish(value);
			return;
		}
		if (press == "Quit")
		{
			Engine.Quit();
			return;
		}
		int dot = press.IndexOf('.');
		if (dot < 0)
			throw new ArgumentException("A press is Type.Method: " + press);
		int colon = press.IndexOf(':', dot);
		string[] values = colon < 0 ? new string[0] : press.Substring(colon + 1).Split(',');
		string target = press.Substring(0, dot);
		string methodName = colon < 0 ? press.Substring(dot + 1) : press.Substring(dot + 1, colon - dot - 1);
		int index = -1;
		if (target.Contains(":"))
		{
			index = int.Parse(target.Substring(target.IndexOf(':') + 1));
			target = target.Substring(0, target.IndexOf(':'));
		}
		Type type = typeof(MenuLogic).Assembly.GetType(target);
		if (type == null || !typeof(Component).IsAssignableFrom(type))
			throw new ArgumentException("No script named " + target + " (presses reach the components in the scene)");
		MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName).ToArray();
		MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Count(p => !IsDelegate(p.ParameterType)) == values.Length) ?? methods.FirstOrDefault();
		if (method == null)
			throw new ArgumentException("No public method " + target + "." + methodName);
		Component instance = Find(type, index);
		if (instance == null)
			throw new ArgumentException("No " + target + (index >= 0 ? ":" + index : "") + " in the scene");
		Button button = instance.GetComponent<Button>();
		if (!instance.gameObject.activeInHierarchy || (button != null && !(button.interactable && button.enabled)))
		{
			Debug.Log("[Host] " + press + " refused: " + (instance.gameObject.activeInHierarchy ? "its button cannot be pressed" : instance.name + " is not active"));
			return;
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] arguments = new object[parameters.Length];
		int next = 0;
		for (int i = 0; i < parameters.Length; i++)
		{
			Type paramType = parameters[i].ParameterType;
			if (IsDelegate(paramType))
				arguments[i] = CallbackLogger(paramType, target + "." + methodName + " " + parameters[i].Name);
			else if (next < values.Length)
			{
				string value = values[next++];
				arguments[i] = paramType.IsEnum ? Enum.Parse(paramType, value) : Convert.ChangeType(value, paramType, CultureInfo.InvariantCulture);
			}
			else
				arguments[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (paramType.IsValueType ? Activator.CreateInstance(paramType) : null);
		}
		if (parameters.Length == 0 && values.Length == 1 && instance is MenuLogic)
		{
			// The value goes to the age slider first, as the player drags it before confirming.
			((MenuLogic)instance).ageSlider.value = float.Parse(values[0], CultureInfo.InvariantCulture);
		}
		method.Invoke(instance, arguments);
	}

	static bool IsDelegate(Type type)
	{
		return typeof(Delegate).IsAssignableFrom(type);
	}

	/// <summary>A callback for a delegate parameter: it logs that it was called, with its
	/// arguments.</summary>
	static Delegate CallbackLogger(Type delegateType, string name)
	{
		MethodInfo invoke = delegateType.GetMethod("Invoke");
		ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
		Expression call = Expression.Call(typeof(Program).GetMethod("CalledBack", BindingFlags.NonPublic | BindingFlags.Static), Expression.Constant(name), Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
		Expression body = invoke.ReturnType == typeof(void) ? call : (Expression)Expression.Block(call, Expression.Default(invoke.ReturnType));
		return Expression.Lambda(delegateType, body, parameters).Compile();
	}

	static void CalledBack(string name, object[] arguments)
	{
		Debug.Log("[Host] " + name + " called back (" + string.Join(", ", arguments) + ")");
	}

	/// <summary>An object by path: under the Canvas, else from a scene root's name.</summary>
	static Transform Locate(string path)
	{
		GameObject canvas = GameObject.Find("Canvas");
		Transform found = canvas == null ? null : canvas.transform.Find(path);
		if (found != null)
			return found;
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject root = Engine.SceneRoots.FirstOrDefault(r => r.name == parts[0]);
		if (root == null)
			return null;
		return parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
	}

	static Component Find(Type type, int index)
	{
		List<Component> found = new List<Component>();
		foreach (GameObject root in Engine.SceneRoots)
			found.AddRange(root.GetComponentsInChildren<Component>(true).Where(c => type.IsInstanceOfType(c)));
		if (type == typeof(LevelButton))
			return found.FirstOrDefault(c => ((LevelButton)c).levelID == Math.Max(index, 0));
		if (index < 0)
			return found.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
		return index < found.Count ? found[index] : null;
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
			List<string> open = new List<string>();
			if (canvas == null)
				open.Add("(scene " + Engine.ActiveScene + ")");
			else
			{
				Transform panels = canvas.transform.Find("Panels");
				if (panels != null)
					open.AddRange(Children(panels).Where(g => g.activeSelf).Select(g => g.name.Replace("Panel_", "")));
				open.AddRange(Children(canvas.transform).Where(g => g.activeSelf && g.name != "Panels" && g.name != "Camera_UI" && g.name != "MenuLogic").Select(g => g.name));
			}
			// Outside the Canvas: the active parts of the scene's other objects, such as the fuel doober.
			foreach (GameObject root in Engine.SceneRoots.Where(r => r != canvas && r.name != "Managers"))
				open.AddRange(Children(root.transform).Where(g => g.activeSelf).Select(g => root.name + "/" + g.name));
			return open;
		}

		static IEnumerable<GameObject> Children(Transform t)
		{
			for (int i = 0; i < t.childCount; i++)
				yield return t.GetChild(i).gameObject;
		}
	}
}
