/*
 * ScriptableObject asset holding one array of LevelData rows, empty by default.
 */
using UnityEngine;

public class LevelDataBase : ScriptableObject
{
	public LevelData[] _dataTable = new LevelData[0];
}
