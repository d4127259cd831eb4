/// <summary>
/// Ids in the strings table for names the scripts look up by constant.
/// </summary>
public static class LocTerm
{
	public const int CHARACTER_MCQUEEN = 457;
	public const int CHARACTER_JACKSON_STORM = 458;
	public const int CHARACTER_CRUZ = 459;
	public const int CHARACTER_DJ = 460;
	public const int CHARACTER_MATER = 461;
	public const int CHARACTER_LIGHTNING_MCQUEEN_RIVERSCOTT = 462;
	public const int CHARACTER_RAMONE = 463;
	public const int CHARACTER_SHARKTEETH = 464;
	public const int CHARACTER_BROADSIDE = 465;
	public const int CHARACTER_APB = 466;
}
