using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ALVOVIA.Platforms.SwrveManager;
using ALVOVIA.Platforms.SwrveManager.Analytics;
using Analytics = ALVOVIA.Platforms.SwrveManager.Analytics;

/// <summary>
/// Sets up all of the saga manager, including spawning the button at runtime.
/// </summary>
public class SagaNodesManager : MonoBehaviour 
{
	const string playerPrefsKeyAllComplete = "AllNodesComplete";

	[Header("Button Settings")]
	public GameObject missionPlaceholderButton;

	[Tooltip("Location of SFX for UI Manager")]
	public string audioOnClick;

	private float? defaultY;
	public static SagaNodesManager instance;

	List<LevelButton> missionButtons = new List<LevelButton>(); //Stores all the mission buttons

	private bool hasSpawned = false;
	private float maxY = -10700f;//-50f * 214f;

	public GameObject moreStarsRequiredPanel;

	//Move curve
	public AnimationCurve ftueScrollPosition;

	public float bottomFTUEScrollPos = 12500f;

	private const float TIME_TO_SCROLL_TO_BOTTOM = 10f;

    /// <summary> Scroll view to snap to the current level you're on </summary>
    [Header("Snapping to Highest Level")]
    [SerializeField]
    private ScrollRect scrollRectToSnap;

    /// <summary> Curve to follow when scrolling to the current level you're on </summary>
    [SerializeField]
    private AnimationCurve curveToFollow;

    private bool hasDoneFTUEDarken = false;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
		// Captured once, on the first enable only, so later scrolling does not change the stored
		// default.
		if(!defaultY.HasValue)
		{
			defaultY = transform.parent.localPosition.y;
		}
		if(!hasSpawned)
		{
			ResetSpawn();
		}

		// Runs on every enable so the level IDs, labels and lock state reflect the latest
		// progress; the listeners and parenting inside are added only on the first spawn.
		SetUpMissions();
		// Set after SetUpMissions because that method skips its one-time setup when this is
		// already true.
		hasSpawned = true;

		// Tutorial step 2 forces the map to the bottom and leaves only level index 1 pressable.
		if(PlayerPrefs.GetInt("playedTutorial", 0) == 2)
		{
			MenuFTUEContainer.instance.playButtonFTUEHand.SetActive(false);
			PanelManager.Instance.EnableScreen(PanelID.FTUE);
			MenuFTUEContainer.instance.levelTwoPlayFTUEHand.SetActive(true);
			MenuFTUEContainer.instance.levelTwoPlayFTUEHandAnimator.SetBool("shouldLoop", true);

			//Darken/unpress all other buttons
			FTUEDarkenAllButOneLevel(1, MenuLogic.instance.ftueUnpressableButtonDarkenAmount, true);

			//Place at bottom
			transform.parent.parent.localPosition = new Vector3(transform.parent.parent.localPosition.x, bottomFTUEScrollPos, transform.parent.parent.localPosition.z);

			//FTUE analytics 19
			if(SwrveManager.instance != null)
			{
				SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 19, "tapped_play"));

				//FTUE
				var playtime = SwrveInitialiser.instance.GetTimePlayed();
				SwrveManager.instance.LogTimingAction(new TimingAnalytics(playtime, "FTUE_tutorial", 19, "tapped_play"));
			}
		}
		else if(PlayerPrefs.GetInt("playedTutorial", 0) == 3)
		{
			// The step 3 darkening runs once per component lifetime, not on every enable.
			if(!hasDoneFTUEDarken)
			{
				hasDoneFTUEDarken = true;
				FTUEDarkenAllButOneLevel(2, MenuLogic.instance.ftueUnpressableButtonDarkenAmount, false);
			}
		}

		// Runs last so the buttons have been initialised and their locked state is current.
		PositionOnActiveNode();
    }

    #region Graphics
    /// <summary>
    /// Positions at the last level the player played on OnEnable
    /// </summary>
    private void PositionOnActiveNode()
    {
        int finalCompleteLevel = 0;
        LevelButton current;
        bool hasPlayedUnlockParticles = false; // Make sure we only play the unlock particles on the first locked level

		for(int i = 0; i < missionButtons.Count; i++)
		{
			current = missionButtons[i];
			if(!current.locked)
			{
				// Ends as one less than the last unlocked index, so with levels 0 to 4 unlocked
				// the scroll target is index 3.
				finalCompleteLevel = i - 1;
			}
			else if(!hasPlayedUnlockParticles)
			{
				hasPlayedUnlockParticles = true;
				// If the first button is locked, i is 0 and this reads index -1 and throws, so
				// level 0 is expected to be unlocked.
				LevelButton previousButton = missionButtons[i-1];
				if(previousButton.starGateType != LevelButton.StarGateType.NO_GATE)
				{
					previousButton.PlayUnlockParticlesDelayed();
				}
			}
		}

        // Set a normalized position on the scroll view
		float normalizedScrollPos = finalCompleteLevel * (1f / 100f);
		// The scroll fraction assumes 100 levels, e.g. index 25 becomes 0.25 before the curve
		// reshapes it.
		normalizedScrollPos = curveToFollow.Evaluate(normalizedScrollPos);
		scrollRectToSnap.verticalNormalizedPosition = normalizedScrollPos;

		// If complete, show message after menu end
		LevelButton lastLevel = missionButtons[missionButtons.Count - 1];
		// A saved value above 0 for the last level means the game is complete; the popup also
		// needs the dismissal flag written by AllCompleteMessageDismissed.
		if(PlayerPrefs.GetInt("finishedLevel_" + (missionButtons.Count - 1), -1) > 0)
		{
			MenuLogic.instance.thanksForPlayingMessage.SetActive(true);
            if (PlayerPrefs.GetInt(playerPrefsKeyAllComplete) != 1)
            {
                MenuLogic.instance.allLevelsCompletePopup.SetActive(true);
            }
		}
    }

    public static void AllCompleteMessageDismissed()
    {
        PlayerPrefs.SetInt(playerPrefsKeyAllComplete, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// If Spawn is reset, we need to destroy the old objects.
    /// </summary>
    private void ResetSpawn()
	{
		// Guard so buttons are only built before the first spawn; OnEnable also checks this.
		if(hasSpawned)
			return;
		
		//Destroy the old objects
		for(int i = 0; i < missionButtons.Count; i++)
		{
			Destroy(missionButtons[i].gameObject);
		}
		missionButtons.Clear();
		// Reserving the capacity avoids repeated growth while one button is added per CSV level.
		missionButtons.Capacity = LevelsCSV.numberOfLevels;
		
		//Spawn the objects anew
		for(int i = 0; i < LevelsCSV.numberOfLevels; i++)
		{
			GameObject btn = Instantiate(missionPlaceholderButton);
			missionButtons.Add(btn.GetComponent<LevelButton>());
		}
	}
	
	/// <summary>
	/// Sets up the missions.
	/// </summary>
	private void SetUpMissions()
	{
		// Iterates from the last level down, so buttons are parented in reverse order and the
		// highest level becomes the first sibling.
		for(int i = (missionButtons.Count - 1); i >= 0; i--)
		{
			var levelBtn = missionButtons[i];
			var btnComp = levelBtn.GetComponent<Button>();
			
			levelBtn.levelID = i;
			levelBtn.label.text = (i + 1).ToString();
			
			levelBtn.Init();
			
			//Everything after this is only done on the first spawn, it is unnecessary cost to do it each time
			if(hasSpawned)
				continue;
			
			//Setup button on-click
			btnComp.onClick.AddListener(() => { MenuLogic.instance.PlaySound(audioOnClick); });
			// levelBtn is declared inside the loop, so each lambda captures its own button rather
			// than the last one.
			btnComp.onClick.AddListener(() => { levelBtn.Clicked(); });
			
			//Parent
			RectTransform rt = btnComp.GetComponent<RectTransform>();
			// The false argument drops world position so the layout places the button; position
			// and scale are then reset.
			rt.SetParent(transform, false);
			rt.localPosition = Vector3.zero;
			rt.localScale = Vector3.one;
		}
	}
	#endregion

	#region FTUE
	/// <summary>
	/// Unlocks all level buttons. (Not recommended for use in anything but debugging)
	/// </summary>
	public void UnlockAllLevels()
	{
		for(int i = 0; i < missionButtons.Count; i++)
		{
			missionButtons[i].UnlockLevel();
		}
	}

	/// <summary>
	/// Darkens all level buttons, disables all except 1.
	/// </summary>
	public void FTUEDarkenAllButOneLevel(int levelIndex, float colourReduction, bool playParticles)
	{
		for(int i = 0; i < missionButtons.Count; i++)
		{
			if (i == levelIndex)
			{
				if (playParticles)
				{
					missionButtons[i].PlayUnlockParticlesDelayed();
				}

				continue;
			}

			missionButtons[i].DarkenForFTUE(colourReduction);
		}
	}

	/// <summary>
	/// Darkens all level buttons.
	/// </summary>
	public void FTUEDisableAllButtons(float colourReduction)
	{
		for(int i = 0; i < missionButtons.Count; i++)
		{
			missionButtons[i].DarkenForFTUE(colourReduction);
		}
	}
	#endregion

	#region SPECIAL FTUE
	public void FTUEScrollToBottom()
	{
		//FTUE analytics - 13
		if(SwrveManager.instance != null)
		{
			SwrveManager.instance.LogFunnelAction(new FunnelStepsAnalytics("FTUE", 13, "tapped_welcome"));

			//FTUE
			var playtime = SwrveInitialiser.instance.GetTimePlayed();
			SwrveManager.instance.LogTimingAction(new TimingAnalytics(playtime, "FTUE_tutorial", 13, "tapped_welcome"));
		}

		//Hide welcome panel
		if(MenuFTUEContainer.instance.welcomeFTUE.activeSelf)
			MenuFTUEContainer.instance.welcomeFTUE.SetActive(false);

		//Disable all buttons
		FTUEDisableAllButtons(0f);

		//Move up off-screen
		FTUESetToTop();

		//Move down
		StartCoroutine(FTUEScrollToBottomLerp());
	}

	public void FTUESetToTop()
	{
		//Go to top
		transform.parent.parent.localPosition = new Vector3(transform.parent.parent.localPosition.x, maxY, transform.parent.parent.localPosition.z);
	}

	IEnumerator FTUEScrollToBottomLerp()
	{
		//Move down to near to bottom
		float topPos = maxY;
		float bottomPos = bottomFTUEScrollPos;
		// Steps by frame time, so the scroll lasts about TIME_TO_SCROLL_TO_BOTTOM seconds at any
		// frame rate; the final frame may stop short of the curve's end.
		for(float i = 0f; i < TIME_TO_SCROLL_TO_BOTTOM; i += Time.deltaTime)
		{
			//Move settings top to bottom
			float yPos = Mathf.Lerp(topPos, bottomPos, ftueScrollPosition.Evaluate(i / TIME_TO_SCROLL_TO_BOTTOM));
			transform.parent.parent.localPosition = new Vector3(transform.parent.parent.localPosition.x, yPos, transform.parent.parent.localPosition.z);
			
			yield return null;
		}

		// The stars tutorial is shown only after the scroll has finished.
		PanelManager.Instance.EnableScreen(PanelID.FTUE);
		MenuFTUEContainer.instance.starsFTUE.SetActive(true);
	}
	#endregion
}
