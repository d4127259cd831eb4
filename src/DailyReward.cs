/// <summary>
/// One day's reward in the daily reward table.
/// </summary>
[System.Serializable]
public class DailyReward
{
	public RewardType type;
	public int amount;
}
