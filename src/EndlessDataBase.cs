/*
 * ScriptableObject asset holding one array of EndlessData rows, empty by default.
 */
using UnityEngine;

public class EndlessDataBase : ScriptableObject
{
	public EndlessData[] _dataTable = new EndlessData[0];
}
