/*
 * Animation-event handlers for the reward box that play its falling, idle and shake-open sounds
 * through AudioManager.
 */
using UnityEngine;

public class RewardsAudio : MonoBehaviour {
	public void GachaIntroAudio()
	{
		AudioManager.Instance.PlaySfx("SFX/UI/Rewards/BoxFalls");
	}
	public void GachaIdleAudio()
	{
		AudioManager.Instance.PlaySfx("SFX/UI/Rewards/BoxIdle");
	}
	public void GachaBoxShakesAudio()
	{
		AudioManager.Instance.PlaySfx("SFX/UI/Rewards/BoxShakesOpen");
	}
	
}
