/// <summary>
/// The screen the main menu opens on when it is loaded again after a race.
/// </summary>
public enum MenuDestination
{
	None,
	Garage,
	Map,
	Upgrade
}
