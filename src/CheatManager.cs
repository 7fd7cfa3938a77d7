/// <summary>
/// Debug switches.
/// </summary>
public class CheatManager
{
	/// <summary>
	/// Stops the hit breakdown that every hit writes to the log.
	/// </summary>
	public static bool _disableHitInfo = false;
}
