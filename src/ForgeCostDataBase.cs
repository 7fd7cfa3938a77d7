/*
 * ScriptableObject asset holding one array of ForgeCostData rows, empty by default.
 */
using UnityEngine;

public class ForgeCostDataBase : ScriptableObject
{
	public ForgeCostData[] _dataTable = new ForgeCostData[0];
}
