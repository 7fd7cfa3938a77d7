/*
 * ScriptableObject asset holding one array of ForgeEffectData rows, empty by default.
 */
using UnityEngine;

public class ForgeEffectDataBase : ScriptableObject
{
	public ForgeEffectData[] _dataTable = new ForgeEffectData[0];
}
