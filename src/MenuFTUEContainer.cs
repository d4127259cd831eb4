/*
 * Holds scene references to the menu's first-time tutorial panels, pointing hands and the
 * out-of-gems and out-of-coins popups, and exposes them through one static instance. On Awake it
 * publishes itself, then looks up the Animator on most hand objects so other code can reach both
 * without searching. The hidden animator fields are filled only there, so reading them before
 * Awake runs gives null. An unassigned required hand makes Awake throw and skips every lookup
 * after it.
 */
using UnityEngine;

/// <summary>
/// Singleton set in Awake, so the last instance to wake wins.
/// </summary>
public class MenuFTUEContainer : MonoBehaviour
{
	/// <summary>
	/// Null until some instance has run Awake.
	/// </summary>
	public static MenuFTUEContainer instance;

	public GameObject welcomeFTUE;
	public GameObject starsFTUE;
	public GameObject switchToGarageFTUEHand;
	/// <summary>
	/// Each hidden animator is filled by Awake from its hand object rather than set in the
	/// Inspector; it stays null if that object has no Animator.
	/// </summary>
	[HideInInspector] public Animator switchToGarageFTUEHandAnimator;
	public GameObject upgradesFTUEHand;
	[HideInInspector] public Animator upgradesFTUEHandAnimator;
	public GameObject upgradeSpeedFTUEHand;
	[HideInInspector] public Animator upgradeSpeedFTUEHandAnimator;
	public GameObject closeButtonFTUEHand;
	[HideInInspector] public Animator closeButtonFTUEAnimator;
	public GameObject playButtonFTUEHand;
	[HideInInspector] public Animator playButtonFTUEHandAnimator;
	public GameObject levelTwoFTUEHand;
	[HideInInspector] public Animator levelTwoFTUEHandAnimator;
	public GameObject magnetBoostFTUEHand;
	[HideInInspector] public Animator magnetBoostFTUEHandAnimator;
	public GameObject multiplierBoostFTUEHand;
	[HideInInspector] public Animator multiplierBoostFTUEHandAnimator;
	/// <summary>
	/// Awake does not fill startingBoostFTUEHandAnimator, and MissionDetails null-checks it before
	/// use.
	/// </summary>
	public GameObject startingBoostFTUEHand;
	[HideInInspector] public Animator startingBoostFTUEHandAnimator;
	public GameObject levelUpFTUEHand;
	[HideInInspector] public Animator levelUpFTUEHandAnimator;
	public GameObject levelTwoPlayFTUEHand;
	[HideInInspector] public Animator levelTwoPlayFTUEHandAnimator;
	public GameObject levelThreePlayFTUEHand;
	[HideInInspector] public Animator levelThreePlayFTUEHandAnimator;
	/// <summary>
	/// These four objects get no cached Animator; callers use them directly.
	/// </summary>
	public GameObject levelFiveUpgradeCarFTUE;
	public GameObject dailyReardFTUE;
	public GameObject popupNoGems;
	public GameObject popupNoCoins;

	void Awake()
	{
		instance = this;

		// Cache things we'll need again later
		switchToGarageFTUEHandAnimator = switchToGarageFTUEHand.GetComponent<Animator>();
		upgradesFTUEHandAnimator = upgradesFTUEHand.GetComponent<Animator>();
		upgradeSpeedFTUEHandAnimator = upgradeSpeedFTUEHand.GetComponent<Animator>();
		closeButtonFTUEAnimator = closeButtonFTUEHand.GetComponent<Animator>();
		playButtonFTUEHandAnimator = playButtonFTUEHand.GetComponent<Animator>();
		// levelTwoFTUEHand and levelUpFTUEHand are optional. Their animators stay null when they
		// are unassigned.
		if(levelTwoFTUEHand)
		{
			levelTwoFTUEHandAnimator = levelTwoFTUEHand.GetComponent<Animator>();
		}
		// Unlike the guarded hands, these are read without a check, so they must be assigned.
		magnetBoostFTUEHandAnimator = magnetBoostFTUEHand.GetComponent<Animator>();
		multiplierBoostFTUEHandAnimator = multiplierBoostFTUEHand.GetComponent<Animator>();
		if(levelUpFTUEHand)
		{
			levelUpFTUEHandAnimator = levelUpFTUEHand.GetComponent<Animator>();
		}
		levelTwoPlayFTUEHandAnimator = levelTwoPlayFTUEHand.GetComponent<Animator>();
		levelThreePlayFTUEHandAnimator = levelThreePlayFTUEHand.GetComponent<Animator>();
	}
}
