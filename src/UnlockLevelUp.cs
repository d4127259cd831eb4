/*
 * Shows the garage level-up screen. OpenScreen hides the upgrade, FTUE and bottom areas and starts
 * the particles. It closes the main navigation a tenth of a second later. When levelling up, it
 * also fills in the car's localised name, shows the levelled-up text and plays a sound.
 * ContinueButton reverses this, restores the garage panels, calls the FTUE hook in CarUpgrades and
 * plays the unlock panel's default off transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockLevelUp : MonoBehaviour {

	public Text carName;

	public GameObject levelledUpText;
	public GameObject unlockedText;

	/// <summary>
	/// Static handle set in Awake to the instance that woke last.
	/// </summary>
	public static UnlockLevelUp instance;

	static readonly Dictionary<string, int> carList = new Dictionary<string, int>()
	{
		{"Character_JacksonStorm", LocTerm.CHARACTER_JACKSON_STORM},
		{"Character_McQueen", LocTerm.CHARACTER_MCQUEEN},
		{"Character_Cruz", LocTerm.CHARACTER_CRUZ},
		{"Character_DJ", LocTerm.CHARACTER_DJ},
		{"Character_Mater", LocTerm.CHARACTER_MATER},
		{"Character_RiverScott", LocTerm.CHARACTER_LIGHTNING_MCQUEEN_RIVERSCOTT},
		{"Character_Ramone", LocTerm.CHARACTER_RAMONE},
		{"Character_Louise", LocTerm.CHARACTER_SHARKTEETH},
		{"Character_Broadside", LocTerm.CHARACTER_BROADSIDE},
		{"Character_APB", LocTerm.CHARACTER_APB},
	};

	public void Awake () {
		instance = this;
	}

	public void OpenScreen (bool levellingUp) {
		PanelManager.Instance.DisableScreen(PanelID.GarageUpgrades);
		PanelManager.Instance.DisableScreen(PanelID.FTUE);
		MenuLogic.instance.DisableBottomArea();
		GarageScreenContainer.instance.levelUpParticles.SetActive (true);
		// MainNav closes 0.1 seconds later through the coroutine, after the other panels and
		// particles have changed.
		StartCoroutine (DelayedClosedMainNav());
		// With levellingUp false only the panels and particles change. carName and both text
		// objects keep whatever they last showed.
		if (levellingUp)
			LevelUp();
	}

	IEnumerator DelayedClosedMainNav() {
		yield return new WaitForSeconds(0.1f);
		PanelManager.Instance.DisableScreen(PanelID.MainNav);
	}

	private string GetCarName(string prefabName) {
		// Prefab names that no case matches keep this first term, so they show that car's name.
		int carNumber = LocTerm.CHARACTER_JACKSON_STORM;
		switch (prefabName) {
		case "Character_JacksonStorm": 
			carNumber = LocTerm.CHARACTER_JACKSON_STORM; 
			break;
		case "Character_McQueen":      
			carNumber = LocTerm.CHARACTER_MCQUEEN; 
			break;
		case "Character_Cruz":         
			carNumber = LocTerm.CHARACTER_CRUZ; 
			break;
		case "Character_DJ":           
			carNumber = LocTerm.CHARACTER_DJ; 
			break;
		case "Character_Mater":        
			carNumber = LocTerm.CHARACTER_MATER; 
			break;
		case "Character_RiverScott":   
			carNumber = LocTerm.CHARACTER_LIGHTNING_MCQUEEN_RIVERSCOTT; 
			break;
		case "Character_Ramone":       
			carNumber = LocTerm.CHARACTER_RAMONE; 
			break;
		case "Character_Louise":       
			carNumber = LocTerm.CHARACTER_SHARKTEETH; 
			break;
		case "Character_Broadside":    
			carNumber = LocTerm.CHARACTER_BROADSIDE; 
			break;
		case "Character_APB":          
			carNumber = LocTerm.CHARACTER_APB; 
			break;
		default: break;
		}
		return LocManager.Instance.Get(carNumber);
	}

	public void LevelUp () {
		// Names the car at the garage's current index when LevelUp runs.
		carName.text = GetCarName(Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName);

		// The two text objects are exclusive here: the levelled-up text shows and the unlocked
		// text hides.
		levelledUpText.SetActive (true);
		unlockedText.SetActive (false);

		AudioManager.Instance.PlaySfx ("SFX/UI/Garage/CarUpgrade");
	}

	public void ContinueButton () {
		PanelManager.Instance.DisableScreen(PanelID.UnlockLvlUp);
		PanelManager.Instance.EnableScreen(PanelID.GarageUpgrades);
		PanelManager.Instance.EnableScreen(PanelID.Garage);
		PanelManager.Instance.EnableScreen(PanelID.MainNav);
		MenuLogic.instance.EnableBottomArea();

		// Turns off the particles that OpenScreen started.
		GarageScreenContainer.instance.levelUpParticles.SetActive (false);

		CarUpgrades.instance.OnLevelUpFTUE();
		// PanelID values index PanelManager.panels, so the list must keep the enum's order.
		Panel unlockPanel = PanelManager.Instance.panels[(int)PanelID.UnlockLvlUp];
		// Plays the panel's own default off transition after the DisableScreen call above.
		unlockPanel.Transition(unlockPanel.defaultOffTransition);
	}
}
