/*
 * ScriptableObject asset holding one array of TowerData rows, empty by default.
 */
using UnityEngine;

public class TowerDataBase : ScriptableObject
{
	public TowerData[] _dataTable = new TowerData[0];
}
