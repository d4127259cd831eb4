// Stand-in for the Unity engine (not rebuilt): the player loop a host drives. Awake and OnEnable
// follow activeInHierarchy and enabled, Start runs before a component's first Update, then Update,
// coroutines and LateUpdate each frame; destroys and scene loads happen at the frame's end.
// The host API (Frame, Run, Quit, RegisterScene, MakePrefab...) is not Unity's: it plays the part
// of the engine's own executable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static int loading;
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

		/// <summary>Seconds each Frame() advances when no time is given.</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>Everything logged through Debug, in order.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Whether Debug output is also written to the console.</summary>
		public static bool EchoLog = true;
		/// <summary>Scenes loaded so far, in order; the last is the active one.</summary>
		public static readonly List<string> LoadedScenes = new List<string>();
		/// <summary>Addresses given to Application.OpenURL.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		public static string ActiveScene { get { return LoadedScenes.Count > 0 ? LoadedScenes[LoadedScenes.Count - 1] : string.Empty; } }

		/// <summary>Destroys every object, forgets scenes, time, input and log, and reloads
		/// PlayerPrefs from the given data folder (or the current one).</summary>
		public static void Reset(string dataPath = null)
		{
			foreach (GameObject root in roots.ToArray())
				DestroyNow(root);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			sceneBuilders.Clear();
			pendingScene = null;
			loading = 0;
			keysUp.Clear();
			keysPressed.Clear();
			Log.Clear();
			LoadedScenes.Clear();
			OpenedURLs.Clear();
			Time.Reset();
			Resources.ClearCache();
			AssetBundle.UnloadAllAssetBundles(true);
			if (dataPath != null)
				Application.persistentDataPath = dataPath;
			PlayerPrefs.Reload();
		}

		/// <summary>Builds objects as a scene load does: every field can be wired before any
		/// Awake, which runs for the loaded objects once the build is done.</summary>
		public static void Load(Action build)
		{
			loading++;
			try
			{
				build();
			}
			finally
			{
				loading--;
			}
			if (loading == 0)
			{
				foreach (GameObject root in roots.ToArray())
					Sync(root);
			}
		}

		/// <summary>The code that builds a scene when it loads; "*" builds any scene that has none
		/// of its own.</summary>
		public static void RegisterScene(string sceneName, Action build)
		{
			sceneBuilders[sceneName] = build;
		}

		/// <summary>Marks a root object as an asset (a prefab): it leaves the scene, gets no
		/// lifecycle calls and can be instantiated.</summary>
		public static void MakePrefab(GameObject go)
		{
			RemoveRoot(go);
			go.isAsset = true;
			Sync(go);
		}

		public static void PressKey(KeyCode key)
		{
			keysPressed.Add(key);
		}

		public static void Frame()
		{
			Frame(FrameTime);
		}

		public static void Frame(float deltaTime)
		{
			FlushDestroyed();
			FlushSceneLoad();
			Time.Advance(deltaTime);
			keysUp.Clear();
			keysUp.UnionWith(keysPressed);
			keysPressed.Clear();

			foreach (Behaviour b in behaviours.ToArray())
			{
				if (IsRunning(b) && !b.started)
				{
					b.started = true;
					object result = Call(b, "Start");
					IEnumerator routine = result as IEnumerator;
					if (routine != null)
						StartCoroutine((MonoBehaviour)b, routine);
				}
			}
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (IsRunning(b) && b.started)
					Call(b, "Update");
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && c.Ready())
					c.Step();
			}
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (IsRunning(b) && b.started)
					Call(b, "LateUpdate");
			}
			keysUp.Clear();
			FlushDestroyed();
			FlushSceneLoad();
		}

		/// <summary>Runs frames until the given seconds of game time have passed.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.0001));
			for (int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>Runs frames until the condition holds; false if it did not within the time.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.realtimeSinceStartup + maxSeconds;
			while (!condition())
			{
				if (Time.realtimeSinceStartup >= end)
					return false;
				Frame();
			}
			return true;
		}

		/// <summary>Sends OnApplicationQuit to every live script and saves PlayerPrefs.</summary>
		public static void Quit()
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.awoken)
					Call(b, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
		}

		public static IEnumerable<GameObject> SceneRoots { get { return roots.ToArray(); } }

		internal static IEnumerable<GameObject> Roots()
		{
			return roots.ToArray();
		}

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				AddTree(root.transform, all);
			return all;
		}

		static void AddTree(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform child in t.children.ToArray())
				AddTree(child, all);
		}

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go))
				roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots.Remove(go);
		}

		internal static void Register(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
				behaviours.Add(b);
		}

		static bool IsRunning(Behaviour b)
		{
			return !b.destroyed && b.enableCalled && b.owner.activeInHierarchy;
		}

		/// <summary>Brings each script of the object (and its children) in line with its
		/// activeInHierarchy and enabled state: Awake, OnEnable, OnDisable as due.</summary>
		internal static void Sync(GameObject go, bool children = true)
		{
			if (go.destroyed || loading > 0)
				return;
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed)
					continue;
				if (go.activeInHierarchy)
				{
					if (!b.awoken)
					{
						b.awoken = true;
						Call(b, "Awake");
					}
					if (b.enabled && !b.enableCalled && go.activeInHierarchy && !b.destroyed)
					{
						b.enableCalled = true;
						Call(b, "OnEnable");
					}
					else if (!b.enabled && b.enableCalled)
					{
						b.enableCalled = false;
						Call(b, "OnDisable");
					}
				}
				else
				{
					StopCoroutines(b);
					if (b.enableCalled)
					{
						b.enableCalled = false;
						Call(b, "OnDisable");
					}
				}
			}
			if (!children)
				return;
			foreach (Transform child in go.transform.children.ToArray())
				Sync(child.gameObject);
		}

		static void StopCoroutines(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null)
				mb.StopAllCoroutines();
		}

		internal static object Call(Behaviour b, string method, params object[] args)
		{
			Type type = b.GetType();
			string key = type.FullName + "." + method;
			MethodInfo info;
			if (!methods.TryGetValue(key, out info))
			{
				for (Type t = type; t != null && info == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == method && m.GetParameters().Length == args.Length)
						{
							info = m;
							break;
						}
					}
				}
				methods[key] = info;
			}
			if (info == null)
				return null;
			try
			{
				return info.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			owner.coroutines.Add(c);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void CoroutineFinished(Coroutine c)
		{
			coroutines.Remove(c);
			c.owner.coroutines.Remove(c);
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				if (ReferenceEquals(go.transform.parentTransform, null))
					RemoveRoot(go);
				else
					go.transform.parentTransform.children.Remove(go.transform);
				go.destroyed = true;
			}
			else if (comp != null)
			{
				DestroyComponent(comp);
				comp.owner.components.Remove(comp);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				StopCoroutines(b);
				if (b.enableCalled)
				{
					b.enableCalled = false;
					Call(b, "OnDisable");
				}
				if (b.awoken)
					Call(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		internal static void LoadScene(string sceneName)
		{
			pendingScene = sceneName;
		}

		static void FlushSceneLoad()
		{
			if (pendingScene == null)
				return;
			string sceneName = pendingScene;
			pendingScene = null;
			foreach (GameObject root in roots.ToArray())
			{
				if (!root.keptOnLoad)
					DestroyNow(root);
			}
			LoadedScenes.Add(sceneName);
			Debug.Log("[Scene] Loaded " + sceneName);
			Action build;
			if (sceneBuilders.TryGetValue(sceneName, out build) || sceneBuilders.TryGetValue("*", out build))
				Load(build);
		}

		internal static void Write(LogType type, string message)
		{
			string line = type == LogType.Log ? message : type.ToString().ToUpperInvariant() + ": " + message;
			Log.Add(line);
			if (EchoLog)
				Console.WriteLine(line);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int readyFrame = int.MaxValue;

		/// <summary>
		/// Progress jumps straight from 0 to 1 here, unlike Unity, which reports values in between
		/// while an operation is loading.
		/// </summary>
		public bool isDone { get { return Time.frameCount >= readyFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitingOn;
		float waitStart;
		int readyFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			if (Time.frameCount < readyFrame)
				return false;
			if (waitingOn is WaitForSeconds)
				return Time.time >= waitStart + ((WaitForSeconds)waitingOn).seconds;
			if (waitingOn is WaitForSecondsRealtime)
				return Time.realtimeSinceStartup >= waitStart + ((WaitForSecondsRealtime)waitingOn).seconds;
			if (waitingOn is Coroutine)
				return ((Coroutine)waitingOn).done;
			if (waitingOn is AsyncOperation)
				return ((AsyncOperation)waitingOn).isDone;
			// Any other yielded value, whatever its type, resumes on the next frame's coroutine
			// pass. Unity gives instructions such as WaitForEndOfFrame their own timing.
			return true;
		}

		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
					return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
						Stop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitingOn = current;
				waitStart = current is WaitForSecondsRealtime ? Time.realtimeSinceStartup : Time.time;
				readyFrame = Time.frameCount + 1;
				return;
			}
		}

		internal void Stop()
		{
			if (done)
				return;
			done = true;
			Engine.CoroutineFinished(this);
		}
	}
}
