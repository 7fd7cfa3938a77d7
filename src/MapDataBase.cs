/*
 * ScriptableObject asset holding one array of MapData rows, empty by default.
 */
using UnityEngine;

public class MapDataBase : ScriptableObject
{
	public MapData[] _dataTable = new MapData[0];
}
