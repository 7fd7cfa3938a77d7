/*
 * Holds an enemy's stats as a float table indexed by ATTRIBUTE_INDEX, filled from an EnemyData
 * record by setData.
 */
using UnityEngine;

public class AttributeList: ScriptableObject
{
	EnemyData _data;
	public EnemyData Data
	{
		get
		{
			return _data;
		}
	}
	
	/// <summary>
	/// Every ATTRIBUTE_INDEX value used here must be below 39. setData writes only the slots listed
	/// below and leaves the rest as they were.
	/// </summary>
	public float [] _attribute = new float [39];
		
	public void setData(EnemyData data)
	{
		_data = data;
		_attribute[(int)ATTRIBUTE_INDEX.MAX_HP] = data._hp;
		_attribute[(int)ATTRIBUTE_INDEX.MOVE_SPEED] = data._runSpeed;
		// Rates arrive as percentages and are stored as fractions, e.g. a _critRate of 25 becomes
		// 0.25; the other values are copied unchanged.
		_attribute[(int)ATTRIBUTE_INDEX.CRIT_CHANCE] = data._critRate/100.0f;
		_attribute[(int)ATTRIBUTE_INDEX.CRIT_DAMAGE] = data._critDamage/100.0f;
		_attribute[(int)ATTRIBUTE_INDEX.ATTACK_DAMAGE] = data._attack;
		_attribute[(int)ATTRIBUTE_INDEX.DEFENSE] = data._armor;
		_attribute[(int)ATTRIBUTE_INDEX.THRESHOLD] = data._threshold;
		_attribute[(int)ATTRIBUTE_INDEX.T1_RESIST] = data._posionResist;
		_attribute[(int)ATTRIBUTE_INDEX.T1_DAMAGE] = data._posionDamage;
		_attribute[(int)ATTRIBUTE_INDEX.T2_RESIST] = data._thunderResist;
		_attribute[(int)ATTRIBUTE_INDEX.T2_DAMAGE] = data._thunderDamage;
		_attribute[(int)ATTRIBUTE_INDEX.T3_RESIST] = data._iceResist;
		_attribute[(int)ATTRIBUTE_INDEX.T3_DAMAGE] = data._iceDamage;
		_attribute[(int)ATTRIBUTE_INDEX.T4_RESIST] = data._fireResist;
		_attribute[(int)ATTRIBUTE_INDEX.T4_DAMAGE] = data._fireDamage;
	}
}
