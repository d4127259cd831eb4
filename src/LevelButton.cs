using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// a class for all Level Buttons in the SagaMap
/// </summary>
public class LevelButton : MonoBehaviour
{
	/// <summary>
	/// The index of the level button, used to find it in the PlayerPrefs
	/// </summary>
	public int levelID;

	/// <summary>
	/// Bool for if this level has been completed at ALL
	/// </summary>
	public bool hasPlayed;

	/// <summary>
	///Bool for if this level is locked, ie the previous level has not been completed yet
	/// </summary>
	public bool locked = true;

	/// <summary>
	///The number of stars the player has earned on the previous level
	/// </summary>
	public int starsUnlocked;

	/// <summary>
	/// The Level ID displayed on the node
	/// </summary>
	public Text label;

	/// <summary>
	///The outline image of the node
	/// </summary>
	public Image ImageOutline;

	/// <summary>
	///The colour of the node when completed
	/// </summary>
	public Color completeColor;

	/// <summary>
	///The colour of the starts when earned
	/// </summary>
	public Color starColor;

	/// <summary>
	///The circle image in the centre
	/// </summary>
	public Image circleImage;

	/// <summary>
	///The first star image
	/// </summary>
	public Image starImage_1;

	/// <summary>
	///The second star image
	/// </summary>
	public Image starImage_2;

	/// <summary>
	///The third star image
	/// </summary>
	public Image starImage_3;

	/// <summary>
	/// The Button component of this node
	/// </summary>
	[HideInInspector]
	public Button button;

	/// <summary>
	/// Art for this level button to display locked
	/// </summary>
	private GameObject lockArt;

	bool lockImageDarkened;

	public GameObject onUnlockParticles;

	/// <summary>
	/// unlocked character index
	/// </summary>
	int bossIndex = -1;

	//Utility variables to determine what graphics to show
	bool bossNode = false;
	int levelStarCount = 0;

	public Image bossImage;
	public GameObject starGate;
	public Text starGateNumber;
	public enum StarGateType
	{
		NO_GATE = 0,
		GATE_NOT_ENOUGH_STARS = 1,
		GATE_NOT_TAPPED = 2
	}

	public StarGateType starGateType;

	public Animator animator;

	/// <summary>
	/// Children are looked up by name, so the prefab needs Txt_SagaNumber, Node/Img_Outline and
	/// Icn_Lock. If one is missing, GetComponent throws here.
	/// </summary>
	void Awake()
	{
		button = GetComponent<Button>();
		//sagamap components
		label = transform.Find("Txt_SagaNumber").GetComponent<Text>();
		ImageOutline = transform.Find("Node").Find("Img_Outline").GetComponent<Image>();
		lockArt = transform.Find("Icn_Lock").gameObject;
	}

	void Start()
	{
		//z depth properties are stopping click, setting manually here
		Vector3 newPos = transform.localPosition;
		newPos.z = 0; 
		transform.localPosition = newPos;

		// Map anchors are numbered from one, so levelID 0 snaps to LOC_1. With no matching anchor
		// the node keeps its own position.
		GameObject levelMoveGameObject = GameObject.Find("LOC_" + (levelID + 1) );
        if( levelMoveGameObject != null )
            this.transform.position = levelMoveGameObject.transform.position;

		StartCoroutine(TurnOffAnimatorAfterDelay());
	}

	private IEnumerator TurnOffAnimatorAfterDelay()
	{
		// The animator field runs only for the first second after Start and is then switched off.
		yield return new WaitForSeconds (1.0f);
		
		animator.enabled = false;
	}

	/// <summary>
	/// Sets up the gate, art and lock state of the node
	/// </summary>
	public void Init() 
	{
		// Reset bossIndex
		bossIndex = -1;

		// The required star count is written to the gate label even when the gate ends up hidden.
		int levelStarsRequired = LevelsCSV.GetLevelInfo(levelID).requiredStars;

		starGateNumber.text = levelStarsRequired.ToString();

		//If the level does not have a gate
		//Or if the gate has already been unlocked
		if (levelStarsRequired == 0 || PlayerPrefs.GetInt("Gate" + levelID.ToString() + "Unlocked", 0) == 1)
		{
			//Have the gate unlock
			starGateType = StarGateType.NO_GATE;
		}

		else if (levelStarsRequired > Inventory.StarCount())
		{
			// The gate stays shut while total stars are below the requirement, e.g. 12 required
			// with 9 owned.
			starGateType = StarGateType.GATE_NOT_ENOUGH_STARS;
		}


		else
		{
			// The player has enough stars but has not yet tapped the gate, so its saved flag is
			// not 1.
			starGateType = StarGateType.GATE_NOT_TAPPED;
		}


        //sagamap components		
		if (LevelsCSV.GetLevelInfo (levelID).gameMode == GameMode.BossRace)
		{
			bossNode = true;
		}


		//Load Portraits for boss nodes
		if (bossNode == true)
		{

			// Portraits load only for boss levels with no gate, so a gated boss node keeps its
			// current sprite.
			LoadCharacterArt();

		}
		// CheckLock reads both starGateType and bossNode, so it must run after they are set.
		CheckLock();

	}

	private void LoadCharacterArt()
	{

		if (starGateType == StarGateType.NO_GATE)
		{
			string carPrefabName = Garage.instance.cars[LevelsCSV.GetLevelInfo(levelID).enemyCarID].carPrefabName;

			bossImage.sprite = Resources.Load<Sprite>("UI/CharacterIcons/" + carPrefabName);
			
		}
	}

	//Activates the states of the nodes
	public void ShowButtonState(NodeState newState)
	{
		// Triggers go to this object's own Animator, looked up on each call rather than through
		// the animator field.
		Animator stateAnimator = GetComponent<Animator>();

		//Boss Node Animations
		if (LevelsCSV.GetLevelInfo (levelID).gameMode == GameMode.BossRace)
		{
			bossNode = true;
		}
	
		// Inactive sets no trigger at all.
		if (newState == NodeState.Inactive)
		{
			return;
		}
		
		switch (newState)
		{
		case NodeState.Unlocked:
			if (bossNode == true)
			{
				stateAnimator.SetTrigger ("Boss_Unlocked");
			}
			else
			{
				stateAnimator.SetTrigger ("Unlocked");
			}
			break;
		case NodeState.JustPlayed:
			if (bossNode == true)
			{
				stateAnimator.SetTrigger ("Boss_Completed");
			}
			else
			{
				stateAnimator.SetTrigger ("UnlockedTransition");
			}
			break;
		case NodeState.Completed:
			if (bossNode == true)
			{
				stateAnimator.SetTrigger ("Boss_Completed");
			}
			else
			{
				stateAnimator.SetTrigger ("CompletedTransition");
			}
			break;
		case NodeState.Active:
			if (bossNode == true)
			{
				stateAnimator.SetTrigger ("Boss_Current");
			}
			else
			{
				stateAnimator.SetTrigger ("Current");
			}
			break;				
		}
	}

	/// <summary>
	/// Set the node to its correct state
	/// </summary>
	void CheckLock()
	{
		// Level 0 is always open. Any other level opens once the previous level's saved stars are
		// above 0, and the default of -1 means it was never finished. starsUnlocked ends up
		// holding the previous level's stars, or level 0's own.
		locked = true;

		if(levelID == 0)
		{
			//level 1 always available to play
			locked = false;
			
			//Check level 1 unlocked or not
			starsUnlocked = PlayerPrefs.GetInt("finishedLevel_" + 0, -1);
		}
		else
		{
			starsUnlocked = PlayerPrefs.GetInt("finishedLevel_" + (levelID - 1), -1);

			//Any star earned and we've completed the level
			if(starsUnlocked > 0)
			{
				locked = false;
			}
		}

		//Set states
		button.interactable = !locked;

		//Set art
		lockArt.SetActive( locked );
	
		if (locked)
		{
			//hide lables
			label.text = string.Empty;

			if (bossNode == true)
			{
				GetComponent<Animator>().SetTrigger ("Boss_Locked");
			}
		}
		else
		{
			//should show label
			label.text = (levelID + 1).ToString();
			
			//if has been completed with all 3 stars
			if(PlayerPrefs.GetInt("finishedLevel_" + levelID, -1) == 3)
			{
				ShowButtonState(NodeState.Completed);
			}
			else
			{
				//else show as available
				ShowButtonState(NodeState.Unlocked);
			}
		}

		if (starGateType != StarGateType.NO_GATE)
		{
			starGate.SetActive (true);
		}
		else
		{
			starGate.SetActive(false);
		}

		// This must run after locked is final, because stars are drawn only on unlocked nodes.
		DisplayLevelStars();
	}

	public void Clicked()
	{
		// Taps are ignored while either details panel is open.
		if(MissionDetails.instance.racePanel.activeInHierarchy || MissionDetails.instance.bossPanel.activeInHierarchy)
			return;

		switch (starGateType)
		{
		case LevelButton.StarGateType.GATE_NOT_ENOUGH_STARS:
			SagaNodesManager.instance.moreStarsRequiredPanel.SetActive(true);
			break;
		case LevelButton.StarGateType.GATE_NOT_TAPPED:
			PlayerPrefs.SetInt("Gate" + levelID.ToString () + "Unlocked", 1);
			StartCoroutine(ActivateLevelUnlockedParticles(0));
			AudioManager.Instance.PlaySfx("SFX/UI/SagaMap/LevelUnlock");
			// Init re-reads the saved flag and switches the gate to NO_GATE, so the next tap
			// enters the level.
			Init();
			break;
		case LevelButton.StarGateType.NO_GATE:
			//needed for gui to play buttons
			Global.CurrentLevelInfo = LevelsCSV.GetLevelInfo(levelID);
			// LockedStartButton checks this levelIndex to enable Start.
			Global.CurrentLevelInfo.levelIndex = levelID;

			// bossIndex overrides the boss car only when it is 0 or more. Init resets it to -1.
			if (bossIndex >= 0)
			{
				Global.CurrentLevelInfo.enemyCarID = bossIndex;
			}
			// A playedTutorial value of 2 skips the details panel and starts the race at once. Any
			// other value opens the panel instead.
			if (PlayerPrefs.GetInt("playedTutorial", 0) != 2)
			{
				MissionDetails.instance.Open();
			}

			if(PlayerPrefs.GetInt("playedTutorial", 0) == 2)
			{
				// These analytics fire only for levelID 1 and only when a SwrveManager instance
				// exists.
				if(levelID == 1 && ALVOVIA.Platforms.SwrveManager.SwrveManager.instance)
				{
					ALVOVIA.Platforms.SwrveManager.SwrveManager.instance.LogFunnelAction(new ALVOVIA.Platforms.SwrveManager.Analytics.FunnelStepsAnalytics("FTUE", 20, "tapped_level_2"));
					ALVOVIA.Platforms.SwrveManager.SwrveManager.instance.LogTimingAction(new ALVOVIA.Platforms.SwrveManager.Analytics.TimingAnalytics( SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial" , 20, "tapped_level_2" ));
				}

				// Go straight to immediate Game Start for returning players
				MenuLogic.instance.StartLevel();
			}
			break;
		}
	}

	/// <summary>
	/// Unlock this level when conditions are met
	/// </summary>
	public void UnlockLevel()
	{
		//Set states
		locked = false;
		// This opens the node without reading PlayerPrefs. Gate and star art are left as they
		// were.
		button.interactable = !locked;
		
		//Set art
		lockArt.SetActive( locked );
		
		label.text = (levelID + 1).ToString();

		ShowButtonState(NodeState.Unlocked);
	}

	private void DisplayLevelStars()
	{
		// The default here is 0, so an unplayed level shows no stars, and counts outside 1–3 light
		// none. Star images are only ever switched on here, never off.
		levelStarCount = PlayerPrefs.GetInt("finishedLevel_" + levelID);

		if (!locked && levelStarCount > 0)
		{
			ImageOutline.color = completeColor;

			switch (levelStarCount)
			{
			case 1: starImage_1.gameObject.SetActive(true);
				break;
			case 2: starImage_1.gameObject.SetActive(true); starImage_2.gameObject.SetActive(true);
				break;
			case 3: starImage_1.gameObject.SetActive(true); starImage_2.gameObject.SetActive(true); starImage_3.gameObject.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// This also disables the button. The lock image is darkened once only, but the label darkens
	/// on every call: a white label with 0.3 goes to 0.7, then 0.4. The new colours always have
	/// alpha 1.
	/// </summary>
	public void DarkenForFTUE (float colourReduction)
	{
		button.interactable = false;

		if (lockArt.activeSelf)
		{
			if (!lockImageDarkened)
			{
				Image lockImage = lockArt.GetComponent<Image>();
				lockImage.color = new Color(lockImage.color.r - colourReduction, lockImage.color.g - colourReduction, lockImage.color.b - colourReduction);
				lockImageDarkened = true;
			}
		}
		else
		{
			label.color = new Color(label.color.r - colourReduction, label.color.g - colourReduction, label.color.b - colourReduction);
		}
	}

	public void PlayUnlockParticlesDelayed()
	{
		StartCoroutine(ActivateLevelUnlockedParticles(0.5f));
		AudioManager.Instance.PlaySfx("SFX/UI/SagaMap/LevelUnlock");
	}

	/// <summary>
	/// During the delay the lock shows and the number is blanked, then they swap back so the change
	/// plays as an unlock.
	/// </summary>
	private IEnumerator ActivateLevelUnlockedParticles(float delay)
	{
		lockArt.SetActive(true);
		string levelNo = (levelID + 1).ToString();
		label.text = string.Empty;
		yield return new WaitForSeconds(delay);

		label.text = levelNo;
		lockArt.SetActive(false);

		if (onUnlockParticles)
		{
			// Turning the particles off before on restarts them even if they are already active.
			onUnlockParticles.SetActive(false);
			onUnlockParticles.SetActive(true);
		}
	}
}
