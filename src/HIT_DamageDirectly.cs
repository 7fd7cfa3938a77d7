/*
 * Hit component that carries one damage value of one damage type. SetValue stores the value,
 * GetDamage returns it and RefreshState adds it into the damage array. Its ID string is hashed
 * once in Awake and compared with a constant to decide whether it is the base damage.
 */
using UnityEngine;

//负责该物体的伤害转入
public class HIT_DamageDirectly : HIT_CoreBase
{
    public EW_HIT_DAMAGE_TYPE _damageType = EW_HIT_DAMAGE_TYPE.PHYSICAL;//伤害类型
	public string ID;
	public int _IDCode;
    public float _damage;
    public float _defence;
    public GameObject[] _hitEffect;
	
	protected override void Awake()
	{
		base.Awake();
		// ID must be set before Awake runs, because calling GetHashCode on a null string throws.
		_IDCode = ID.GetHashCode();
	}

    //是否可行
    public override void CountHit()
    {
    }

    public override void SetValue(float pValue)
    {
        _damage = pValue;
    }

    //传值
    public override float GetDamage()
    {
        return _damage;
    }

    public override EW_HIT_DAMAGE_TYPE GetDamageType()
    {
        return _damageType;
    }

    /// 为该项伤害加值
    public override void RefreshState(float[] hps, HIT_DotSys[] hdsToSelf, HIT_DotSys[] hdsToTarget, 
        float baseDamage, EW_HIT_DAMAGE_TYPE edt,
        float baseDefnece, EW_HIT_DEFENCE_TYPE eddt)
    {
        // Only hps is changed, at the slot given by the damage type's enum value, so hits of the
        // same type accumulate.
        hps[(int)_damageType] += _damage;
    }

    public override bool HasHitEffect()
    {
        return true;
    }

    //是否包含基础伤害类型
    public override bool BeBaseDamage()
    {
        if (_IDCode == EW_CONST.BASE_DAMAGE_CODE)
        {
            return true;
        }
        return false;
    }

    public override void PlayHitEffect(int idx, ref Vector3 point)
    {
        ParticlePlayer player = null;
		// idx must be a valid index into _hitEffect. The effect plays only when the manager
		// returns a player.
		ParticleManager.Instance.InitPlayer(_hitEffect[idx], -1, ref point, out player);
        if (player != null)
            player.Play(); 
    }
}
