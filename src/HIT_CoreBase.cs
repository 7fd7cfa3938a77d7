/*
 * Default hit component whose virtuals report no damage, no base damage, no hit effect and a
 * physical damage type, so a subclass overrides only what it uses. Awake tags the object as a hit
 * core.
 */
using UnityEngine;

//HIT基类
public class HIT_CoreBase : IObjectEW
{
    protected override void Awake()
    {
        base.Awake();
        ObjectType = EW_OBJECT_TYPE.OBJ_HIT_CORE;
    }
    //是否包含基础伤害类型
    public virtual bool BeBaseDamage()
    {
        // A subclass returns true when it carries the base damage; HIT_DamageDirectly decides this
        // by comparing its ID hash.
        return false;
    }
    //计算命中
    public virtual void CountHit()
    {
    }
    //设置值
    public virtual void SetValue(float pValue)
    {
    }
    //获取伤害
    public virtual float GetDamage()
    {
        return 0f;
    }
    //将持续起作用的算进去
    public virtual float GetDot(HIT_DotSys[] hds)
    {
        return 0f;
    }
    
    //将持续起作用的算进去
    public virtual void GetDot(ref HIT_DotSys hds)
    {
    }

    /// 将伤害的值加到各自对应的容器中
    public virtual void RefreshState(float[] hps, HIT_DotSys[] hdsToSelf, HIT_DotSys[] hdsToTarget,
       float baseDamage, EW_HIT_DAMAGE_TYPE edt,
       float baseDefnece, EW_HIT_DEFENCE_TYPE eddt)
    {
    }

    //是否有碰撞效果
    public virtual bool HasHitEffect()
    {
        return false;
    }

    public virtual void PlayHitEffect(int idx, ref Vector3 point)
    {
    }

    /// 返回伤害类型
    public virtual EW_HIT_DAMAGE_TYPE GetDamageType()
    {
        return EW_HIT_DAMAGE_TYPE.PHYSICAL;
    }
}
