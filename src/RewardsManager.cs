using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Daily rewards: reads the week's reward table and works out, from the saved claim date, which
/// day of the streak today is and whether today's reward is still due.
/// A claim on the next calendar day moves the streak on (wrapping after the last day); a missed
/// day starts it again at day 0. Setting showDaily to false claims today's reward.
/// </summary>
public class RewardsManager : MonoBehaviour
{
	public static RewardsManager instance;

	private const string REWARDS_TABLE = "Design/DailyRewards";
	private const string LAST_CLAIM_DATE_KEY = "dailyRewardLastClaimDate"; ///< "yyyy-MM-dd" of the last claim, "" when never claimed.
	private const string LAST_CLAIM_DAY_KEY = "dailyRewardLastClaimDay"; ///< Index into rewards of the last claim.
	private const string DATE_FORMAT = "yyyy-MM-dd";

	/// <summary>
	/// The week's rewards, one per day, read from the reward table.
	/// </summary>
	public DailyReward[] rewards;

	/// <summary>
	/// Today's index into rewards.
	/// </summary>
	public static int currentDaysIdx;

	private bool rewardDue;

	/// <summary>
	/// True while today's reward has not been claimed. Setting it to false claims today's reward:
	/// the claim date is saved and non-gacha rewards go into the inventory (a gacha reward is
	/// granted by GachaHandler before this is cleared).
	/// </summary>
	public bool showDaily
	{
		get { return rewardDue; }
		set
		{
			if(!value && rewardDue)
			{
				ClaimToday();
			}
			rewardDue = value;
		}
	}

	void Awake()
	{
		instance = this;
		ReadRewards();
		WorkOutDay();
	}

	/// <summary>
	/// Re-reads the table (it may have been downloaded since), works out today's day of the streak
	/// and returns the week's rewards.
	/// </summary>
	public DailyReward[] FetchRewards()
	{
		ReadRewards();
		WorkOutDay();
		return rewards;
	}

	private void ReadRewards()
	{
		List<Dictionary<string, string>> rows = LevelsCSV.ReadTable(REWARDS_TABLE);
		if(rows == null)
		{
			Debug.LogError("[DAILY REWARDS] Table " + REWARDS_TABLE + " not found.");
			return;
		}

		// Header: day,type,amount, one row a day in day order.
		rewards = new DailyReward[rows.Count];
		for(int i = 0; i < rows.Count; i++)
		{
			rewards[i] = new DailyReward();
			rewards[i].type = (RewardType)LevelsCSV.GetEnum(rows[i], "type", RewardType.Lugnuts);
			rewards[i].amount = LevelsCSV.GetInt(rows[i], "amount", 0);
		}
	}

	private void WorkOutDay()
	{
		if(rewards == null || rewards.Length == 0)
		{
			currentDaysIdx = 0;
			rewardDue = false;
			return;
		}

		DateTime today = DateTime.Now.Date;
		DateTime lastClaim;
		if(!DateTime.TryParseExact(PlayerPrefs.GetString(LAST_CLAIM_DATE_KEY, ""), DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastClaim))
		{
			// Never claimed: the streak starts today.
			currentDaysIdx = 0;
			rewardDue = true;
			return;
		}

		int lastDay = PlayerPrefs.GetInt(LAST_CLAIM_DAY_KEY, 0) % rewards.Length;
		if(lastDay < 0)
		{
			lastDay = 0;
		}

		if(lastClaim >= today)
		{
			// Claimed today (or the clock was set back before the last claim): nothing due yet.
			currentDaysIdx = lastDay;
			rewardDue = false;
		}
		else if(lastClaim == today.AddDays(-1))
		{
			// Claimed yesterday: the streak moves on, wrapping after the last day.
			currentDaysIdx = (lastDay + 1) % rewards.Length;
			rewardDue = true;
		}
		else
		{
			// A day was missed: the streak starts again.
			currentDaysIdx = 0;
			rewardDue = true;
		}
	}

	private void ClaimToday()
	{
		string today = DateTime.Now.Date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		if(PlayerPrefs.GetString(LAST_CLAIM_DATE_KEY, "") == today)
		{
			return;
		}

		DailyReward reward = rewards[currentDaysIdx];
		switch(reward.type)
		{
			case RewardType.Lugnuts:
				Inventory.AddLugnuts(reward.amount, "dailyReward", false);
				break;
			case RewardType.Gems:
				Inventory.AddLightningBolts(reward.amount, "dailyReward");
				break;
			case RewardType.Magnet:
				Inventory.AddMagnetBoosts(reward.amount, "dailyReward");
				break;
			case RewardType.Boost:
				Inventory.AddNOSBoosts(reward.amount, "dailyReward");
				break;
			case RewardType.Pickup:
				Inventory.AddPickupBoosts(reward.amount, "dailyReward");
				break;
			case RewardType.Gacha:
				// Blueprints already granted by GachaHandler.TriggerGacha.
				break;
		}
		Inventory.SaveInventory();

		PlayerPrefs.SetString(LAST_CLAIM_DATE_KEY, today);
		PlayerPrefs.SetInt(LAST_CLAIM_DAY_KEY, currentDaysIdx);
		PlayerPrefs.Save();
		Debug.Log("[DAILY REWARDS] Claimed day " + (currentDaysIdx + 1) + ": " + reward.amount + " " + reward.type);
	}
}
