/*
 * ScriptableObject asset holding one array of ForgeSuccessAddCostData rows, empty by default.
 */
using UnityEngine;

public class ForgeSuccessAddCostDataBase : ScriptableObject
{
	public ForgeSuccessAddCostData[] _dataTable = new ForgeSuccessAddCostData[0];
}
