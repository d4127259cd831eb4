/*
 * Drives the over-the-air asset flow end to end against a local server URL. Each test boots the
 * menu scene, waits on flags of the AssetBundleLoader singleton, and then checks the files in the
 * data folder, the load screen and the design values. The tests share the static loader, engine,
 * screen and PlayerPrefs state, so each one boots first. Tests that change network reachability
 * put it back in a finally block. Several tests boot twice on the same data path, so the second
 * boot acts as a relaunch that finds the cached bundles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OtaTests
{
	/// <summary>
	/// Asset path that exists both in the server design bundle and in the local resources. The
	/// tests tell the two sources apart by its text: 7 from the server and 5 locally.
	/// </summary>
	const string FuelMax = "OtherDesignOTA/FuelMax";

	static AssetBundleLoader L { get { return AssetBundleLoader.Instance; } }

	/// <summary>
	/// Steps the engine until the condition holds, and fails the test if it still does not hold
	/// within the 10f limit passed to RunUntil.
	/// </summary>
	static void Await(Func<bool> condition)
	{
		Assert.True(Engine.RunUntil(condition, 10f));
	}

	/// <summary>
	/// Starts the main menu scene on a data path, using a fresh path if none is given, and returns
	/// that path so a later call can reuse it as a relaunch. Only a non-negative playedTutorial
	/// resets the engine state for the path and presets the age gate and tutorial stage; the
	/// default -1 keeps whatever is already saved there. A null url falls back to the local server
	/// URL.
	/// </summary>
	static string Boot(string url, int playedTutorial = -1, string path = null)
	{
		Engine.EchoLog = false;
		path = path ?? TestScene.NewDataPath();
		if (playedTutorial >= 0)
		{
			Engine.Reset(path);
			PlayerPrefs.SetInt("ShownAgeGate", 1);
			PlayerPrefs.SetInt("playedTutorial", playedTutorial);
			PlayerPrefs.Save();
		}
		TestScene.Start(path, false, url ?? MainMenuScene.LocalOtaURL);
		return path;
	}

	static string Text(object asset)
	{
		return ((TextAsset)asset).text.Trim();
	}

	static GameObject LoadScreen { get { return TestScene.Find<OtaLoadScreen>().gameObject; } }

	/// <summary>
	/// Taps to play and closes the popup that must appear first; the assertion fails if the popup
	/// is not showing.
	/// </summary>
	static void TapToPlayPastPopup()
	{
		MenuLogic.instance.TapToPlay();
		Assert.True(OTAPopup.instance.popup.activeSelf);
		OTAPopup.instance.Close();
	}

	[Fact]
	public void DownloadsDesignFromServer()
	{
		// The first boot downloads the bundles. The test checks this through the server values of
		// 7 fuel and 20 minutes, and through the uisprites archive written under OTA in the data
		// path.
		string path = TestScene.Boot(null, ota: true);
		Await(() => L.bundlesDownloaded);
		Assert.Equal(7, Inventory.maxFuel);
		Assert.Equal(20, Inventory.minutesBetweenFuelFills);
		Assert.True(File.Exists(Path.Combine(path, "OTA", "uisprites.zip")));
		Assert.False(LoadScreen.activeSelf);
	}

	[Fact]
	public void EventsInOrder()
	{
		Engine.Reset(TestScene.NewDataPath());
		AssetBundleLoader loader = new GameObject("Loader").AddComponent<AssetBundleLoader>();
		loader.serverURL = MainMenuScene.LocalOtaURL;
		List<string> events = new List<string>();
		// Each handler records the loader state at the moment it fires. The expected list
		// therefore checks the order, and also checks that when the tutorial assets finish, the
		// rest is still at progress 0 and not all bundles are downloaded.
		loader.onJSONLoaded += () => events.Add("json " + loader.tutorialBundlesDownloaded);
		loader.onTutorialAssetsLoaded += () => events.Add("tutorial " + loader.nonTutorialLoadProgress + " " + loader.bundlesDownloaded);
		loader.onNonTutorialAssetsLoaded += () => events.Add("rest " + loader.nonTutorialLoadProgress);
		Engine.Run(1f);
		Assert.Equal(new[] { "json False", "tutorial 0 False", "rest 1" }, events);
	}

	[Theory]
	[InlineData(true, null)]
	[InlineData(false, "file:///nonexistent/ota/")]
	public void UnreachableServer(bool offline, string url)
	{
		// Two routes to the same failure: reporting no network with the default URL, or reporting
		// a network while pointing at a file URL that does not exist. Both must leave the load
		// screen up with the no-connection text.
		Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		try
		{
			Boot(url);
			Await(() => L.displayNoInternetMessage);
			Engine.Run(1f);
			Assert.False(L.jsonDownloaded);
			Assert.True(LoadScreen.activeSelf);
			Assert.Equal("No internet connection", LoadScreen.GetComponentInChildren<Text>().text);
		}
		finally
		{
			// Reachability is static engine state that later tests also read, so it is restored
			// whatever the outcome.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	[Fact]
	public void SecondStartReadsCache()
	{
		// On carrier data the first download asks for confirmation. A boot from cache shows
		// loading text instead, as the asserts below check.
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		try
		{
			string path = Boot(null);
			Await(() => L.bundlesDownloaded);
			Assert.True(L.displayDownloadConfirmationMessage);
			Assert.False(L.displayLoadingInsteadOfDownloading);

			// The same path with -1 keeps the cached files, so this boot acts as a relaunch, and
			// no log line may report a download.
			Boot(null, -1, path);
			Await(() => L.bundlesDownloaded);
			Assert.True(L.displayLoadingInsteadOfDownloading);
			Assert.False(L.displayDownloadConfirmationMessage);
			Assert.DoesNotContain(Engine.Log, line => line.StartsWith("OTA: downloaded"));
			Assert.Equal("7", Text(L.LoadTutorialAsset("design", FuelMax)));

			// A bundle cached for another version is downloaded again.
			File.WriteAllText(Path.Combine(path, "OTA", "design.zip.version"), "0");
			// Only the design bundle's version file was changed, so exactly one download of design
			// is expected and uisprites stays cached.
			Boot(null, -1, path);
			Await(() => L.bundlesDownloaded);
			Assert.False(L.displayLoadingInsteadOfDownloading);
			Assert.Single(Engine.Log, line => line.StartsWith("OTA: downloaded design"));
			Assert.DoesNotContain(Engine.Log, line => line.StartsWith("OTA: downloaded uisprites"));
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	[Fact]
	public void LoadAssetFallsBackToResources()
	{
		TestScene.Boot(null, ota: true);
		Await(() => L.bundlesDownloaded);
		// The optional true argument makes the loader return the local value 5 even though the
		// server bundle holds 7. Bundles that lack the path also yield 5.
		Assert.Equal("7", Text(L.LoadAsset("design", FuelMax)));
		Assert.Equal("5", Text(L.LoadAsset("design", FuelMax, true)));
		Assert.Equal("5", Text(L.LoadAsset("uisprites", FuelMax)));
		Assert.Equal("5", Text(L.LoadAsset("audioother", FuelMax)));
		Assert.IsType<Texture2D>(L.LoadAsset("uisprites", "HS_McQueen"));
		// The tutorial loader returns null for the uisprites texture that LoadAsset found. Once
		// forceNoOTA is set, it answers with the local design value.
		Assert.Null(L.LoadTutorialAsset("uisprites", "HS_McQueen"));
		L.forceNoOTA = true;
		Assert.Equal("5", Text(L.LoadTutorialAsset("design", FuelMax)));
	}

	[Fact]
	public void ClearCacheThenStandardRaceStarts()
	{
		string path = TestScene.Boot(() => PlayerPrefs.SetInt("playedTutorial", 5), ota: true);
		Await(() => L.bundlesDownloaded);
		// A UnityCache folder is created so the test can show that the button removes both it and
		// the OTA folder.
		Directory.CreateDirectory(Path.Combine(path, "UnityCache"));
		ClearOTACacheButton button = TestScene.Find<ClearOTACacheButton>();
		button.transform.parent.gameObject.SetActive(true);
		Engine.Frame();
		button.ClearOTACache();
		Assert.False(Directory.Exists(Path.Combine(path, "OTA")));
		Assert.False(Directory.Exists(Path.Combine(path, "UnityCache")));
		Assert.Equal("5", Text(L.LoadTutorialAsset("design", FuelMax)));

		// After clearing, level 4 from the levels table is started, to check that a race still
		// reaches the Interum scene.
		Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(4);
		MenuLogic.instance.StartLevel();
		OTAPopup.instance.Close();
		Engine.Run(Global.loadDelayTime + 1f);
		Assert.Contains("Interum", Engine.LoadedScenes);
	}

	[Fact]
	public void OptionsButtonsGoneWithoutOta()
	{
		TestScene.Boot();
		TestScene.Find<ClearOTACacheButton>().transform.parent.gameObject.SetActive(true);
		Engine.Frame();
		// Without OTA, both options buttons are gone once a frame has run, so Find returns null
		// for each.
		Assert.Null(TestScene.Find<ClearOTACacheButton>());
		Assert.Null(TestScene.Find<ToggleOTALocalLevels>());
	}

	[Fact]
	public void ToggleRereadsLevels()
	{
		TestScene.Boot(null, ota: true);
		Await(() => L.bundlesDownloaded);
		ToggleOTALocalLevels toggle = TestScene.Find<ToggleOTALocalLevels>();
		toggle.transform.parent.gameObject.SetActive(true);
		Assert.Equal("SWITCH TO LOCAL", toggle.buttonText.text);
		// Level 2 has a one-star target of 45 in the server levels and 40 in the local ones. Each
		// toggle rereads the levels and flips the button text.
		LevelsCSV.ReadLevels("Level_0", false);
		Assert.Equal(45, LevelsCSV.GetLevelInfo(2).target1Star);
		toggle.ToggleOTA();
		Assert.Equal(40, LevelsCSV.GetLevelInfo(2).target1Star);
		Assert.Equal("SWITCH TO OTA", toggle.buttonText.text);
		toggle.ToggleOTA();
		Assert.Equal(45, LevelsCSV.GetLevelInfo(2).target1Star);
		Assert.Equal("SWITCH TO LOCAL", toggle.buttonText.text);
	}

	[Fact]
	public void TapToPlayWaitsForTutorialBundles()
	{
		Boot(null, 2);
		// At tutorial stage 2, a tap made before the tutorial bundles arrive holds on the load
		// screen. One more second lets the bundles land, and then the saga map opens.
		Await(() => L.jsonDownloaded);
		Assert.False(L.tutorialBundlesDownloaded);
		TapToPlayPastPopup();
		Assert.True(LoadScreen.activeSelf);
		Assert.False(TestScene.Open(PanelID.SagaMap));
		Engine.Run(1f);
		Assert.True(TestScene.Open(PanelID.SagaMap));
		Assert.False(LoadScreen.activeSelf);
	}

	[Fact]
	public void TapToPlayWaitsForCachedBundles()
	{
		string path = Boot(null, 2);
		Await(() => L.bundlesDownloaded);
		Boot(null, -1, path);
		// The relaunch shows Loading... text while the cached bundles are read, and the map waits
		// for them as well.
		Await(() => L.displayLoadingInsteadOfDownloading);
		Assert.False(L.bundlesDownloaded);
		TapToPlayPastPopup();
		Assert.True(LoadScreen.activeSelf);
		Assert.Equal("Loading...", LoadScreen.GetComponentInChildren<Text>().text);
		Assert.False(TestScene.Open(PanelID.SagaMap));
		Engine.Run(1f);
		Assert.True(TestScene.Open(PanelID.SagaMap));
		Assert.False(LoadScreen.activeSelf);
	}

	[Fact]
	public void MapShowsDownloadWhileRestLoads()
	{
		Boot(null, 2);
		Await(() => L.bundlesDownloaded);
		// The flags are forced back to a mid-load state so the percentage label can be watched.
		// With progress set to 0.8, the label shows 54% after half a second and 79% after four
		// seconds, trailing the target rather than jumping to it.
		L.bundlesDownloaded = false;
		L.nonTutorialLoadProgress = 0f;
		MenuLogic.instance.TapToPlay();
		OTAPopup.instance.Close();
		SagaMapDownloadingText downloading = TestScene.Find<SagaMapDownloadingText>();
		GameObject label = downloading.percentText.gameObject;
		Engine.Frame();
		Assert.Equal("0%", downloading.percentText.text);
		L.nonTutorialLoadProgress = 0.8f;
		Engine.Run(0.5f);
		Assert.Equal("54%", downloading.percentText.text);
		Engine.Run(3.5f);
		Assert.Equal("79%", downloading.percentText.text);
		// The label hides while an exclusion object is active, comes back when that object is
		// inactive, and hides for good once all bundles are downloaded.
		downloading.exclusionObjects[0].SetActive(true);
		Engine.Frame();
		Assert.False(label.activeSelf);
		downloading.exclusionObjects[0].SetActive(false);
		Engine.Frame();
		Assert.True(label.activeSelf);
		L.bundlesDownloaded = true;
		Engine.Frame();
		Assert.False(label.activeSelf);
	}
}
