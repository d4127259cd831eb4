using UnityEngine;

/// <summary>
/// State shared between the menu and the race scenes. It lives for the whole run of the app.
/// </summary>
public static class Global
{
	/// <summary>
	/// The car shown in the garage; its name is the car's prefab name.
	/// </summary>
	public static GameObject CurrentCarObject;

	/// <summary>
	/// The level being looked at or raced. Starts as an empty record so it can be written to
	/// before any level is chosen.
	/// </summary>
	public static LevelInfo CurrentLevelInfo = new LevelInfo();

	/// <summary>
	/// Lugnuts it costs to continue a failed race.
	/// </summary>
	public static int continueGameCost = 100;

	// Boosts chosen before a race
	public static bool hasStartingBoost;
	public static bool hasPickupMultiplier;
	public static bool hasMagnet;

	/// <summary>
	/// Index of the last level raced, written by the race; -1 before any race.
	/// </summary>
	public static int lastLevelPlayed = -1;

	/// <summary>
	/// Seconds between starting a level and loading its scene.
	/// </summary>
	public static float loadDelayTime = 1.0f;

	public static MenuDestination menuDestination = MenuDestination.None;

	/// <summary>
	/// One cost per power-up button: starting boost, pickup multiplier, magnet.
	/// </summary>
	public static int[] powerupCosts = new int[] { 100, 150, 200 };
}
