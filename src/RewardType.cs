/// <summary>
/// What a daily reward gives. Gacha is a reward box of blueprints for a random car.
/// </summary>
public enum RewardType
{
	Lugnuts,
	Gems,
	Magnet,
	Boost,
	Pickup,
	Gacha
}
