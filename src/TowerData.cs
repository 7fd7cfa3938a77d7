/// <summary>
/// Serializable row with an id, a name, an index and a dungeon flag.
/// </summary>
[System.Serializable]
public class TowerData
{
	public string _towerId;
	public string _towerName;
	public int _index;
	public bool _isDungeon;
}
