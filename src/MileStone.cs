/// <summary>
/// The objective of a level, as named in the level table's mileStone column.
/// </summary>
public enum MileStone
{
	Default,
	ReachFinish,
	CollectLugnuts,
	CompleteDrifts,
	DodgeCars,
	JumpRamps,
	SmashCrates,
	Boosts,
	CollectBoosts,
	DodgeObstacles,
	PerfectShifts
}
