/// <summary>
/// The display state of a level node on the saga map.
/// </summary>
public enum NodeState
{
	Inactive,
	Unlocked,
	JustPlayed,
	Completed,
	Active
}
