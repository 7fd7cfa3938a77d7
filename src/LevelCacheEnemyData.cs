/// <summary>
/// Which enemy prefabs a level keeps cached: all, or those named.
/// </summary>
[System.Serializable]
public class LevelCacheEnemyData
{
	public bool _cacheAll;
	public string[] _cacheEnemyPrefabNameGroup = new string[0];
}
