/*
 * Drives a hold-to-charge skill. While the charge button is held, the charge time grows and is
 * mapped onto charging levels through _holdTimeThresholdMS. Releasing spends rage, starts the
 * cooldown and plays the release animation, after which FireBullet shoots the bullet chosen for
 * the level reached. Awake sizes the per-level arrays and then loads upgrade levels from the
 * player profile, so the threshold array must be set before Awake runs. Update runs the cooldown
 * and its on-screen counter only for the locally owned character.
 */
using System;
using UnityEngine;

/// <summary>
/// The upgrade rows are picked by using the level directly as the array index; _skill_attr_lv is
/// never read.
/// </summary>
[System.Serializable]
public class ChargeSkillUpgradeData_Damage
{
    public int _skill_attr_lv;
    public float _bulletDamageScale;
}

[System.Serializable]
public class ChargeSkillUpgradeData_RageCost
{
    public int _skill_attr_lv;
    public float _rage;
}

[System.Serializable]
public class ChargeSkillUpgradeData_Special
{
    public int _skill_attr_lv;
    public int[] _btIdxChargingLv;
    public float _bulletDamageTune;
    public int _cdTime;
    public int[] _holdTimeMS;
	public int _releaseAnimID;
}

public class ChargeSkillUpgradeDataList : ScriptableObject
{
    public ChargeSkillUpgradeData_Damage[] _chargeDamage;
    public ChargeSkillUpgradeData_RageCost[] _chargeRage;
    public ChargeSkillUpgradeData_Special[] _chargeSpecial;
}

[System.Serializable]
public class ChargeBase : IObjectEW
{
    public ActionController _owner;
    float[] _hit_Params;

    public string[] _aniClipName = null;
    /// <summary>
    /// Damage scale from the damage upgrade row; also a factor in _bulletDamageScale.
    /// </summary>
    protected float _paramsScale = 0f;
    public int[] _aniCode = null;
	
	public float _fireRange = 0;

    public Material _bladeSlide;

	/// <summary>
	/// Invulnerability seconds per charge step, indexed by the step's numeric value whenever a step
	/// starts.
	/// </summary>
	public float[] _godTime;
	float _currentGodTimer;

    public GameObject[] _hitEffect;

    public float _chargeCoolDownTime;
    float _chargeCDTimeRemaining;


    public string[] _chargingEffectNames;
    public string[] _chargeHitSoundNames;
    public string[] _chargeHitCameras;

    int _currentDamageLvl = 0;
    int _currentRageLvl = 0;
    int _currentSpecialLvl = 0;

    EW_CHARGE_ACTION _chargeStep;

    public int[] _holdTimeThresholdMS = null;
    /// <summary>
    /// Milliseconds the charge button has been held; summed from frame times in UpdateLogic and
    /// reset by ResetAllAttack.
    /// </summary>
    int _chargingTimeMS = 0;
    /// <summary>
    /// Level 0 means no threshold has been reached; level n means threshold n-1 was reached.
    /// </summary>
    short _chargingLv = 0;
    /// <summary>
    /// The level whose sound and camera cue last played, so OnChargeLvUp cues each level once.
    /// </summary>
    short _lastChargingLv = 0;

    bool[] _shakeCameraEnabled;
    public DamageSetEnabled[] _damageSetEnabled;

    float _rageCost = 0f;

	int _releaseAnimID;
	
    public BulletArray _bulletArray;

    /// <summary>
    /// Bullet index per charging level, filled from the special upgrade row; level n uses entry
    /// n-1.
    /// </summary>
    int[] _bulletIdxLvArr;
    float _bulletDamageScale;

    public ChargeSkillUpgradeDataList _upgradeDataList;

    public float ChargeCDTimeRemaining
    {
        get { return _chargeCDTimeRemaining; }
    }

    public int CurrentDamageLvl
    {
        get { return _currentDamageLvl; }
    }

    public int CurrentRageLvl
    {
        get { return _currentRageLvl; }
    }

    public int CurrentSpecialLvl
    {
        get { return _currentSpecialLvl; }
    }

    public EW_CHARGE_ACTION CurrentChargeStep
    {
        get { return _chargeStep; }
    }

    public short CurrentChargingLv
    {
        get { return _chargingLv; }
        set { _chargingLv = value; }
    }

    public bool[] ShakeCameraEnabled
    {
        get { return _shakeCameraEnabled; }
        set { _shakeCameraEnabled = value; }
    }

    /// <summary>
    /// Levels from 1 up to one below the array length read their own damage set; level 0 and any
    /// higher level fall back to 2.
    /// </summary>
    public int DamageSet
    {
        get
        {
            if (CurrentChargingLv < _damageSetEnabled.Length && CurrentChargingLv >= 1)
                return _damageSetEnabled[CurrentChargingLv]._damageSet;
            else
                return 2;
        }
    }

    public string AniName
    {
        get { return _aniClipName[AniCodeIdx]; }
    }

    /// <summary>
    /// A release at charging level 2 or higher uses the upgrade's release animation index instead
    /// of the RELEASE step's own index.
    /// </summary>
    public int AniCodeIdx
    {
        get
        {
            if (_chargeStep == EW_CHARGE_ACTION.RELEASE && _chargingLv > 1)
            {
                return _releaseAnimID;
            }
            return ((int)_chargeStep);
        }
    }

    public float CurrentDamageScale
    {
        get { return _paramsScale; }
    }

    public float CurrentRageCost
    {
        get { return _rageCost; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (_damageSetEnabled != null)
        {
            for (int i = 0; i < _damageSetEnabled.Length; ++i)
            {
                _damageSetEnabled[i].UpdateDamageSet();
            }
        }
        ObjectType = EW_OBJECT_TYPE.OBJ_SKILL;

        // Both arrays hold one entry per charging level.
        _bulletIdxLvArr = new int[_holdTimeThresholdMS.Length];
        _shakeCameraEnabled = new bool[_holdTimeThresholdMS.Length];

        SetSkillData();
    }

    void OnDestory()
    {
        _bulletIdxLvArr = null;
        _shakeCameraEnabled = null;
    }

    void Update()
    {
        if (!_owner.IsMine)
        {
            return;
        }

        // Counts down only while more than one frame's time is left, then snaps to zero. The label
        // shows the truncated seconds plus one, so 2.3 s reads "3".
        if (_chargeCDTimeRemaining > Time.deltaTime)
        {
            _chargeCDTimeRemaining -= Time.deltaTime;
            CombatController.Instance._buttonInput._chargeCDTime.Text = ((int)_chargeCDTimeRemaining + 1).ToString();
            CombatController.Instance._buttonInput._chargeCDMask.renderer.enabled = true;
        }
        else
        {
            _chargeCDTimeRemaining = 0;
            if (CombatController.Instance._buttonInput._chargeCDTime.Text.Length > 0)
            {
                CombatController.Instance._buttonInput._chargeCDTime.Text = string.Empty;
            }
            CombatController.Instance._buttonInput._chargeCDMask.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Zeroes the charge time and levels, and re-enables camera shake for every level.
    /// </summary>
    public void ResetAllAttack()
    {
        _chargingTimeMS = 0;
        _chargingLv = 0;
        _lastChargingLv = 0;
        for (int i = 0; i < _shakeCameraEnabled.Length; ++i)
        {
            _shakeCameraEnabled[i] = true;
        }
    }

    /// <summary>
    /// Animation codes are built once and each is set to play once; if none exist and no viewer is
    /// given, nothing is registered.
    /// </summary>
    public void InitStateAni(ref EW_State_code[] stateCode, ref AnimationViewer aniViewer)
    {
        int stateCodeIdx = (int)EW_STATE_LIST.STATE_CHARGING;
        if (_aniCode != null && _aniCode.Length != 0)
        {
            stateCode[stateCodeIdx].code = _aniCode;
        }
        else if (aniViewer != null)
        {
            _aniCode = new int[_aniClipName.Length];

            for (int i = 0; i < _aniCode.Length; ++i)
            {
                _aniCode[i] = aniViewer.GetAniCode(_aniClipName[i]);
                aniViewer.SetAniLoop(_aniCode[i], WrapMode.Once);
            }

            stateCode[stateCodeIdx].code = _aniCode;
        }
        _aniViewer = aniViewer;
    }

    /// <summary>
    /// Usable only with enough rage for the current cost and no cooldown left.
    /// </summary>
    public bool IsEnabled()
    {
        float pCost = 0;
        if (!HasEnoughPower(_chargeStep, out pCost) || ChargeCDTimeRemaining > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false when the level has not changed since the last cue. Otherwise it plays entry
    /// level-1 of the sound and camera lists, skipping a list that is empty.
    /// </summary>
    public bool OnChargeLvUp()
    {
        if (_lastChargingLv == _chargingLv)
        {
            return false;
        }
        if (_chargeHitSoundNames.Length > 0)
        {
            SoundManager.Instance.PlaySoundEffect(_chargeHitSoundNames[_chargingLv - 1]);
        }
        if (_chargeHitCameras.Length > 0)
        {
            CameraController.Inst().SetCameraAnimationByName(_chargeHitCameras[_chargingLv - 1]);
        }
        _lastChargingLv = _chargingLv;

        return true;
    }

    /// <summary>
    /// Every step change also reloads the invulnerability timer from _godTime for the new step.
    /// </summary>
    public virtual void ChangeStep(EW_CHARGE_ACTION eca)
    {
        _chargeStep = eca;

        if (_chargeStep == EW_CHARGE_ACTION.PREPARE)
        {
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND_ROTATE);
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND);
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_PERFECT_DEF);
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_SUPERARMOR);
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_BLOCK_AWAY);

            _aniViewer.OnChangeState(_aniCode[AniCodeIdx]);

        }
        else if (_chargeStep == EW_CHARGE_ACTION.CHARGING)
        {
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND);
            _owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_SUPERARMOR);

            SoundManager.Instance.PlaySoundEffect("charging_loop", true);
            CameraController.Inst().StopPreserveEffect();
            CameraController.Inst().StartPreserveEffect();

            // Thresholds are scanned from the highest down, and the first one reached sets the
            // level. With thresholds 500, 1500 and 3000 ms and 1600 ms held, index 2 fails and
            // index 1 gives level 2. Once the level equals the threshold count, it no longer
            // changes.
            int chargingLvLen = _holdTimeThresholdMS.Length;
            for (int thresholdIdx = chargingLvLen - 1; thresholdIdx >= 0; --thresholdIdx)
            {
                if (_chargingTimeMS >= _holdTimeThresholdMS[thresholdIdx]
                    && _chargingLv < _holdTimeThresholdMS.Length)
                {
                    _chargingLv = (short)(thresholdIdx + 1);
                    OnChargeLvUp();
                    break;
                }
            }
            // Effects 0 through the current level are kept running, so _chargingEffectNames needs
            // one more entry than there are levels. Effects already playing are left alone,
            // because this step is re-entered repeatedly while charging. Players play them through
            // PlayerWarrior, and other owners through their particle list.
            for (int i = 0; i <= CurrentChargingLv; ++i)
            {
                bool isPlaying = _owner.AniViewer._particleListArray.IsParticlePlaying(_chargingEffectNames[i]);
                if (isPlaying)
                {
                    continue;
                }
                if (_owner.ObjectType == EW_OBJECT_TYPE.OBJ_PLAYER)
                {
                    PlayerWarrior player = (PlayerWarrior)_owner;
                    player.PlayEffect(_chargingEffectNames[i]);
                }
                else
                {
                    _owner.AniViewer._particleListArray.PlayParticle(_chargingEffectNames[i]);
                }
            }
            _aniViewer.OnChangeState(_aniCode[AniCodeIdx]);
        }
        else if (_chargeStep == EW_CHARGE_ACTION.RELEASE)
        {
            // Rage is spent unless one of the three free-cost flags is set.
            if (!_owner.HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_CLEAR_CHARGE_CD) &&
                !_owner.HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_BULLET_COST_FREE) &&
                !_owner.HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_ALL_COST_FREE))
            {
                _owner.PowerPoint -= CurrentRageCost;
            }

            _chargeCDTimeRemaining = _chargeCoolDownTime;
            CameraController.Inst().StopPreserveEffect();
            SoundManager.Instance.StopSoundEffect("charging_loop");
            StopAllChargingParticleEffect();

            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND);
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_SUPERARMOR);
            _aniViewer.OnChangeState(_aniCode[AniCodeIdx]);
        }
		
		_currentGodTimer = _godTime[(int)_chargeStep];
    }

    public void StopAllChargingParticleEffect()
    {
        for (int i = 0; i <= CurrentChargingLv; ++i)
        {
            _owner.AniViewer._particleListArray.StopParticle(_chargingEffectNames[i]);
        }
    }

    /// <summary>
    /// The invulnerability flag is cleared once the timer runs out, and again on every later frame.
    /// </summary>
    public virtual void UpdateLogic()
    {
		if(_currentGodTimer > Time.deltaTime)
		{
			_currentGodTimer -= Time.deltaTime;
		}
		else
		{
			_currentGodTimer = 0;
			_owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND);
		}
		
        switch (_chargeStep)
        {
            case EW_CHARGE_ACTION.PREPARE:
            case EW_CHARGE_ACTION.CHARGING:
                // While the button is held, time accumulates, and each time the current animation
                // ends the CHARGING step is re-entered, which re-evaluates the level. Letting go
                // in either PREPARE or CHARGING releases at once.
                if (_owner.ChargeIsPress)
                {
                    _chargingTimeMS += (int)(Time.deltaTime * 1000f);
                    if (_aniViewer.AllOver())
                    {
                        _chargeStep = EW_CHARGE_ACTION.CHARGING;
                        ChangeStep(_chargeStep);
                    }
                }
                else
                {
                    _chargeStep = EW_CHARGE_ACTION.RELEASE;
                    ChangeStep(_chargeStep);
                }
                break;
				
            case EW_CHARGE_ACTION.RELEASE:
                if (_aniViewer.AllOver())
                {
                    _owner.ConsiderNextState(EW_STATE_LIST.STATE_IDLE, _aniViewer.AllOver());
                }
                break;
            default:
                break;
        }
    }

    public void FireCapsuleDamage(Vector3 target, Attacker attacker)
    {
		AttackRegionSys.FireCapsuleDamage( _fireRange, attacker._skillFireTransform.position, attacker, 
		                                                CombatController.Instance.Enemys, 
		                                                EW_OBJECT_TYPE.OBJ_ENEMY, 
		                                                360);
    }

    /// <summary>
    /// Does nothing below level 1. For an emitter entry, the emitter entry first receives the
    /// emitter's fire interval, then the emitter's bullet is fired with that entry passed along.
    /// Otherwise the entry itself is fired. In both cases the fired bullet info receives
    /// _bulletDamageScale first.
    /// </summary>
    public virtual void FireBullet()
    {
        if (CurrentChargingLv < 1)
        {
            return;
        }
        int bulletIdx = _bulletIdxLvArr[CurrentChargingLv - 1];

        int btBackup = bulletIdx;

        bool isEmt = _bulletArray._bulletInfo[bulletIdx]._isEmitter;
        if (isEmt)
        {
            BulletInfo bt = _bulletArray._bulletInfo[btBackup];
            bulletIdx = _bulletArray._emitterInfo[bt._emitterIndex]._bulletIdx;
            bt._fireIntervalMS = _bulletArray._emitterInfo[bt._emitterIndex]._fireIntervalMS;
            _bulletArray._bulletInfo[bulletIdx]._damageTotalScale = _bulletDamageScale;
            BulletBase.FireBullet(_owner, _bulletArray._bulletInfo[bulletIdx], bt);
        }
        else
        {
            _bulletArray._bulletInfo[bulletIdx]._damageTotalScale = _bulletDamageScale;
            BulletBase.FireBullet(_owner, _bulletArray._bulletInfo[bulletIdx], null);
        }
    }

    /// <summary>
    /// The effect plays only when the particle manager returns a player.
    /// </summary>
    public void PlayHitEffect(int idx, Vector3 point)
    {
        ParticlePlayer emitter = null;
        ParticleManager.Instance.InitPlayer(_hitEffect[idx], -1, ref point, out emitter);
        if (emitter != null)
        {
            emitter.Play();
        }
    }

    /// <summary>
    /// Camera animation is allowed once any charging level is reached; param plays no part.
    /// </summary>
    public bool IsSetCameraAniEnabled(int param)
    {
        if (CurrentChargingLv == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The cost is zero under the clear-cooldown or all-cost-free flag. Otherwise the check fails
    /// only when the cost exceeds the owner's power, so equal power passes.
    /// </summary>
    bool HasEnoughPower(EW_CHARGE_ACTION eca, out float pCost)
    {
        pCost = CurrentRageCost;
        if (_owner.HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_CLEAR_CHARGE_CD) ||
            _owner.HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_ALL_COST_FREE))
        {
            pCost = 0;
        }
        if (pCost > _owner.PowerPoint)
        {
            return false;
        }
        return true;
    }

    protected void SetSkillData()
    {
        int attr_damage_lv = 0;
        int attr_rage_lv = 0;
        int attr_special_lv = 0;

        // 2:通过GameManager找到缓存起来的技能等级
        GameManager.Instance.PlayerProfile.GetSkillUpgradLevel(EW_CONST.SKILL_UPGRADE_TYPE_CHARGE, out attr_damage_lv, out attr_rage_lv, out attr_special_lv);
        // 3:调用3个纵向数据来刷参数
        SetSkillData(attr_damage_lv, attr_rage_lv, attr_special_lv);
    }

    /// <summary>
    /// Does nothing without an upgrade list. Each level indexes its own array directly, and the
    /// thresholds and bullet indices are overwritten per charging level from the special row.
    /// </summary>
    public void SetSkillData(int attr_damage_lv, int attr_rage_lv, int attr_special_lv)
    {
        if (_upgradeDataList == null)
        {
            return;
        }

        _currentDamageLvl = attr_damage_lv;
        _currentRageLvl = attr_rage_lv;
        _currentSpecialLvl = attr_special_lv;

        ChargeSkillUpgradeData_Damage[] damages = _upgradeDataList._chargeDamage;
        ChargeSkillUpgradeData_RageCost[] rages = _upgradeDataList._chargeRage;
        ChargeSkillUpgradeData_Special[] specials = _upgradeDataList._chargeSpecial;

        _paramsScale = damages[attr_damage_lv]._bulletDamageScale;
        _rageCost = rages[attr_rage_lv]._rage;

        int[] bulletIdxForChargingLv = specials[_currentSpecialLvl]._btIdxChargingLv;
        // The special row must list a bullet index and a hold time for every charging level; a
        // shorter bullet list is reported as an error.
        if (bulletIdxForChargingLv.Length < _holdTimeThresholdMS.Length)
        {
            Debug.LogError("Charge skill upgrade data is invalid, ChargeSkillUpgradeDataList -- Bt Idx Charing Lv count is less than charging level count !");
        }
        for (int i = 0; i < _holdTimeThresholdMS.Length; ++i)
        {
            _bulletIdxLvArr[i] = bulletIdxForChargingLv[i];
            _holdTimeThresholdMS[i] = specials[_currentSpecialLvl]._holdTimeMS[i];
        }
        _chargeCoolDownTime = specials[_currentSpecialLvl]._cdTime;

        // For example, a tune of 1.2 with a damage scale of 1.5 gives 1.8.
        _bulletDamageScale = specials[_currentSpecialLvl]._bulletDamageTune * _paramsScale;
		
		_releaseAnimID = specials[_currentSpecialLvl]._releaseAnimID;
    }
}
