/// <summary>
/// Finds the forge cost of an item; null when the table has no row for it.
/// </summary>
public class EquipmentUpdateCostDataBase
{
	EquipmentUpdateCostDataList _list;

	public EquipmentUpdateCostDataBase(EquipmentUpdateCostDataList list)
	{
		_list = list;
	}

	public Cost GetCostData(int level, int rareColor, int forgedTime)
	{
		foreach (EquipmentUpdateCostData data in _list._dataTable)
		{
			if (data._level == level && data._rareColor == rareColor && data._forgedTime == forgedTime)
			{
				return data._cost;
			}
		}
		return null;
	}
}
