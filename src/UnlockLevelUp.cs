using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockLevelUp : MonoBehaviour {

	public Text carName;

	public GameObject levelledUpText;
	public GameObject unlockedText;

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

	/// <summary>
	/// Hides garage panels for the level-up screen; with levellingUp false the text objects keep
	/// their previous state.
	/// </summary>
	public void OpenScreen (bool levellingUp) {
		PanelManager.Instance.DisableScreen(PanelID.GarageUpgrades);
		PanelManager.Instance.DisableScreen(PanelID.FTUE);
		MenuLogic.instance.DisableBottomArea();
		GarageScreenContainer.instance.levelUpParticles.SetActive (true);
		StartCoroutine (DelayedClosedMainNav());
		if (levellingUp)
			LevelUp();
	}

	/// <summary>
	/// MainNav is closed 0.1 seconds after the other panels, not together with them.
	/// </summary>
	IEnumerator DelayedClosedMainNav() {
		yield return new WaitForSeconds(0.1f);
		PanelManager.Instance.DisableScreen(PanelID.MainNav);
	}

	/// <summary>
	/// Any unlisted prefab name falls back to the same id as Character_JacksonStorm.
	/// </summary>
	private string GetCarName(string prefabName) {
		int carNumber = 458;
		switch (prefabName) {
		case "Character_JacksonStorm": 
			carNumber = 458; 
			break;
		case "Character_McQueen":      
			carNumber = 457; 
			break;
		case "Character_Cruz":         
			carNumber = 459; 
			break;
		case "Character_DJ":           
			carNumber = 460; 
			break;
		case "Character_Mater":        
			carNumber = 461; 
			break;
		case "Character_RiverScott":   
			carNumber = 462; 
			break;
		case "Character_Ramone":       
			carNumber = 463; 
			break;
		case "Character_Louise":       
			carNumber = 464; 
			break;
		case "Character_Broadside":    
			carNumber = 465; 
			break;
		case "Character_APB":          
			carNumber = 466; 
			break;
		default: break;
		}
		return LocManager.Instance.Get(carNumber);
	}

	/// <summary>
	/// Shows the level-up text and hides the unlock text for the car selected now.
	/// </summary>
	public void LevelUp () {
		carName.text = GetCarName(Garage.instance.cars[Garage.instance.CurrentCarIndex()].carPrefabName);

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

		GarageScreenContainer.instance.levelUpParticles.SetActive (false);

		CarUpgrades.instance.OnLevelUpFTUE();
		// Depends on the order of PanelManager.panels: reordering that list changes which panel is
		// transitioned out here.
		Panel unlockPanel = PanelManager.Instance.panels[7];
		unlockPanel.Transition(unlockPanel.defaultOffTransition);
	}
}
