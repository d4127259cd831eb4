/*
 * Runs the game's audio from one persistent object: music, voice and sound effects go out as
 * Fabric events posted on this GameObject, and mixing changes go through Unity mixer snapshots and
 * exposed mixer parameters. Awake keeps the first instance and destroys later copies, and Start
 * makes the kept one persistent and loads the voice prefab for the current language. Music and
 * voice each track a single current event: asking for a different one stops the old event first,
 * and an event that is already active is not restarted. The mute methods flip mixer volumes on
 * alternate calls, and the car and level methods load audio prefabs from asset bundles and
 * instantiate them.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run; any later instance destroys its own GameObject, so Instance
	/// keeps returning this first one, and it is null until some Awake has run.
	/// </summary>
	private static AudioManager _instance;
	//Music---------------------------------------------
	private string currentMusicEvent;
	/// <summary>
	/// Callers set this before calling PlayMusic, which may replace it with a mapped event name
	/// before playing it.
	/// </summary>
	public string NewMusicEvent{get;set;}
	//SFX-------------------------------
	public Fabric.GroupComponent McQueenComponent;
	public Fabric.GroupComponent JacksonComponent;
	public Fabric.GroupComponent CruzComponent;
    public Fabric.AudioComponent PickupComponent;
	private int scaleCount = 0;
	private float resetTime = 0f;
	//FTUE
	public UnityEngine.Audio.AudioMixerSnapshot FTUESnapshots;
	public float FTUETransitionTime = 2f;
	/// <summary>
	/// Counts PlayFTUEVO calls and is never reset in this class, so only the first call can play
	/// the success line.
	/// </summary>
	private int ftueCount = 0;
	//MASTER
	public UnityEngine.Audio.AudioMixerSnapshot MasterSnapshots;
	public float MasterSnapshotTransitionTime = 2f;
	//EOR
	public UnityEngine.Audio.AudioMixerSnapshot EORSnapshots;
	public float EORTransitionTime = 1f;
	private string newVOEvent;
	private string currentVOEvent;
	//lanuage
	public UnityEngine.Audio.AudioMixer masterMixer;
	public GameObject voObject;
	/// <summary>
	/// Counts SelectBoostVO calls since the last PlayMusic, which sets it back to 0, so the boost
	/// line plays once per music request.
	/// </summary>
	private int boost = 0;
	/// <summary>
	/// Both toggle counters hold 0 while audible and 1 while muted; the second press sets them back
	/// to 0.
	/// </summary>
	float muteMusicCount = 0f;
	float sfxDXCount = 0f;	
	
	public static AudioManager Instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		if(_instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
		}
	}
	
	void Start()
	{
		// Only the instance stored in _instance is marked to survive scene loads.
		if(_instance != null && _instance == this)
        {
            // These lines make the gameObject persistant across scenes.
            DontDestroyOnLoad(gameObject);
        }
		
		LoadVO();
	}
	
	/// <summary>
	/// Destroys any existing voice object first, so calling this again after a language change
	/// replaces the prefab. It unloads unused assets to release the old clips and uses English when
	/// LocManager has no instance. For example, French loads
	/// "Localisation/VO/VO_French/Audio_Dialog_French", and both Chinese variants share one prefab.
	/// </summary>
	public void LoadVO()
	{
		if(voObject != null)
		{
			DestroyImmediate(voObject);
		}
		
		Resources.UnloadUnusedAssets();
		
		LocManager.Languages curLang = LocManager.Languages.English;
		if(LocManager.Instance != null)
		{
			curLang = LocManager.Instance.CurrentLanguage;
		}
		string voPath = "Localisation/VO/";
		switch(curLang)
		{
			case LocManager.Languages.English:
				voPath+= "VO_English/Audio_Dialog_English";
				break;
			case LocManager.Languages.French:
				voPath+= "VO_French/Audio_Dialog_French";
				break;
			case LocManager.Languages.Germany:
				voPath+= "VO_German/Audio_Dialog_German";
				break;
			case LocManager.Languages.Italian:
				voPath+= "VO_Italian/Audio_Dialog_Italian";
				break;
			case LocManager.Languages.Japanese:
				voPath+= "VO_Japanese/Audio_Dialog_Japanese";
				break;
			case LocManager.Languages.Korean:
				voPath+= "VO_Korean/Audio_Dialog_Korean";
				break;
			case LocManager.Languages.BrazilianPortuguese:
				voPath+= "VO_BrazilianPortuguese/Audio_Dialog_BP";
				break;
			case LocManager.Languages.Russian:
				voPath+= "VO_Russian/Audio_Dialog_Russian";
				break;
			case LocManager.Languages.Spanish:
				voPath+= "VO_Spanish/Audio_Dialog_Spanish";
				break;
			case LocManager.Languages.TraditionalChinese:
			case LocManager.Languages.SimplifiedChinese:
				voPath+= "VO_Chinese/Audio_Dialog_Chinese";
				break;
		}
		// The voice object is parented under this manager and also marked persistent, so it stays
		// loaded across scenes.
		voObject = Instantiate(Resources.Load(voPath) as GameObject);
		voObject.transform.parent = transform;
        DontDestroyOnLoad(voObject);
	}
	
	#region SFX
	/// <summary>
	/// Posts on this manager's GameObject, and StopSfx posts StopSound on the same object, so a
	/// sound is stopped by calling StopSfx with the name it was played with.
	/// </summary>
	public void PlaySfx(string eventName)
	{
		Fabric.EventManager.Instance.PostEvent(eventName, gameObject);
	}
	
	public void StopSfx(string eventName)
	{
		Fabric.EventManager.Instance.PostEvent(eventName,Fabric.EventAction.StopSound,gameObject);
	}
	#endregion
	
	#region Music
	/// <summary>
	/// Maps the tutorial variants onto the endless ones, then switches the current music event,
	/// stopping the previous one only if it differs.
	/// </summary>
	public void PlayMusic()
	{
		
		// Endless Mode Exceptions
		
		if(NewMusicEvent == "MX/Race/PreRaceRoll/Tutorial_01" || NewMusicEvent == "MX/Race/PreRaceRoll/Tutorial_02")
		{
			NewMusicEvent = "MX/Race/PreRaceRoll/Game_Endless";
		}
		
		if(NewMusicEvent == "MX/Race/RaceLoop/Tutorial_01" || NewMusicEvent == "MX/Race/RaceLoop/Tutorial_02")
		{
			NewMusicEvent = "MX/Race/RaceLoop/Game_Endless";
		}
		
		if(NewMusicEvent == "MX/Race/RaceEnd/Tutorial_01" || NewMusicEvent == "MX/Race/RaceEnd/Tutorial_02")
		{
			NewMusicEvent = "MX/Race/RaceEnd/Game_Endless";
		}
		
		if(NewMusicEvent == "MX/Race/RaceEnd/Tutorial_013" || NewMusicEvent == "MX/Race/RaceEnd/Tutorial_023")
		{
			NewMusicEvent = "MX/Race/RaceEnd/Game_Endless3";
		}
		
		// While the title intro loop is current, a request for the garage loop keeps the title
		// intro, so that music goes on without a restart.
		if(currentMusicEvent == "MX/GarageMusic/TitleIntroLoop" && NewMusicEvent == "MX/GarageMusic/GarageLoop")
		{
			NewMusicEvent = "MX/GarageMusic/TitleIntroLoop";
		}
		
		
		
		if(currentMusicEvent != NewMusicEvent){
			Fabric.EventManager.Instance.PostEvent(currentMusicEvent,Fabric.EventAction.StopSound,gameObject);
		}
		
		currentMusicEvent = NewMusicEvent;
		
		// If the same event is requested again while it is still active, it is not posted a second
		// time.
		if(!Fabric.EventManager.Instance.IsEventActive(NewMusicEvent,gameObject))
		{
			Fabric.EventManager.Instance.PostEvent(NewMusicEvent,gameObject);
		}
		boost = 0;
    }
	
	/// <summary>
	/// Each of the three car group components is stopped only if it is assigned in the inspector.
	/// </summary>
	public void StopEngine(){
		if(McQueenComponent != null)
		{
			McQueenComponent.Stop();
		}
		if(JacksonComponent != null)
		{
			JacksonComponent.Stop();
		}
		if(CruzComponent != null)
		{
			CruzComponent.Stop();
		}
	}
	
	#endregion
	
	
	public void PlayPickupLugnut(){
		PlaySfx("SFX/PickupLugnut");
	}
	
	#region states
	/// <summary>
	/// Each snapshot method blends the mixer to its snapshot over its own transition time, given in
	/// seconds.
	/// </summary>
	public void FTUESnapshot(){
		FTUESnapshots.TransitionTo(FTUETransitionTime);
	}
	public void MasterSnapshot(){
		MasterSnapshots.TransitionTo(MasterSnapshotTransitionTime);
	}
	public void EORSnapshot(){
		EORSnapshots.TransitionTo(EORTransitionTime);
	}
	#endregion
	
	public void Pause(bool paused)
	{
		if(paused == true)
		{
			Fabric.FabricManager.Instance.Pause(true);
		}
		else 
		{
			Fabric.FabricManager.Instance.Pause(false);
		}
	}
	
	#region VO
	/// <summary>
	/// Works like PlayMusic, with one current voice event: a different line stops the previous one
	/// first, and a line that is already active is not restarted.
	/// </summary>
	public void PlayVO(string eventName)
	{
		newVOEvent = eventName;
		if(currentVOEvent != newVOEvent)
		{
			Fabric.EventManager.Instance.PostEvent(currentVOEvent, Fabric.EventAction.StopSound, gameObject);
		}
		
		currentVOEvent = newVOEvent;
		
		if(!Fabric.EventManager.Instance.IsEventActive(newVOEvent, gameObject))
		{
			Fabric.EventManager.Instance.PostEvent(newVOEvent,gameObject);
		}
	}
	
	public void StopVO(string eventName)
	{
		
	}
	#endregion
	
	#region FTUE Stuff
	public void PlayFTUEVO(){
		ftueCount++;
		// If the drift-zone line is active on the first call, the success line is skipped, and
		// later calls cannot play it because the count is past 1.
		if(ftueCount == 1 && !Fabric.EventManager.Instance.IsEventActive("DX/FTUE/Race2/DriftZone",gameObject)){
			Instance.PlayVO("DX/FTUE/Race2/SuccessfulDrift");
		}
	}
	#endregion
	
	/// <summary>
	/// Builds the prefab path from the current car's object name, for example
	/// "Sound/Audio_Prefabs/Audio_" plus that name, and loads it from the "audioother" bundle. It
	/// instantiates the prefab with no parent, or logs an error when the load returns null.
	/// </summary>
	public void CarFabricComponent(){
		string carPath = "Sound/Audio_Prefabs/Audio_" + Global.CurrentCarObject.name;
		GameObject aCar = AssetBundleLoader.Instance.LoadAsset("audioother",carPath,false) as GameObject;
		if(aCar!= null)
		{
			Instantiate(aCar);
		}
		else
		{
			Debug.LogError("No sound file for " + carPath);
		}
	}
	public void LevelFabricComponent()
	{
		string levelPath = "Sound/Audio_Prefabs/Audio_" + Global.CurrentLevelInfo.enviromentName;
		string assetBundleName = string.Empty;
		
		//checking for endless mode levels and rivals levels
		if(levelPath =="Sound/Audio_Prefabs/Audio_Tutorial_01" || levelPath =="Sound/Audio_Prefabs/Audio_Tutorial_02" || levelPath == "Sound/Audio_Prefabs/Audio_Game_Endless"  || levelPath == "Sound/Audio_Prefabs/Audio_Radiator_Boss")
		{
			levelPath = "Sound/Audio_Prefabs/Audio_RadiatorSprings";
			assetBundleName = string.Empty;
		}
		if(levelPath =="Sound/Audio_Prefabs/Audio_Thunder Hollow Endless"  || levelPath == "Sound/Audio_Prefabs/Audio_Thunder_Hollow")
		{
			levelPath = "Sound/Audio_Prefabs/Audio_ThunderHollow";
			assetBundleName = "thunderhollowaudio";
		}
		if(levelPath == "Sound/Audio_Prefabs/Audio_Fireball Beach" || levelPath == "Sound/Audio_Prefabs/Audio_Fireball_Boss")
		{
			levelPath = "Sound/Audio_Prefabs/Audio_FireballBeach";
			assetBundleName = "fireballbeachaudio";
		}
		GameObject level = AssetBundleLoader.Instance.LoadAsset(assetBundleName,levelPath,false) as GameObject;
		if(level!= null)
		{
			Instantiate(level);
		}
		else
		{
			Debug.LogError("No sound file for " + levelPath);
		}
	}
	
	public void SelectBoostVO()
	{
		boost++;
		
		// Only the first call after PlayMusic plays the line, because later calls push boost past
		// 1.
		if(boost == 1)
		PlayVO("DX/CarBoostSelect/SelectsBoost");
		
	}
	
	/// <summary>
	/// Both getters report muted only while their counter holds 1, that is, between the first and
	/// second press of the matching toggle.
	/// </summary>
	public bool SFXMuted()
	{
		
		if(sfxDXCount == 1)
		{
			return true;	
		}
		else
		{
			return false;
		}
	}
	
	public bool MusicMuted()
	{
		if(muteMusicCount == 1)
		{
			return true;	
		}
		else
		{
			return false;
		}
	}
	public void MuteMusic()
	{
		// The first call sets the exposed MXVol parameter to -80 dB, which mutes the music. The
		// second call restores it to 0 dB and resets the counter, so presses alternate.
		muteMusicCount++;
		if(muteMusicCount == 1)
		{
			masterMixer.SetFloat("MXVol",-80f);
		}
		else if(muteMusicCount == 2)
		{
			masterMixer.SetFloat("MXVol",0);
			muteMusicCount = 0;
		}
	}
	public void MuteSFX()
	{
		// Mutes both sound effects and dialogue together. When unmuted, SFXVol comes back to -5 dB
		// rather than 0, while DXVol returns to 0 dB.
		sfxDXCount++;
		if(sfxDXCount == 1)
		{
			masterMixer.SetFloat("SFXVol",-80f);
			masterMixer.SetFloat("DXVol",-80f);
		}
		else if(sfxDXCount == 2)
		{
			masterMixer.SetFloat("SFXVol",-5);
			masterMixer.SetFloat("DXVol",0);	
			sfxDXCount = 0;
		}
	}
}
