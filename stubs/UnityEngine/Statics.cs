// Stand-in for the Unity engine (not rebuilt): Debug, Time, Screen, Input, Application and the
// other static services and attributes the scripts use. The host sets Screen and the network state.
using System;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(LogType.Log, Convert.ToString(message)); }
		/// <summary>
		/// Ignores the context object here, while in Unity it links the message to that object in
		/// the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Write(LogType.Warning, Convert.ToString(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Write(LogType.Error, Convert.ToString(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Engine.Write(LogType.Exception, exception.ToString()); }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
			// Advances by the frame time the host passes in, not by wall-clock time as in Unity,
			// though timeScale is still left out, as Unity does.
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	/// <summary>The host sets the screen it plays on.</summary>
	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 420f;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
	}

	public static class Input
	{
		/// <summary>True in the frame after the host pressed the key (Engine.PressKey).</summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return Engine.keysUp.Contains(key);
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string dataPath;

		/// <summary>Folder for saved data: MAINMENU_DATA_PATH, else ./PlayerData; a host or test
		/// may point it elsewhere (Engine.Reset(path)).</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("MAINMENU_DATA_PATH");
					dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Environment.CurrentDirectory, "PlayerData") : env;
				}
				return dataPath;
			}
			internal set { dataPath = value; }
		}

		/// <summary>The network the device reports; the host sets it.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void OpenURL(string url)
		{
			// Only records the address in Engine.OpenedURLs and logs it, while Unity opens it in
			// the browser or in the app that handles it.
			Engine.OpenedURLs.Add(url);
			Debug.Log("[Application] OpenURL " + url);
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public static class Caching
	{
		/// <summary>Deletes the engine's bundle cache folder under persistentDataPath.</summary>
		public static bool CleanCache()
		{
			string folder = Path.Combine(Application.persistentDataPath, "UnityCache");
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			return true;
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions();
			options.IncludeFields = true;
			// With IncludeFields, System.Text.Json fills public fields and public properties,
			// unlike Unity's JsonUtility, which fills public fields and private [SerializeField]
			// fields but not properties.
			return System.Text.Json.JsonSerializer.Deserialize<T>(json, options);
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
