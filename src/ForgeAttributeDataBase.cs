/*
 * ScriptableObject asset holding one array of ForgeAttributeData rows, empty by default.
 */
using UnityEngine;

public class ForgeAttributeDataBase : ScriptableObject
{
	public ForgeAttributeData[] dataTable = new ForgeAttributeData[0];
}
