/// <summary>
/// The level that the next fight loads and its maps in order.
/// </summary>
public class CombatConfig
{
	public LevelData _level;
	public MapData[] _map;
}
