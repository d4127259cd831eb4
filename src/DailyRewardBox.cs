using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One box of the daily reward panel: shows a day's amount and the icon of its reward type.
/// </summary>
public class DailyRewardBox : MonoBehaviour
{
	[Header("Hierarchy")]
	public Text amountText;
	public Image icon;

	[Header("Icons")]
	public Sprite lugnutsSprite;
	public Sprite gemsSprite;
	public Sprite magnetSprite;
	public Sprite boostSprite;
	public Sprite pickupSprite;
	public Sprite gachaSprite;

	public void SetupBox(DailyReward reward)
	{
		amountText.text = reward.amount.ToString();
		icon.sprite = GetIcon(reward.type);
	}

	private Sprite GetIcon(RewardType type)
	{
		switch(type)
		{
			case RewardType.Lugnuts:
				return lugnutsSprite;
			case RewardType.Gems:
				return gemsSprite;
			case RewardType.Magnet:
				return magnetSprite;
			case RewardType.Boost:
				return boostSprite;
			case RewardType.Pickup:
				return pickupSprite;
			case RewardType.Gacha:
				return gachaSprite;
		}
		return null;
	}
}
