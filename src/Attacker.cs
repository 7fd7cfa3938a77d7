/*
 * Weapon equipment that turns its attribute list into hit parameters and computes the damage of
 * each hit. Init rebuilds the parameters from the first attribute, which holds the base damage
 * value and its damage type, and from the attributes after it. AddToTarget then merges those
 * parameters into a caller's array, but only for main and secondary weapons. CountHit sums damage
 * per type against the target's defences, picks the reported damage type at random, rolls a
 * critical hit and applies the owner's damage scale. HitPlayer triggers at most one
 * damage-over-time effect, and PlayHitEffect and PlayHitSFX play the camera, particle and sound
 * feedback.
 */
using UnityEngine;

public class Attacker : EquipBase
{
    /// <summary>
    /// Filled in Awake with every HIT_CoreBase component on this same object.
    /// </summary>
    private HIT_CoreBase[] _hit_CoreBase;

    private EW_HIT_TYPE _hitType;

    public Transform _skillFireTransform;
    public Transform _defenceRecoilTransform;

    public string _hitSound;
    public string _criticleHitSound;
    public float _hitEffectTime;

    public GameObject _hitObject;

    public BladeSlide _weaponTrail;

    public EW_WEAPON_TYPE _weaponType;

    private bool _inAttack=false;
    /// <summary>
    /// Multiplier that CountHit applies to owner damage types other than the weapon's base damage
    /// type.
    /// </summary>
    [HideInInspector]
    public float _baseDamageScale=1;

    public int _attackID;

    /// <summary>
    /// When set, every attribute after the first counts at half strength through ParamScaleMagic.
    /// </summary>
    public bool _isSingle=false;

    /// <summary>
    /// Scale on the primary attribute; it is 1 whether or not _isSingle is set.
    /// </summary>
    public float ParamScaleMain
    {
        get
        {
            if(_isSingle)
            {
                return 1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Scale on every attribute after the first: 0.5 for a single weapon, 1 otherwise.
    /// </summary>
    public float ParamScaleMagic
    {
        get
        {
            if(_isSingle)
            {
                return 0.5f;
            }
            return 1;
        }
    }

    public EW_WEAPON_TYPE WeaponType
    {
        get { return _weaponType; }
        set { _weaponType = value; }
    }
    
    public bool InAttack
    {
        get { return _inAttack; }
        set { _inAttack = value; }
    }

    public EW_HIT_TYPE HitType
    {
        get { return _hitType; }
        set { _hitType = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        ObjectType = EW_OBJECT_TYPE.OBJ_ATTACK;

        _hit_CoreBase = gameObject.GetComponents<HIT_CoreBase>();
        // GetComponentInChildren also searches this object, and its result replaces any trail
        // assigned in the inspector.
        _weaponTrail = gameObject.GetComponentInChildren<BladeSlide>();
    }

    public override void Init()
    {
        // A fresh 39-slot array is made on each call, so repeated Init calls do not pile values up
        // in _hit_Params; AddToTarget reads these same 39 slots.
        _hit_Params = new float[39];

        GetBaseDamage();
        CountWeaponParams();

        _inAttack = false;
    }

    void GetBaseDamage()
    {
        // Example: HitValues 40 gives _baseValue 40, because ParamScaleMain is 1.
        _baseValue = _attributeList._equipAttributes[0].HitValues * ParamScaleMain;
        _baseDamageType = (EW_HIT_DAMAGE_TYPE)(_attributeList._equipAttributes[0].HitParames);
    }

    /// <summary>
    /// MAX matches any weapon, and DOUBLE matches either a main or a secondary weapon; any other
    /// request needs an exact type match.
    /// </summary>
    public bool CanHit(EW_WEAPON_TYPE weaponType)
    {
        if(weaponType == WeaponType || weaponType == EW_WEAPON_TYPE.MAX
            || ((weaponType == EW_WEAPON_TYPE.DOUBLE) && (WeaponType == EW_WEAPON_TYPE.WEAPON_MAIN || WeaponType == EW_WEAPON_TYPE.WEAPON_SECONDARY)))
        {
            return true;
        }
        return false;
    }

    public override void AddToTarget(ref float[] target, ref float baseValue)
    {
        // Init runs first, so the added values always reflect the current attribute list.
        Init();

        if(WeaponType == EW_WEAPON_TYPE.WEAPON_MAIN || WeaponType == EW_WEAPON_TYPE.WEAPON_SECONDARY)
        {
            for(int i = 0; i < 39; i++)
            {
                target[i] += _hit_Params[i];
            }
        }
    }

    /// <summary>
    /// Damage is summed per damage type, then floored at 1, then possibly raised by a critical
    /// roll, and finally multiplied by the owner's DAMAGE_SCALE parameter.
    /// </summary>
    public void CountHit(ActionController ac, int damageSet, out float damageTotal, out bool beCriticalHit, out EW_HIT_DAMAGE_TYPE ehdt)
    {
        float damageCurrent = 0.0f;

        beCriticalHit = false;

        string debugStr = string.Empty;

        if (!CheatManager._disableHitInfo)
        {
            debugStr += "-----------------------------------------------------------------------\n";
            debugStr += "Begin to count Damage per Hit\n";
            debugStr += "Attack Target: " + _owner.thisObject.name + "\n";
            debugStr += "Hurt Target: " + ac.thisObject.name + "\n";
        }

        int i = 0;

        // Highest random draw so far; starting at -1 lets the first type with positive damage win
        // its draw.
        int atk_high = -1;

        // Stays the weapon's base type if no selected type deals positive damage before defence is
        // subtracted.
        ehdt = _baseDamageType;

        for (i = 0; i < EW_CONST.EW_HIT_DAMAGE_SET.Length; i++)
        {
            // Utils.HasFlag tests i + 1 against damageSet to decide whether damage type i takes
            // part in this hit.
            if(Utils.HasFlag(i + 1, damageSet))
            {
                int atk_pType = (int)EW_CONST.EW_HIT_DAMAGE_SET[i];
                int def_pType = (int)EW_CONST.EW_HIT_DEFENCE_SET[i];

                float damageValue;

                // Example: the base type with _baseValue 50 and an additive 10 gives 60; against
                // defence 20 and DAMAGE_SCALE 1.5, this type adds (60 - 20) * 1.5 = 60.
                if(EW_CONST.EW_HIT_DAMAGE_SET[i] == _baseDamageType)
                {
                    damageValue = _baseValue + _owner.Hit_Params_add[atk_pType];
                }
                else
                {
                    damageValue = _owner.Hit_Params[atk_pType] * _baseDamageScale + _owner.Hit_Params_add[atk_pType];
                }

                if (damageValue > 0)
                {
                    // Unity's integer Random.Range excludes the upper bound, so draws run from 0
                    // to 99; ties keep the earlier type because the comparison is strict.
                    int currentHigh = Random.Range(0, 100);

                    if (currentHigh > atk_high)
                    {
                        ehdt = EW_CONST.EW_HIT_DAMAGE_SET[i];

                        atk_high = currentHigh;
                    }
                }

                damageValue -= ac.Hit_Params[def_pType];
                
                // Defence larger than the attack yields zero for this type, never negative damage.
                if (damageValue <= 0)
                {
                    damageValue = 0;
                }

                damageValue *= EW_CONST.DAMAGE_SCALE[i];
                
                damageCurrent += damageValue;

                if (!CheatManager._disableHitInfo && damageValue > 0.01f)
                {
                    debugStr += EW_CONST.EW_HIT_DAMAGE_SET[i].ToString() + " Damage hurt (add) = " + damageValue + "\n";
                    debugStr += "++++++++++++++++++++++++++++++++++++\n";
                }
            }
        }

        // Every hit deals at least 1 before critical hits and scaling, even when defence absorbs
        // every type.
        if (damageCurrent < 1)
        {
            damageCurrent = 1;
        }

        float rate = Random.Range(0, 1f);

        // Only the local player's weapon adds the combo bonuses to critical chance and critical
        // damage.
        if(!Owner.IsPlayerSelf)
        {
            if (rate < _owner.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE])
            {
                // Critical damage is a fractional bonus: 100 damage with CRITICAL_STRIKE_DAMAGE
                // 0.5 becomes 150.
                damageCurrent += damageCurrent * _owner.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE];
                beCriticalHit = true;

                debugStr += "this is a critical hit, daamge = " + damageCurrent + "\n";
            }
        }
        else
        {
            if (rate < (_owner.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE] + ComboCounter.Instance.CurrentCriChaIncrease))
            {
                damageCurrent += damageCurrent * (_owner.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE] + ComboCounter.Instance.CurrentCriDamIncrease);
                beCriticalHit = true;

                debugStr += "this is a critical hit, daamge = " + damageCurrent + "\n";
            }
        }

        damageTotal = damageCurrent * _owner.Hit_Params[(int)EW_HIT_PARAMS.DAMAGE_SCALE];

        if (!CheatManager._disableHitInfo)
        {
            debugStr += "Final damage before scale= " + damageCurrent + "\n";
            debugStr += "Final damage= " + damageTotal + "\n";
            debugStr += "End to count Damage per Hit\n";

            debugStr += ac.thisObject.name + " current hp befor hit = " + ac.HitPoint + "\n";
            debugStr += "-----------------------------------------------------------------------\n\n";
            Debug.Log(debugStr);
        }

        // PowerUp replaces the computed result with the target's HP parameter plus 10.
        if (_owner.HasActionSwitchFlag(ActionSwitchFlag.PowerUp))
        {
            damageTotal = ac.Hit_Params[(int)EW_HIT_PARAMS.HP] + 10;
        }
    }

    public delegate void DotHandle(EW_HIT_DOT_TYPE_SET dotType, float p1, float p2);

    /// <summary>
    /// Checks the damage-over-time types in EW_HIT_DOT_SET order and fires the callback for the
    /// first one whose owner parameter exceeds 1, passing that parameter and its paired value. The
    /// combo count rises whether or not a callback fired.
    /// </summary>
    public void HitPlayer(ActionController ac, DotHandle dotSH)
    {
        float p1 = 0, p2 = 0;

        for (int i = 0; i < EW_CONST.EW_HIT_DOT_SET.Length; i++)
        {
            int pType = (int)EW_CONST.EW_HIT_DOT_SET[i];
            int pValueTypeKey = (int)EW_CONST.EW_HIT_DOT_VALUE_SET[i];

            if (_owner.Hit_Params[pType] > 1)
            {
                p1 = _owner.Hit_Params[pType];
                p2 = _owner.Hit_Params[pValueTypeKey];

                if (dotSH != null) dotSH(EW_CONST.EW_HIT_DOT_SET[i], p1, p2);

                break;
            }
        }

        _owner.AddComboCount();
    }

    void UpdateDotSys()
    {
        for (int i = 0; i < _hit_CoreBase.Length; i++)
        {
        }
    }

    void CountWeaponParams()
    {
        // The first attribute counts at full scale; the attributes after it use ParamScaleMagic.
        Hit_Params_equip[(int)_attributeList._equipAttributes[0].HitParames] += _attributeList._equipAttributes[0].HitValues * ParamScaleMain;

        for (int i = 1; i < _attributeList._equipAttributes.Length; i++)
        {
            // Critical chance and critical damage are given in percent: a value of 25 adds 0.25,
            // or 0.125 when _isSingle is set.
            if (_attributeList._equipAttributes[i].HitParames == EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE ||
                _attributeList._equipAttributes[i].HitParames == EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE)
            {
                Hit_Params_equip[(int)_attributeList._equipAttributes[i].HitParames] += (_attributeList._equipAttributes[i].HitValues / 100f) * ParamScaleMagic;
            }
            else
            {
                Hit_Params_equip[(int)_attributeList._equipAttributes[i].HitParames] += _attributeList._equipAttributes[i].HitValues * ParamScaleMagic;
            }
        }
    }

    public void PlayHitSFX(bool isCriticalHit)
    {
        // An empty sound name skips playback; both sound strings must be non-null because Length
        // is read.
        if (isCriticalHit)
        {
            if (_criticleHitSound.Length != 0)
            {
                SoundManager.Instance.PlaySoundEffect(_criticleHitSound);
            }
        }
        else
        {
            if (_hitSound.Length != 0)
            {
                SoundManager.Instance.PlaySoundEffect(_hitSound);
            }
        }
    }

    void Update()
    {
    }

    public void PlayHitEffect(EW_OBJECT_TYPE objT, ref Vector3 point, bool isCriticalHit, EW_HIT_DAMAGE_TYPE ehdt)
    {
        // Critical hits on enemies or players start camera animation 0; the critical bar shows
        // only when this weapon's owner is the local one and the target is an enemy.
        if (objT == EW_OBJECT_TYPE.OBJ_ENEMY || objT == EW_OBJECT_TYPE.OBJ_PLAYER)
        {
            if (isCriticalHit)
            {
                CameraController.Inst().SetCameraAnimation(0);

                if (objT == EW_OBJECT_TYPE.OBJ_ENEMY)
                {
                    if (_owner.IsMine)
                    {
                        EZCriticalBar.Instance.Show(true);
                    }
                }
            }
        }

        CommonHitEffect.Instance.PlayHitEffect(ehdt, objT, isCriticalHit, ref point);

        // Mechanisms get the visual hit effect but no hit sound.
        if (objT == EW_OBJECT_TYPE.OBJ_MECHANISM)
        {
            return;
        }

        PlayHitSFX(isCriticalHit);
    }
}
