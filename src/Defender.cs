/*
 * Armor that rebuilds its attribute totals on each AddToTarget call and adds them, with its base
 * defence, into the wearer's totals.
 */
using UnityEngine;

//玩家专属防具
public class Defender : EquipBase
{
    protected override void Awake()
    {
        base.Awake();
        ObjectType = EW_OBJECT_TYPE.OBJ_ARMOR;
    }
    public override void Init()
    {
        _hit_Params = new float[39];
        _baseValue = _attributeList._equipAttributes[0].HitValues;
		CountEquipParams();
    }

    public override void AddToTarget(ref float[] target, ref float baseDefence)
    {
        // _hit_Params is rebuilt on every call, so repeated calls never double-count it.
        Init();
        for (int i = 0; i < 39; i++)
        {
            target[i] += _hit_Params[i];
        }
        baseDefence = baseDefence + BaseValue;
    }
}
