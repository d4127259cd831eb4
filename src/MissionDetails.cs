/*
 * Shows the pre-race details screen for the level in Global.CurrentLevelInfo, which
 * LevelButton.Clicked fills in before calling Open. Open picks the boss panel for BossRace levels
 * and the race panel otherwise. Each Update method fills in targets, rewards, objective text and
 * star progress, reading progress from the PlayerPrefs key finishedLevel_ plus the level index.
 * ShowCarSelect and OnSwitchToPreRace hide the saga map and show the garage and boost choices;
 * OnSwitchToPreRace also runs a scripted first-booster step on the third level during the
 * tutorial. While either panel is active in the hierarchy, LevelButton.Clicked returns early.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionDetails : MonoBehaviour
{
	/// <summary>
	/// Static handle that LevelButton reads to open this screen and to test whether a panel is
	/// already showing.
	/// </summary>
	public static MissionDetails	instance;

	#region Saga Map Art
	[Header( "Saga Map Art" )]
	public	GameObject		sagaMap;
	#endregion //Saga Map Art

	#region Race Panel
	/// <summary>
	/// Shown for every mode except BossRace. The target and reward arrays need at least three
	/// labels, indexed 0 to 2 for the one-, two- and three-star rows.
	/// </summary>
	public GameObject		racePanel;
	public Text[]			raceTargetLabels;
	public Text[]			raceRewardLabels;
	public Text				raceHeaderLabel;
	public Text				raceObjectiveLabel;
	public Text				raceSubObjectiveLabel;
	#endregion //Race Panel

	#region Boss Panel
	/// <summary>
	/// Shown only for BossRace levels. Its target and reward arrays also need at least three labels
	/// each.
	/// </summary>
	public GameObject		bossPanel;
	
	public Text[]			bossTargetLabels;
	public Text[]			bossRewardLabels;
	
	public Text				bossObjectiveLabel;

	public Text				bossNameText;
	#endregion //Boss Panel

	#region Shared UI
	/// <summary>
	/// The slider gets the earned-star count times 0.33. When N stars have been earned, the first N
	/// animators in progressNodes or bossProgressNodes receive a trigger.
	/// </summary>
	public Slider			progressSlider;
	public Animator[]		progressNodes;
	public Animator[]		bossProgressNodes;

	public Button			playButton;
	public Button			closeButton;
	public Button			backButton;

	public GameObject boostsGroup;
	public GameObject boostsGroupDisabled;
	
	public Button enableMagnetBoostButton;
	public Button enableSpeedBoostButton;
	public Button enableMultiplierBoostButton;
	public Button disableMagnetBoostButton;
	public Button disableSpeedBoostButton;
	public Button disableMultiplierBoostButton;

	/// <summary>
	/// Dial objects that ResetDials switches off and on again after each car change.
	/// </summary>
	public GameObject[] dials;

	/// <summary>
	/// Shown only when more than one unlocked car exists, as decided in SetupChangeCarButtons.
	/// </summary>
	public GameObject[] changeCarButtons;

	/// <summary>
	/// Hidden for PerfectShifts boss levels and shown for every other boss level.
	/// </summary>
	public GameObject[] bossRaceSeconds;

	public Transform fuelDoober;

	public GameObject		dailyRewardButton;
	#endregion //Shared UI

	#region Startup
	/// <summary>
	/// Expects Global.CurrentLevelInfo to be set already; the panel shown here is the one that
	/// UpdateBossPanel or UpdateRacePanel then fills in.
	/// </summary>
	public void Open()
	{
		gameObject.SetActive(true);
		
		if(Global.CurrentLevelInfo.gameMode == GameMode.BossRace)
		{
			ShowBossPanel( true);
			ShowRacePanel( false);			
			UpdateBossPanel();
		}
		else
		{
			ShowBossPanel(false);
			ShowRacePanel(true);			
			UpdateRacePanel();
		}

		// The daily reward button stays hidden while this screen is active and is shown again in
		// OnDisable.
		dailyRewardButton.SetActive (false);
	}

	/// <summary>
	/// Unity runs this whenever the object is deactivated, by any caller, so the daily reward
	/// button returns however the screen closes.
	/// </summary>
	void OnDisable()
	{
		dailyRewardButton.SetActive (true);
	}

	public void ShowBossPanel(bool newState )
	{
		bossPanel.SetActive( newState );
	}

	public void ShowRacePanel(bool newState )
	{
		racePanel.SetActive( newState );
	}


	public void ShowSagamap(){
		sagaMap.SetActive (true);
	}

	/// <summary>
	/// The dials are reset after the switch so that their enable-time behaviour runs again for the
	/// newly selected car.
	/// </summary>
	public void NextCar()
	{
		Garage.instance.GarageNextUnlockedCar();

		ResetDials();
	}

	
	public void PreviousCar()
	{
		Garage.instance.GaragePrevUnlockedCar();
		
		ResetDials();
	}

	
	public void HideGarage()
	{
		InputHandler.instance.SetPreraceMode(false);
		Garage.instance.ShowGarage(false);
	}

	/// <summary>
	/// Turning each dial off and then on makes Unity call OnDisable and OnEnable on its components,
	/// which restarts whatever they begin on enable.
	/// </summary>
	private void ResetDials()
	{
		for(int i=0; i<dials.Length; ++i)
		{
			dials[i].SetActive(false);
			dials[i].SetActive(true);
		}
	}
	
	/// <summary>
	/// Boosts are offered for every mode except BossRace, where the disabled boosts group is shown
	/// instead. The garage call is skipped when no Garage instance exists.
	/// </summary>
	public void ShowCarSelect()
	{
		boostsGroup.SetActive(!(Global.CurrentLevelInfo.gameMode == GameMode.BossRace));
		boostsGroupDisabled.SetActive(Global.CurrentLevelInfo.gameMode == GameMode.BossRace);
		sagaMap.SetActive(false);
		if(Garage.instance != null)
		{
			Garage.instance.ShowGarage( true );
		}
	
		SetupChangeCarButtons();

		InputHandler.instance.SetPreraceMode(true);
	}

	/// <summary>
	/// Does the same garage and boost-group setup as ShowCarSelect, then either runs the
	/// forced-booster tutorial step or plays a voice line.
	/// </summary>
	public void OnSwitchToPreRace()
	{
		sagaMap.SetActive(false);
		if(Garage.instance != null)
		{
			Garage.instance.ShowGarage( true );
		}
		InputHandler.instance.SetPreraceMode(true);

		boostsGroup.SetActive(!(Global.CurrentLevelInfo.gameMode == GameMode.BossRace));
		boostsGroupDisabled.SetActive(Global.CurrentLevelInfo.gameMode == GameMode.BossRace);
	
		// Runs only on the third level (index 2) while the playedTutorial pref holds 3. Any other
		// level or pref value plays the ChangeAdd voice line instead.
		if(Global.CurrentLevelInfo.levelIndex == 2 && PlayerPrefs.GetInt("playedTutorial", 0) == 3)
		{
			// The asset text must be a plain integer, because Int32.Parse throws on anything else.
			// Its value picks which booster the tutorial forces.
			TextAsset booster = AssetBundleLoader.Instance.LoadTutorialAsset( "design", "OtherDesignOTA/FirstBooster", false) as TextAsset;
		
			int forcedBooster = Int32.Parse(booster.text);

			PanelManager.Instance.EnableScreen(PanelID.FTUE);
			// Grants one magnet boost only when the player owns none, so the player holds at least
			// one magnet boost during this step.
			if(Inventory.MagnetBoostCount() < 1)
			{
				Inventory.AddMagnetBoosts( 1, "ftueForce" );		
			}

			// Each case disables the other two enable-boost buttons and shows the pointing hand
			// for the chosen booster. A value outside 0 to 2 disables no boost button and shows no
			// hand, but play, close and back below are still locked.
			switch(forcedBooster)
			{
			case 0:
				enableMultiplierBoostButton.enabled = false;
				enableSpeedBoostButton.enabled = false;
				MenuFTUEContainer.instance.magnetBoostFTUEHand.SetActive(false);
				// Switching the hand off before switching it on restarts it, even if it was
				// already active.
				MenuFTUEContainer.instance.magnetBoostFTUEHand.SetActive(true);
				MenuFTUEContainer.instance.magnetBoostFTUEHandAnimator.SetBool("shouldLoop", true);
				break;
			case 1:
				enableMagnetBoostButton.enabled = false;
				enableSpeedBoostButton.enabled = false;
				MenuFTUEContainer.instance.multiplierBoostFTUEHand.SetActive(false);
				MenuFTUEContainer.instance.multiplierBoostFTUEHand.SetActive(true);
				MenuFTUEContainer.instance.multiplierBoostFTUEHandAnimator.SetBool("shouldLoop", true);
				break;
			case 2:
				enableMagnetBoostButton.enabled = false;
				enableMultiplierBoostButton.enabled = false;
				MenuFTUEContainer.instance.startingBoostFTUEHand.SetActive(false);
				MenuFTUEContainer.instance.startingBoostFTUEHand.SetActive(true);
				if(MenuFTUEContainer.instance.startingBoostFTUEHandAnimator != null)
				{
					MenuFTUEContainer.instance.startingBoostFTUEHandAnimator.SetBool("shouldLoop", true);
				}
				break;
			}
				
			// Play, close and back are made non-interactable so the player cannot leave this step;
			// this class does not set them back.
			playButton.interactable = false;
			closeButton.interactable = false;
			backButton.interactable = false;
			// The tutorial funnel and timing events for the boost screen are logged only when the
			// analytics manager instance exists.
			if(ALVOVIA.Platforms.SwrveManager.SwrveManager.instance)
			{
				ALVOVIA.Platforms.SwrveManager.SwrveManager.instance.LogFunnelAction(new ALVOVIA.Platforms.SwrveManager.Analytics.FunnelStepsAnalytics("FTUE", 28, "view_boost_screen"));
				ALVOVIA.Platforms.SwrveManager.SwrveManager.instance.LogTimingAction(new ALVOVIA.Platforms.SwrveManager.Analytics.TimingAnalytics( SwrveInitialiser.instance.GetTimePlayed(), "FTUE_tutorial" , 28, "view_boost_screen" ));
			}
		}
		else
		{
			AudioManager.Instance.PlayVO("DX/CarBoostSelect/ChangeAdd");
		}
		
		SetupChangeCarButtons();
	}

	/// <summary>
	/// Counts garage cars that are non-null and not locked in the inventory, and shows the
	/// change-car buttons only when the count is two or more. For example, three cars with one
	/// locked gives 2, so the buttons show; a single unlocked car hides them.
	/// </summary>
	private void SetupChangeCarButtons()
	{
		int carCount = 0;
		for(int i=0; i<Garage.instance.cars.Length; ++i)
		{
			if( Garage.instance.cars[i] != null && 
				!Inventory.IsCharacterLocked( Garage.instance.cars[i].carPrefabName ))
			{
				carCount++;
			}
		}

		for(int i=0; i<changeCarButtons.Length; ++i)
		{
			changeCarButtons[i].SetActive(carCount>1);
		}
	}

	public void UpdateBossPanel()
	{
		// This is the same star count LevelButton reads, and it is 0 when the level has not been
		// played. bossProgressNodes must have at least that many entries.
		int progress = PlayerPrefs.GetInt("finishedLevel_" + Global.CurrentLevelInfo.levelIndex, 0);
		for (int i = 0; i < progress; ++i)
		{
			bossProgressNodes[i].SetTrigger("NodeReached");
		}	

		// For PerfectShifts the objective is one fixed text, and the switch below only sets the
		// boss name. For other milestones the switch sets the objective and the name to the same
		// per-boss text.
		if (Global.CurrentLevelInfo.mileStone == MileStone.PerfectShifts)
		{
			bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 188);
		}
		
		// enemyCarID picks the boss's text entry; an ID outside 0 to 9 leaves both labels as they
		// were.
		switch(Global.CurrentLevelInfo.enemyCarID)
		{
		case 0: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 189);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 189); break;
		case 1: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 190);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 190); break;
		case 2: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 191);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 191); break;
		case 3: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 193);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 193); break;
		case 4: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 192);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 192); break;
		case 5: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 196);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 196); break;
		case 6: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 195);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 195); break;
		case 7:
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 194);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 194); break;
		case 8: 
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 198);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 198); break;
		case 9:
			if (Global.CurrentLevelInfo.mileStone != MileStone.PerfectShifts)
			{
				bossObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 197);
			}
			bossNameText.text = LocManager.Instance.Get(LocManager.Categories.Menu, 197); break;
		}

		// The name label shows only for PerfectShifts, because only there does the objective text
		// leave out the boss's text.
		bossNameText.gameObject.SetActive(Global.CurrentLevelInfo.mileStone == MileStone.PerfectShifts);

		bossTargetLabels[0].text = Global.CurrentLevelInfo.target1Star.ToString();
		bossTargetLabels[1].text = Global.CurrentLevelInfo.target2Star.ToString();
		bossTargetLabels[2].text = Global.CurrentLevelInfo.target3Star.ToString();
		
		for (int i = 0; i < bossRaceSeconds.Length; i++)
		{
			// The bossRaceSeconds objects follow the opposite rule to the name label: hidden for
			// PerfectShifts and shown otherwise.
			bossRaceSeconds[i].SetActive(!(Global.CurrentLevelInfo.mileStone == MileStone.PerfectShifts));
		}

		bossRewardLabels[0].text = Global.CurrentLevelInfo.reward1star.ToString();
		bossRewardLabels[1].text = Global.CurrentLevelInfo.reward2star.ToString();
		// Any positive gacha amount turns the third reward into the Reward Box text. For example,
		// reward3star 50 with gachaMagnets 1 shows the box, and so does reward3star 0.
		bool isGacha = Global.CurrentLevelInfo.gachaBlueprints > 0 || 
			Global.CurrentLevelInfo.gachaMagnets > 0 || 
			Global.CurrentLevelInfo.gachaLightning > 0 || 
				Global.CurrentLevelInfo.gachaLugnuts > 0;
		if (Global.CurrentLevelInfo.reward3star != 0 && !isGacha)
		{
			bossRewardLabels[2].text = Global.CurrentLevelInfo.reward3star.ToString();
		}
		else
		{
			bossRewardLabels[2].text = "Reward\nBox";
		}
			
		AudioManager.Instance.PlayVO("DX/LevelDetails/BossRace");
	}

	/// <summary>
	/// The header shows the one-based level number, so levelIndex 4 displays 5.
	/// </summary>
	public void UpdateRacePanel()
	{
		raceHeaderLabel.text = (Global.CurrentLevelInfo.levelIndex + 1).ToString();
		int progress = PlayerPrefs.GetInt("finishedLevel_" + Global.CurrentLevelInfo.levelIndex, 0);
		// Star counts 0 to 3 give slider values 0, 0.33, 0.66 and 0.99. The node triggers are left
		// to the UpdateNodes coroutine.
		progressSlider.value = progress * 0.33f;
		StartCoroutine(UpdateNodes(progress));
		// Default and ReachFinish share one text entry. A milestone not listed here keeps whatever
		// text the label already had.
		switch(Global.CurrentLevelInfo.mileStone)
		{
		case MileStone.CollectLugnuts:  raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 35); break;
		case MileStone.CompleteDrifts:  raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 36); break;
		case MileStone.Default:			raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 37); break;
		case MileStone.DodgeCars:		raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 38); break;
		case MileStone.JumpRamps:		raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 39); break;
		case MileStone.ReachFinish:		raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 37); break;
		case MileStone.SmashCrates:		raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 40); break;
		case MileStone.Boosts:			raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 42); break; //-"Get two boosters"
		case MileStone.CollectBoosts:	raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 41); break; //-"Collect boosters"
		case MileStone.DodgeObstacles:	raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 43); break;
		}

		// The first two levels replace the milestone text with their own entries, whatever their
		// milestone.
		if(Global.CurrentLevelInfo.levelIndex == 0)
		{
			raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 45);
		}
		else if(Global.CurrentLevelInfo.levelIndex == 1)
		{
			raceObjectiveLabel.text = LocManager.Instance.Get(LocManager.Categories.Menu, 46);
		}
		raceTargetLabels[0].text = Global.CurrentLevelInfo.target1Star.ToString();
		raceTargetLabels[1].text = Global.CurrentLevelInfo.target2Star.ToString();
		raceTargetLabels[2].text = Global.CurrentLevelInfo.target3Star.ToString();
		
		raceRewardLabels[0].text = Global.CurrentLevelInfo.reward1star.ToString();
		raceRewardLabels[1].text = Global.CurrentLevelInfo.reward2star.ToString();
		bool isGacha = Global.CurrentLevelInfo.gachaBlueprints > 0 || 
			Global.CurrentLevelInfo.gachaMagnets > 0 || 
			Global.CurrentLevelInfo.gachaLightning > 0 || 
				Global.CurrentLevelInfo.gachaLugnuts > 0;
		if (Global.CurrentLevelInfo.reward3star != 0 && !isGacha)
		{
			raceRewardLabels[2].text = Global.CurrentLevelInfo.reward3star.ToString();
		}
		else
		{
			raceRewardLabels[2].text = "Reward\nBox";
		}
	}
	#endregion //Startup

	/// <summary>
	/// Started by UpdateRacePanel. It fires NodeReachedIdle on no more than progressNodes.Length
	/// nodes, so progress 3 with two nodes fires two triggers.
	/// </summary>
	private IEnumerator UpdateNodes(int progress)
	{
		//Ugly, but gives enough time to reset the nodes before setting their state.
		yield return null;
		
		for(int i=0; i<progress; ++i)
		{
			if (i >= progressNodes.Length)
			{
				//Just for Safety
				break;
			}

			progressNodes[i].SetTrigger("NodeReachedIdle");
		}	

		// Three stars, the highest count the panel shows, plays the all-earned voice line; any
		// lower count plays the earnings line.
		if(progress < 3)
		{
			AudioManager.Instance.PlayVO("DX/LevelDetails/ShownEarnings");
		}
		else
		{
			AudioManager.Instance.PlayVO("DX/LevelDetails/AllEarned");
		}
	}
}
