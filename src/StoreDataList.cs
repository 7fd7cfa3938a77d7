/*
 * ScriptableObject asset holding one array of StoreData offers, empty by default.
 */
using UnityEngine;

public class StoreDataList : ScriptableObject
{
	public StoreData[] _dataTable = new StoreData[0];
}
