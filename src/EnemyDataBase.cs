/*
 * ScriptableObject asset holding one array of EnemyData rows, empty by default.
 */
using UnityEngine;

public class EnemyDataBase : ScriptableObject
{
	public EnemyData[] _dataTable = new EnemyData[0];
}
