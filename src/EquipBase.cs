/*
 * Shared base for equipment that holds the owner, base damage and defence types, a base value and
 * the attribute list, and sums that list into _hit_Params for subclasses to apply.
 */
using UnityEngine;

//玩家通用武器装备
public class EquipBase : IObjectEW
{
    protected float[] _hit_Params;//装备槽附加值 就是额外增加的数值在这里	
	protected ActionController _owner;//拥有者

	public EW_HIT_DAMAGE_TYPE _baseDamageType;//基础伤害类型
	public EW_HIT_DEFENCE_TYPE _baseDefenceType;//基础防御类型
	public float _baseValue;//基础值
	
	public EquipAttList _attributeList;

	public ActionController Owner
	{
		set { _owner = value; }
		get { return _owner; }
	}
	public float BaseValue
	{
		set { _baseValue = value; }
		get { return _baseValue; }
	}
	
	public float[] Hit_Params_equip
	{
		get { return _hit_Params; }
	}
	public virtual void Init()
	{
	
	}

	protected void CountEquipParams()
	{
		for(int i=0; i< _attributeList._equipAttributes.Length; i++)
		{
			// Each attribute's enum value is used as the slot index, so _hit_Params must be
			// allocated first and large enough for every value used. Entries with the same
			// parameter add together: 5 and 3 give 8.
			Hit_Params_equip[(int)(_attributeList._equipAttributes[i].HitParames)] += _attributeList._equipAttributes[i].HitValues;
		}
	}
	
	public virtual void AddToTarget(ref float[] target, ref float baseValue)
	{
	}
  
}
