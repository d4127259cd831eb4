using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the gacha (reward box) scene object: grants the box's blueprints to
/// Global.CurrentLevelInfo.gachaBlueprintOwner, plays the box's sounds and removes the object.
/// </summary>
public class GachaHandler : MonoBehaviour
{
	private const string GACHA_SCENE_PATH = "UI/GachaScene";

	/// <summary>
	/// Seconds the box stays on screen before its object is destroyed.
	/// </summary>
	public float removeDelay = 3f;

	public static GameObject GetGachaScene()
	{
		return Resources.Load<GameObject>(GACHA_SCENE_PATH);
	}

	public void TriggerGacha(GachaZoneType zone)
	{
		int amount = 0;
		switch(zone)
		{
			case GachaZoneType.DailyReward:
				// The daily box grants only while today's reward is still due.
				if(!RewardsManager.instance.showDaily)
				{
					Debug.Log("[GACHA] Today's reward is already claimed, nothing granted.");
					Destroy(gameObject);
					return;
				}
				amount = RewardsManager.instance.rewards[RewardsManager.currentDaysIdx].amount;
				break;
		}

		string owner = Global.CurrentLevelInfo.gachaBlueprintOwner;
		if(string.IsNullOrEmpty(owner))
		{
			Debug.LogError("[GACHA] No blueprint owner set, nothing granted.");
		}
		else
		{
			Inventory.AddBlueprints(owner, amount, "gacha_" + zone.ToString());
			Inventory.SaveInventory();
			Debug.Log("[GACHA] " + amount + " blueprints for " + owner);
		}

		StartCoroutine(PlayBox());
	}

	/// <summary>
	/// The box falls, idles, then shakes open, each with its RewardsAudio cue, before removal.
	/// </summary>
	private IEnumerator PlayBox()
	{
		RewardsAudio cues = AudioManager.Instance != null ? GetComponent<RewardsAudio>() : null;
		if(cues != null)
			cues.GachaIntroAudio();
		yield return new WaitForSeconds(removeDelay / 3f);
		if(cues != null)
			cues.GachaIdleAudio();
		yield return new WaitForSeconds(removeDelay / 3f);
		if(cues != null)
			cues.GachaBoxShakesAudio();
		yield return new WaitForSeconds(removeDelay / 3f);
		Destroy(gameObject);
	}
}
