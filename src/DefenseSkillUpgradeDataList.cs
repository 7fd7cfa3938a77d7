using UnityEngine;

/// <summary>
/// Rows are picked by using the upgrade level directly as the array index, as for the charge skill.
/// </summary>
[System.Serializable]
public class DefenseSkillUpgradeData_Damage
{
	public float _damageScale;
}

[System.Serializable]
public class DefenseSkillUpgradeData_RageCost
{
	public float _rage;
	public float _rage_recover;
}

[System.Serializable]
public class DefenseSkillUpgradeData_Special
{
	public int _clipParryClose;
	public int _clipParryProjectile;
	public int _bt_idx_close;
	public int _bt_idx_far;
	public float _bullet_damage;
}

public class DefenseSkillUpgradeDataList : ScriptableObject
{
	public DefenseSkillUpgradeData_Damage[] _defenseDamage;
	public DefenseSkillUpgradeData_RageCost[] _defenseRage;
	public DefenseSkillUpgradeData_Special[] _defenseSpecial;
}
