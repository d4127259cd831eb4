// Stand-in for the Unity engine (not rebuilt): assets read by path from the Resources folder copied
// beside the build, and from bundle files (zips). .txt/.csv/.json are TextAssets, .png a Texture2D
// (size from its header) or a Sprite, .wav/.ogg an AudioClip, and .prefab a blank GameObject that
// carries the components whose type names the file lists, one a line, each with the serialized
// values it is given as field=value (a list comma separated, an asset by its Resources path).
// A missing asset gives null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text)
		{
			this.text = text;
		}

		internal TextAsset(byte[] data)
		{
			text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Only the size is kept and no pixel data is allocated, unlike Unity, whose Texture2D
		/// creates a texture of that size.
		/// </summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The rect and pivot are ignored and not stored, unlike Unity, which builds the sprite
		/// from that area of the texture around that pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.name = texture != null ? texture.name : string.Empty;
			return s;
		}
	}

	public class AudioClip : Object
	{
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string folder;

		/// <summary>The Resources folder beside the build; a host may point it elsewhere.</summary>
		public static string Folder
		{
			get { return folder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { folder = value; ClearCache(); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found)
				return found;
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir))
				return null;
			foreach (string candidate in Directory.GetFiles(dir, file + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(candidate) != file)
					continue;
				found = AssetFactory.Create(file, Path.GetExtension(candidate), File.ReadAllBytes(candidate), type);
				if (found != null)
				{
					cache[key] = found;
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// This only empties the Load cache and returns an operation that is ready from frame 0.
		/// Unity frees the assets nothing references and finishes the operation over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			ClearCache();
			AsyncOperation op = new AsyncOperation();
			op.readyFrame = 0;
			return op;
		}

		internal static void ClearCache()
		{
			cache.Clear();
		}
	}

	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> loaded = new List<AssetBundle>();
		readonly Dictionary<string, KeyValuePair<string, byte[]>> entries = new Dictionary<string, KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Opens a bundle file (a zip whose entries are asset paths with extensions).
		/// Null if it cannot be read.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			try
			{
				AssetBundle bundle = new AssetBundle();
				bundle.name = Path.GetFileNameWithoutExtension(path);
				using (ZipArchive zip = ZipFile.OpenRead(path))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/"))
							continue;
						byte[] data;
						using (Stream s = entry.Open())
						using (MemoryStream ms = new MemoryStream())
						{
							s.CopyTo(ms);
							data = ms.ToArray();
						}
						string assetPath = entry.FullName.Substring(0, entry.FullName.Length - Path.GetExtension(entry.FullName).Length).ToLowerInvariant();
						KeyValuePair<string, byte[]> value = new KeyValuePair<string, byte[]>(Path.GetExtension(entry.FullName), data);
						bundle.entries[assetPath] = value;
						string shortName = Path.GetFileName(assetPath);
						if (!bundle.entries.ContainsKey(shortName))
							bundle.entries[shortName] = value;
					}
				}
				loaded.Add(bundle);
				return bundle;
			}
			catch (Exception e)
			{
				Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")");
				return null;
			}
		}

		public bool Contains(string name)
		{
			return entries.ContainsKey(name.ToLowerInvariant());
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public Object LoadAsset(string name, Type type)
		{
			KeyValuePair<string, byte[]> entry;
			if (destroyed || !entries.TryGetValue(name.ToLowerInvariant(), out entry))
				return null;
			string key = type.Name + ":" + name.ToLowerInvariant();
			Object asset;
			if (!assets.TryGetValue(key, out asset) || !asset)
			{
				asset = AssetFactory.Create(Path.GetFileName(name), entry.Key, entry.Value, type);
				assets[key] = asset;
			}
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			loaded.Remove(this);
			entries.Clear();
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in assets.Values)
					Engine.DestroyNow(asset);
			}
			assets.Clear();
			destroyed = true;
		}

		public static void UnloadAllAssetBundles(bool unloadAllObjects)
		{
			foreach (AssetBundle bundle in loaded.ToArray())
				bundle.Unload(unloadAllObjects);
		}
	}

	static class AssetFactory
	{
		internal static Object Create(string name, string extension, byte[] data, Type wanted)
		{
			Object asset;
			switch (extension.ToLowerInvariant())
			{
			case ".txt":
			case ".csv":
			case ".json":
			case ".bytes":
			case ".xml":
				asset = new TextAsset(data);
				break;
			case ".png":
				Texture2D texture = new Texture2D(PngSize(data, 16), PngSize(data, 20));
				texture.name = name;
				asset = texture;
				if (wanted == typeof(Sprite))
					asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				break;
			case ".wav":
			case ".ogg":
			case ".mp3":
				asset = new AudioClip();
				break;
			case ".prefab":
				asset = Prefab(name, Encoding.UTF8.GetString(data));
				break;
			default:
				return null;
			}
			asset.name = name;
			return wanted.IsInstanceOfType(asset) ? asset : null;
		}

		static int PngSize(byte[] data, int offset)
		{
			if (data.Length < offset + 4)
				return 0;
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}

		static GameObject Prefab(string name, string text)
		{
			GameObject go = new GameObject(name);
			Engine.MakePrefab(go);
			foreach (string line in text.Split('\n'))
			{
				string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0 || parts[0].StartsWith("#"))
					continue;
				Type type = FindComponentType(parts[0]);
				if (type == null)
				{
					Debug.LogError("Prefab " + name + ": no component type " + parts[0]);
					continue;
				}
				Component component = go.GetComponent(type) ?? go.AddComponent(type);
				for (int i = 1; i < parts.Length; i++)
				{
					string[] pair = parts[i].Split(new[] { '=' }, 2);
					System.Reflection.FieldInfo field = type.GetField(pair[0]);
					object value = pair[1];
					if (field.FieldType == typeof(string[]))
						value = pair[1].Split(',');
					else if (typeof(Object).IsAssignableFrom(field.FieldType))
						value = Resources.Load(pair[1], field.FieldType);
					field.SetValue(component, value);
				}
			}
			return go;
		}

		static Type FindComponentType(string typeName)
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (System.Reflection.ReflectionTypeLoadException)
				{
					continue;
				}
				foreach (Type t in types)
				{
					if ((t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t))
						return t;
				}
			}
			return null;
		}
	}
}
