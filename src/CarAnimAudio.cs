/*
 * Animation-event handlers that play per-car sound effects through AudioManager. Each one builds
 * its event name from the current car object's name, for example "SFX/Anims/" plus that name plus
 * "/WinSpin".
 */
using UnityEngine;

public class CarAnimAudio : MonoBehaviour {
	
	

	public void RollUpAudio () {
		AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/StartingLine");
	}
	
	public void WinSpinAudio()
	{
		AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/WinSpin");
	}
	
	public void LandAudio()
	{
		AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/Land");
	}
	
	public void BossBattleStart()
	{
		AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/BossBattleStart");
	}	
	
	public void BossBattleStartBoss()
	{
		AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/BossBattleStart/Boss");
	}
	
	public void BossBattleStartPlayer()
	{
		AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/BossBattleStart/Player");
	}
	
	public void LoseAudio()
	{
		AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/LoseSpin");
	}
	
	public void GarageSFX()
	{
		// This is the only handler here that checks that a car object exists before using its
		// name.
		if(Global.CurrentCarObject)
		{
			AudioManager.Instance.PlaySfx("SFX/Anims/" + Global.CurrentCarObject.name + "/Garage");
		}
	}
}
