using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Downloads the over-the-air content: the manifest first, then the tutorial bundles, then every
/// other bundle one by one. Bundles are kept in a cache folder, so a bundle whose version matches
/// the manifest is opened from disk instead of being downloaded again. Assets are read from a
/// loaded bundle when it holds them, else from Resources.
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
	private const string manifestFileName = "manifest.json";
	// Written beside each cached bundle file, holding the manifest version it was downloaded for.
	private const string versionFileSuffix = ".version";

	/// <summary>The content server's manifest.json.</summary>
	[System.Serializable]
	public class Manifest
	{
		public int version;
		public BundleEntry[] bundles;
		public string[] messages;
	}

	/// <summary>One bundle of the manifest: its name (as the code asks for it), its file on the
	/// server and whether the tutorial levels need it.</summary>
	[System.Serializable]
	public class BundleEntry
	{
		public string name;
		public string file;
		public bool tutorial;
	}

	public static AssetBundleLoader Instance = null;

	[Header("Settings")]
	[Tooltip("Read everything from Resources and download nothing.")]
	public bool forceNoOTA = false;
	[Tooltip("Base address of the content server, e.g. file:///path/to/ota/ or http://host/ota/")]
	public string serverURL = string.Empty;

	[Header("State")]
	public bool jsonDownloaded = false;
	public bool tutorialBundlesDownloaded = false;
	public bool bundlesDownloaded = false;
	public bool displayNoInternetMessage = false;
	public bool displayDownloadConfirmationMessage = false;
	public bool displayLoadingInsteadOfDownloading = false;
	[Range(0, 1)]
	public float nonTutorialLoadProgress = 0f;

	public delegate void OnLoadingComplete();
	public OnLoadingComplete onJSONLoaded;
	public OnLoadingComplete onTutorialAssetsLoaded;
	public OnLoadingComplete onNonTutorialAssetsLoaded;

	private Manifest manifest = null;
	private Dictionary<string, AssetBundle> tutorialBundles = new Dictionary<string, AssetBundle>();
	private Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// The messages of the downloaded manifest (empty until it is downloaded).
	/// </summary>
	public string[] Messages
	{
		get
		{
			if (manifest == null || manifest.messages == null)
				return new string[0];
			return manifest.messages;
		}
	}

	private string CacheFolder
	{
		get { return Application.persistentDataPath + "/OTA/"; }
	}

	#region MonoBehaviour
	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			// The loader kept from an earlier scene goes on serving.
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (Instance != this)
			return;

		if (forceNoOTA)
		{
			// Nothing to download: the local copies in Resources are all there is.
			MarkReady();
			return;
		}

		StartCoroutine(DownloadContent());
	}
	#endregion MonoBehaviour

	#region Loading
	IEnumerator DownloadContent()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable || string.IsNullOrEmpty(serverURL))
		{
			Debug.LogWarning("OTA: no connection to the content server");
			displayNoInternetMessage = true;
			yield break;
		}

		// The manifest
		UnityWebRequest manifestRequest = UnityWebRequest.Get(ServerAddress(manifestFileName));
		manifestRequest.SendWebRequest();
		while (!manifestRequest.isDone)
			yield return null;
		if (manifestRequest.isNetworkError || manifestRequest.isHttpError)
		{
			Debug.LogWarning("OTA: could not download " + ServerAddress(manifestFileName) + ": " + manifestRequest.error);
			displayNoInternetMessage = true;
			yield break;
		}
		manifest = JsonUtility.FromJson<Manifest>(manifestRequest.downloadHandler.text);
		if (manifest == null || manifest.bundles == null)
		{
			Debug.LogError("OTA: the manifest lists no bundles");
			manifest = new Manifest();
			manifest.bundles = new BundleEntry[0];
		}
		Debug.Log("OTA: manifest version " + manifest.version + " with " + manifest.bundles.Length + " bundles");
		jsonDownloaded = true;
		Fire(onJSONLoaded);

		// Tutorial bundles go first, so the first levels can start before the rest has arrived.
		List<BundleEntry> queue = new List<BundleEntry>();
		for (int i = 0; i < manifest.bundles.Length; i++)
		{
			if (manifest.bundles[i].tutorial)
				queue.Add(manifest.bundles[i]);
		}
		int tutorialCount = queue.Count;
		for (int i = 0; i < manifest.bundles.Length; i++)
		{
			if (!manifest.bundles[i].tutorial)
				queue.Add(manifest.bundles[i]);
		}
		int nonTutorialCount = queue.Count - tutorialCount;

		bool allCached = true;
		for (int i = 0; i < queue.Count; i++)
		{
			if (!IsCached(queue[i]))
			{
				allCached = false;
				break;
			}
		}
		if (allCached)
		{
			displayLoadingInsteadOfDownloading = true;
		}
		else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			// Only raised for the screens to tell the player: the download goes on regardless.
			displayDownloadConfirmationMessage = true;
		}

		for (int i = 0; i < queue.Count; i++)
		{
			if (i == tutorialCount)
				FinishTutorialBundles();

			BundleEntry entry = queue[i];
			string cachePath = CacheFolder + entry.file;
			if (!IsCached(entry))
			{
				UnityWebRequest request = UnityWebRequest.Get(ServerAddress(entry.file));
				request.SendWebRequest();
				while (!request.isDone)
				{
					if (!entry.tutorial)
						nonTutorialLoadProgress = (i - tutorialCount + request.downloadProgress) / nonTutorialCount;
					yield return null;
				}
				if (request.isNetworkError || request.isHttpError)
				{
					Debug.LogWarning("OTA: could not download " + ServerAddress(entry.file) + ": " + request.error);
					displayNoInternetMessage = true;
					yield break;
				}
				Directory.CreateDirectory(CacheFolder);
				File.WriteAllBytes(cachePath, request.downloadHandler.data);
				File.WriteAllText(cachePath + versionFileSuffix, manifest.version.ToString());
				Debug.Log("OTA: downloaded " + entry.name + " to " + cachePath);
			}

			AssetBundle bundle = AssetBundle.LoadFromFile(cachePath);
			if (bundle == null)
			{
				// A broken bundle is left out: its assets come from Resources.
				Debug.LogError("OTA: could not open bundle " + entry.name + " at " + cachePath);
			}
			else
			{
				loadedBundles[entry.name] = bundle;
				if (entry.tutorial)
					tutorialBundles[entry.name] = bundle;
			}

			if (!entry.tutorial)
				nonTutorialLoadProgress = (float)(i - tutorialCount + 1) / nonTutorialCount;
			// One bundle a frame, so the progress can be seen.
			yield return null;
		}
		if (!tutorialBundlesDownloaded)
			FinishTutorialBundles();

		nonTutorialLoadProgress = 1f;
		bundlesDownloaded = true;
		Debug.Log("OTA: all bundles loaded");
		Fire(onNonTutorialAssetsLoaded);
	}

	/// <summary>
	/// Counts every stage as done (the local copies in Resources serve what no bundle holds) and
	/// fires the events not fired yet, so whoever waits on them goes on.
	/// </summary>
	void MarkReady()
	{
		bool json = jsonDownloaded, tutorial = tutorialBundlesDownloaded, all = bundlesDownloaded;
		jsonDownloaded = tutorialBundlesDownloaded = bundlesDownloaded = true;
		nonTutorialLoadProgress = 1f;
		if (!json)
			Fire(onJSONLoaded);
		if (!tutorial)
			Fire(onTutorialAssetsLoaded);
		if (!all)
			Fire(onNonTutorialAssetsLoaded);
	}

	void FinishTutorialBundles()
	{
		tutorialBundlesDownloaded = true;
		Debug.Log("OTA: tutorial bundles loaded");
		Fire(onTutorialAssetsLoaded);
	}

	/// <summary>
	/// Whether the bundle's file is in the cache folder, downloaded for the manifest's version.
	/// </summary>
	bool IsCached(BundleEntry entry)
	{
		string cachePath = CacheFolder + entry.file;
		if (!File.Exists(cachePath) || !File.Exists(cachePath + versionFileSuffix))
			return false;
		return File.ReadAllText(cachePath + versionFileSuffix).Trim() == manifest.version.ToString();
	}

	string ServerAddress(string file)
	{
		if (serverURL.EndsWith("/"))
			return serverURL + file;
		return serverURL + "/" + file;
	}

	static void Fire(OnLoadingComplete handler)
	{
		if (handler != null)
			handler();
	}
	#endregion Loading

	#region Assets
	/// <summary>
	/// Loads an asset from the downloaded bundle of that name, or from Resources when that bundle
	/// is not loaded, does not hold the asset, or OTA content is switched off.
	/// </summary>
	public object LoadAsset(string bundle, string path, bool forceResources = false)
	{
		return LoadFrom(loadedBundles, bundle, path, forceResources);
	}

	/// <summary>
	/// As LoadAsset, but only looks in the tutorial bundles (which are loaded first).
	/// </summary>
	public object LoadTutorialAsset(string bundle, string path, bool forceResources = false)
	{
		return LoadFrom(tutorialBundles, bundle, path, forceResources);
	}

	object LoadFrom(Dictionary<string, AssetBundle> bundles, string bundle, string path, bool forceResources)
	{
		if (!forceNoOTA && !forceResources && !string.IsNullOrEmpty(bundle))
		{
			AssetBundle assetBundle;
			if (bundles.TryGetValue(bundle, out assetBundle) && assetBundle.Contains(path))
				return assetBundle.LoadAsset(path);
		}
		return Resources.Load(path);
	}

	/// <summary>
	/// Unloads every bundle and deletes the cache folder. Until the next download (at the next
	/// launch) assets come from Resources, so the content counts as ready: a race or screen waiting
	/// on a download that will not come goes on.
	/// </summary>
	public void ClearAllFiles()
	{
		// A download still running would write into the folder again.
		StopAllCoroutines();

		foreach (AssetBundle bundle in loadedBundles.Values)
			bundle.Unload(false);
		loadedBundles.Clear();
		tutorialBundles.Clear();

		if (Directory.Exists(CacheFolder))
			Directory.Delete(CacheFolder, true);

		displayLoadingInsteadOfDownloading = false;
		Debug.Log("OTA: cache cleared");
		MarkReady();
	}
	#endregion Assets
}
