/// <summary>
/// Upgrade _index (from 1) of one skill route, e.g. "dash_damage", and what it costs.
/// </summary>
[System.Serializable]
public class SkillUpgradeData
{
	public string _attributeId;
	public int _index;
	public int _levelLock;
	public int _costSc;
	public int _costHc;
	public int _costSpecialHc;
	public string _descriptionStrId;
}
