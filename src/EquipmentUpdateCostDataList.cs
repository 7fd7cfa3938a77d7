using UnityEngine;

/// <summary>
/// The cost of forging an item of a level and rarity that was forged _forgedTime times.
/// </summary>
[System.Serializable]
public class EquipmentUpdateCostData
{
	public int _level;
	public int _rareColor;
	public int _forgedTime;
	public Cost _cost = new Cost();
}

public class EquipmentUpdateCostDataList : ScriptableObject
{
	public EquipmentUpdateCostData[] _dataTable = new EquipmentUpdateCostData[0];
}
