/// <summary>
/// The level being played, its endless growth and loop count (0 outside endless levels).
/// </summary>
public class CurrentLvlData
{
	public LevelData CurrentLevelData;
	public EndlessData CurrentEndlessData;
	public int CurrentLoopCount;
}
