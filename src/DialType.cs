/// <summary>
/// Which stat a DialFill shows. None shows the car's star level.
/// </summary>
public enum DialType
{
	None,
	Speed,
	Accel,
	Special
}
