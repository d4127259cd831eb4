/// <summary>
/// Where a gacha (reward box) was opened from; decides how many blueprints it holds.
/// </summary>
public enum GachaZoneType
{
	DailyReward
}
