/*
 * ScriptableObject asset holding one array of ItemData entries, empty by default.
 */
using UnityEngine;

public class ItemDataList : ScriptableObject
{
	public ItemData[] Items = new ItemData[0];
}
