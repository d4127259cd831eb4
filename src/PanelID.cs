/// <summary>
/// Names the menu's screens. Each value is an index into PanelManager.panels, so the order here
/// must match the order of that list (UnlockLvlUp is 7).
/// </summary>
public enum PanelID
{
	MainMenu,
	MainNav,
	SagaMap,
	Garage,
	GarageUpgrades,
	FTUE,
	AgeGate,
	UnlockLvlUp,
	UnlockCar,
	OTAPopup
}
