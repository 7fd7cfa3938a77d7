/// <summary>
/// One floor of a tower. _mapGroup lists its maps in order; _difficulty is "Normal", "Endless" or "Tutorial".
/// </summary>
[System.Serializable]
public class LevelData
{
	public string _levelId;
	public string _towerId;
	public string _towerName;
	public string _name;
	public string _difficulty;
	public int _floor_Id;
	public string[] _mapGroup = new string[0];
	public int _timeGoal;
	public int _reward;
	public string recommendWeaponStoreId;
}
