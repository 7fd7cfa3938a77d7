/*
 * ScriptableObject asset holding one array of SkillUpgradeData rows, empty by default.
 */
using UnityEngine;

public class SkillUpgradeDataBase : ScriptableObject
{
	public SkillUpgradeData[] _dataTable = new SkillUpgradeData[0];
}
