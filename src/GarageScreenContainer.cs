using UnityEngine;

/// <summary>
/// The garage's screen effects: level-up particles, the unlock effect and the per-stat upgrade
/// effects.
/// </summary>
public class GarageScreenContainer : MonoBehaviour
{
	public static GarageScreenContainer instance;

	public GameObject levelUpParticles;
	public GameObject unlockPFX;
	public GameObject upgradeSpeedFX;
	public GameObject upgradeAccelFX;
	public GameObject upgradeAbilityFX;

	void Awake()
	{
		instance = this;
	}

	public void ShowUnlockPFX(bool show)
	{
		if (unlockPFX != null)
		{
			unlockPFX.SetActive(show);
		}
	}

	public void ShowUpgradeFX_Speed()
	{
		RestartEffect(upgradeSpeedFX);
	}

	public void ShowUpgradeFX_Accel()
	{
		RestartEffect(upgradeAccelFX);
	}

	public void ShowUpgradeFX_Ability()
	{
		RestartEffect(upgradeAbilityFX);
	}

	/// <summary>
	/// Turning the effect off and on replays it even while it is still playing.
	/// </summary>
	static void RestartEffect(GameObject effect)
	{
		if (effect == null)
		{
			return;
		}
		effect.SetActive(false);
		effect.SetActive(true);
	}
}
