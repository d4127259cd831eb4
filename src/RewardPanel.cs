/*
 * Each daily reward box is filled from the rewards manager on enable, and the claim button shows
 * only while the daily reward is pending. Claiming a gacha reward picks a random garage car as
 * blueprint owner and spawns the gacha scene.
 */
using UnityEngine;
using ALVOVIA.Platforms.SwrveManager;
using ALVOVIA.Platforms.SwrveManager.Analytics;

/// <summary>
/// Class that handles the Reward panel.
/// </summary>
public class RewardPanel : MonoBehaviour
{
	//Prefabs
	public GameObject[] drBoxes; //Prefab

	public GameObject claimRewardButton;

	private void OnEnable()
	{
		DailyReward[] currentRewards = RewardsManager.instance.FetchRewards();

		for(int i = 0; i < drBoxes.Length; i++)
		{
			// Box i is paired with reward i, so FetchRewards must return at least as many entries
			// as there are boxes.
			drBoxes[i].GetComponent<DailyRewardBox>().SetupBox(currentRewards[i]);
		}

		claimRewardButton.SetActive(RewardsManager.instance.showDaily);
	}

	public void ReceivedReward()
	{
		//Start gacha
		if(RewardsManager.instance.rewards[RewardsManager.currentDaysIdx].type == RewardType.Gacha)
		{
			Global.CurrentLevelInfo.gachaBlueprintOwner = Garage.instance.cars[Random.Range(0, Garage.instance.cars.Length)].carPrefabName;
			var gacha = Instantiate(GachaHandler.GetGachaScene());
			gacha.GetComponent<GachaHandler>().TriggerGacha(GachaZoneType.DailyReward);
		}

		RewardsManager.instance.showDaily = false;
	}
}
