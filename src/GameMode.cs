/// <summary>
/// How a level is raced: a standard race against the clock and targets, or a race against a boss car.
/// </summary>
public enum GameMode
{
	Race,
	BossRace
}
