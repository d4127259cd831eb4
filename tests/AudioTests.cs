/*
 * Tests the audio manager on a freshly booted scene, mostly by comparing the strings
 * Fabric.EventManager.Instance records in Posted, which Posts narrows to what one action adds.
 * Music requests go through NewMusicEvent and PlayMusic, and volumes are read back from the master
 * mixer. The expected posts count on what boot itself starts, such as the title intro loop and the
 * title-screen line.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class AudioTests
{
	static AudioManager Audio { get { return AudioManager.Instance; } }
	static MenuLogic Menu { get { return TestScene.Find<MenuLogic>(); } }

	/// <summary>
	/// Counts the entries first and skips them afterwards, so only what the action posted comes
	/// back, in posting order.
	/// </summary>
	static string[] Posts(Action act)
	{
		int n = Fabric.EventManager.Instance.Posted.Count;
		act();
		return Fabric.EventManager.Instance.Posted.Skip(n).ToArray();
	}

	static string[] Music(string track)
	{
		return Posts(() => { Audio.NewMusicEvent = track; Audio.PlayMusic(); });
	}

	static float[] Volumes()
	{
		return new[] { "MXVol", "SFXVol", "DXVol" }.Select(p => { float v; Audio.masterMixer.GetFloat(p, out v); return v; }).ToArray();
	}

	[Fact]
	public void OneAudioManagerKeptAcrossScenes()
	{
		TestScene.Boot();
		AudioManager first = Audio;
		// The manager added after boot must be gone after the scene load, while the boot instance
		// stays and is still the one Audio returns.
		AudioManager second = new GameObject("Managers2").AddComponent<AudioManager>();
		SceneManager.LoadScene("MainMenu");
		Engine.Run(1f);
		Assert.True(second == null);
		Assert.True(first != null);
		Assert.Same(first, Audio);
	}

	[Theory]
	[InlineData("English", "Audio_Dialog_English")]
	[InlineData("BrazilianPortuguese", "Audio_Dialog_BP")]
	public void VoicePrefabOfTheSavedLanguage(string language, string prefab)
	{
		// The saved language picks the voice prefab, which is instantiated (hence the Clone
		// suffix) under the manager's transform.
		TestScene.Boot(() => PlayerPrefs.SetString("language", language));
		Assert.Equal(prefab + "(Clone)", Audio.voObject.name);
		Assert.Same(Audio.transform, Audio.voObject.transform.parent);
	}

	[Theory]
	[InlineData("MX/Race/PreRaceRoll/Tutorial_01", "MX/Race/PreRaceRoll/Game_Endless")]
	[InlineData("MX/Race/RaceEnd/Tutorial_023", "MX/Race/RaceEnd/Game_Endless3")]
	public void PlayMusicRemapsTutorialTracks(string asked, string played)
	{
		TestScene.Boot();
		// Boot started the title intro, so its stop comes first; the rows swap the Tutorial_0
		// prefix and one digit for Game_Endless and keep the rest, so Tutorial_023 plays
		// Game_Endless3.
		Assert.Equal(new[] { "StopSound MX/GarageMusic/TitleIntroLoop", "PlaySound " + played }, Music(asked));
	}

	[Fact]
	public void TitleIntroKeptAndRepeatNotRestarted()
	{
		TestScene.Boot();
		Assert.Single(Fabric.EventManager.Instance.Posted, p => p == "PlaySound MX/GarageMusic/TitleIntroLoop");
		// GarageLoop posts nothing while the title intro plays; after Transition it stops
		// Transition and starts, and asking again for the playing track posts nothing.
		Assert.Empty(Music("MX/GarageMusic/GarageLoop"));
		Music("MX/GarageMusic/Transition");
		Assert.Equal(new[] { "StopSound MX/GarageMusic/Transition", "PlaySound MX/GarageMusic/GarageLoop" }, Music("MX/GarageMusic/GarageLoop"));
		Assert.Empty(Music("MX/GarageMusic/GarageLoop"));
	}

	[Fact]
	public void PlayVOStopsThePreviousLineAndSkipsARepeat()
	{
		TestScene.Boot();
		// Boot leaves the title-screen line current, so the first line stops it; repeating the
		// same line is skipped.
		Assert.Equal(new[] { "StopSound DX/FTUE/TitleScreen", "PlaySound DX/A" }, Posts(() => Audio.PlayVO("DX/A")));
		Assert.Empty(Posts(() => Audio.PlayVO("DX/A")));
	}

	[Fact]
	public void BoostAndFtueLinesSpeakOnce()
	{
		TestScene.Boot();
		const string boost = "PlaySound DX/CarBoostSelect/SelectsBoost";
		// The boost line speaks once in this sequence even with another line between, and a
		// Transition music event lets it speak again.
		Assert.Single(Posts(() => { Audio.SelectBoostVO(); Audio.PlayVO("DX/A"); Audio.SelectBoostVO(); }), p => p == boost);
		Music("MX/GarageMusic/Transition");
		Assert.Contains(boost, Posts(Audio.SelectBoostVO));
		// PlayFTUEVO plays SuccessfulDrift after the boost line but posts nothing after DX/A or,
		// on a fresh boot, after the DriftZone line.
		Assert.Contains("PlaySound DX/FTUE/Race2/SuccessfulDrift", Posts(Audio.PlayFTUEVO));
		Audio.PlayVO("DX/A");
		Assert.Empty(Posts(Audio.PlayFTUEVO));

		TestScene.Boot();
		Audio.PlayVO("DX/FTUE/Race2/DriftZone");
		Assert.Empty(Posts(Audio.PlayFTUEVO));
	}

	[Fact]
	public void SnapshotsPauseAndEngineStop()
	{
		TestScene.Boot();
		Audio.FTUESnapshot();
		Assert.Same(Audio.FTUESnapshots, AudioMixerSnapshot.current);
		Audio.EORSnapshot();
		Assert.Same(Audio.EORSnapshots, AudioMixerSnapshot.current);
		Audio.MasterSnapshot();
		Assert.Same(Audio.MasterSnapshots, AudioMixerSnapshot.current);
		Audio.Pause(true);
		Assert.True(Fabric.FabricManager.Instance.IsPaused);
		Audio.Pause(false);
		Assert.False(Fabric.FabricManager.Instance.IsPaused);
		Audio.StopEngine();
		Assert.True(Audio.McQueenComponent.IsStopped && Audio.JacksonComponent.IsStopped && Audio.CruzComponent.IsStopped);
	}

	static string Clip(string audioObject)
	{
		return GameObject.Find(audioObject).GetComponent<AudioSource>().clip.name;
	}

	[Fact]
	public void CarAndLevelAudioPrefabsReloadTheirClips()
	{
		TestScene.Boot(null, ota: true);
		// RunUntil advances engine time for up to 10 seconds until the bundles are in; the prefabs
		// are set up only after that.
		Assert.True(Engine.RunUntil(() => AssetBundleLoader.Instance.bundlesDownloaded, 10f));
		Garage.instance.RefreshCar();
		Global.CurrentLevelInfo.enviromentName = "Tutorial_01";
		Audio.CarFabricComponent();
		Audio.LevelFabricComponent();
		Garage.instance.SetNewCarIndex(1);
		Garage.instance.RefreshCar();
		Audio.CarFabricComponent();
		Engine.Frame();
		Assert.Equal("Engine_McQueen", Clip("Audio_Character_McQueen(Clone)"));
		Assert.StartsWith("Crowd_", Clip("Audio_RadiatorSprings(Clone)"));
		Assert.Equal("Blank", Clip("Audio_Character_Cruz(Clone)"));
	}

	[Fact]
	public void MissingLevelAudioPrefabLogged()
	{
		TestScene.Boot();
		Global.CurrentLevelInfo.enviromentName = "Fireball_Boss";
		Audio.LevelFabricComponent();
		// The prefab name is not simply the level name; a missing prefab is logged with its path
		// and the call does not throw.
		Assert.Contains("ERROR: No sound file for Sound/Audio_Prefabs/Audio_FireballBeach", Engine.Log);
	}

	[Fact]
	public void SfxPlayedAndStopped()
	{
		TestScene.Boot();
		Assert.Equal(new[] { "PlaySound SFX/UI/Click", "StopSound SFX/UI/Click", "StopSound SFX/A", "PlaySound SFX/PickupLugnut" },
			Posts(() => { Menu.PlaySound("SFX/UI/Click"); Menu.StopSound("SFX/UI/Click"); Audio.StopSfx("SFX/A"); Audio.PlayPickupLugnut(); }));
	}

	[Fact]
	public void MuteTogglesSetMixerVolumes()
	{
		TestScene.Boot();
		// Trace: muting both gives -80 each; unmuting music gives 0, -80, -80, so DXVol stays with
		// SFX; unmuting SFX then gives -5 and 0.
		Menu.MuteMusic();
		Menu.MuteSFX();
		Assert.Equal(new float[] { -80, -80, -80 }, Volumes());
		Assert.True(Audio.MusicMuted() && Audio.SFXMuted());
		Menu.MuteMusic();
		Assert.Equal(new float[] { 0, -80, -80 }, Volumes());
		Assert.False(Audio.MusicMuted());
		Menu.MuteSFX();
		Assert.Equal(new float[] { 0, -5, 0 }, Volumes());
		Assert.False(Audio.SFXMuted());
		Menu.MuteMusic();
		Assert.True(Audio.MusicMuted());
		Assert.Equal(-80, Volumes()[0]);
	}

	[Fact]
	public void CarAnimEventsNamedAfterTheCar()
	{
		TestScene.Boot();
		// A CarAnimAudio on a plain object posts nothing; on the Cruz car, the event paths carry
		// the car's object name.
		Assert.Empty(Posts(new GameObject("Anim").AddComponent<CarAnimAudio>().GarageSFX));
		Garage.instance.SetNewCarIndex(1);
		Garage.instance.RefreshCar();
		CarAnimAudio anim = Global.CurrentCarObject.GetComponent<CarAnimAudio>();
		Assert.Equal(new[] { "PlaySound SFX/Anims/Character_Cruz/Land", "PlaySound SFX/Anims/Character_Cruz/Garage" },
			Posts(() => { anim.LandAudio(); anim.GarageSFX(); }));
	}
}
