/*
 * Runs an automatic guard state machine for a character. The owner calls CanBlock to decide
 * whether an incoming hit is guarded, and Onblock records the hit direction. UpdateLogic then
 * turns that pending block into a recoil or, after enough blocks, into a counter attack that deals
 * area damage around the owner. ChangeStep is the single place where steps begin; it sets or
 * clears the owner's action switch flags, the defense damage scale and the animation for the new
 * step. InitStateAni must run before any step that plays an animation, because it fills the
 * animation codes and the viewer that ChangeStep uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutoDefense : DefenseBase
{
    /// <summary>
    /// Clip names indexed by the numeric value of each defense step; after InitStateAni, entry 1
    /// loops and all others play once.
    /// </summary>
    public string[] _aniClipName = new string[9];
    public int _attackReceivedMax;
    public float _damageScale;
    public float _parryTimeMax;
    public int _parryChance;
    /// <summary>
    /// Seconds left in the guard window; refilled to _parryTimeMax on entering READY and extended
    /// by FireParryDefence.
    /// </summary>
    protected float _parryTime;
    public float _recoilSpeed;
    public float _parryAdditionalTime;
    public float _parryAttRange;
	public float _fireRange = 10;
	public float _SpecialEffectTime = 3;
    public ActionController _owner;
    /// <summary>
    /// Animation codes built once from _aniClipName and indexed by the defense step's numeric value
    /// through GetCodeIdx.
    /// </summary>
    private int[] _aniCode;
    public GameObject _recoilEffect;
    public GameObject _parryAttEffect;
    /// <summary>
    /// Set by BlockTarget for a force-back hit, so the next entry into READY jumps straight to the
    /// counter attack.
    /// </summary>
    protected bool _parryDirectly;
    /// <summary>
    /// Number of blocks taken since the last entry into READY; compared with _attackReceivedMax in
    /// FireParryDefence.
    /// </summary>
    protected int _attackReceived;
    protected AnimationViewer _aniViewer;
	public EW_HIT_TYPE _fireRangeType;
	public Transform _fireTransform;
	
    public int AttackReceived
    {
        get
        {
            return _attackReceived;
        }
        set
        {
            _attackReceived = value;
        }
    }

	void Start()
	{
		_defenseStep = EW_DEFENCE_ACTION.DISABLE;
	}
	
    public override void AttackEnd()
    {
    }

    /// <summary>
    /// Plays at the weapon's recoil point: the parry-attack effect while in either counter-attack
    /// step, the recoil effect otherwise.
    /// </summary>
    public override void PlayEffect(Attacker weapon)
    {
        Vector3 pos = weapon._defenceRecoilTransform.position;
        if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT || _defenseStep == EW_DEFENCE_ACTION.PARRYATT1)
        {
            ParticleManager.Instance.PlayDirectly(_parryAttEffect, -1, ref pos);
        }
        else
        {
            ParticleManager.Instance.PlayDirectly(_recoilEffect, -1, ref pos);
        }
    }

    public override bool OnEnableDefense(bool df)
    {
        return false;
    }

    /// <summary>
    /// Only records the hit; the block is acted on during the next UpdateLogic. The direction is
    /// flattened to the ground plane and normalized so it can serve as a facing, and _inBlockSpeed
    /// holds its opposite.
    /// </summary>
    public override bool Onblock(ref Vector3 direction, bool isBullet)
    {
        _inBlock = true;
        _inBlockBullet = isBullet;
        _inBlockDirection = direction;
        _inBlockDirection.y = 0;
        _inBlockDirection.Normalize();
       _inBlockSpeed = -_inBlockDirection;
        return true;
    }

    public override void FireBullet()
    {
    }

    private int GetCodeIdx(EW_DEFENCE_ACTION eda)
    {
        return (int)eda;
    }

    /// <summary>
    /// Re-entering the current step does nothing, so a repeated request, such as a second block
    /// during RECOIL, neither restarts the animation nor reapplies flags.
    /// </summary>
    public override void ChangeStep(EW_DEFENCE_ACTION eda)
    {
        if (_defenseStep == eda)
            return;
        _owner.AttackOffset = 0;
        _defenseStep = eda;

        if (_defenseStep == EW_DEFENCE_ACTION.READY)
        {
            _inBlock = false;
            _attackReceived = 0;
            _parryTime = _parryTimeMax;
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_DEF_BLOCK);
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_PERFECT_DEF);
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_SUPERARMOR);
			_owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_BLOCK_AWAY);
			// While guarding, hits on the owner are scaled by _damageScale; DISABLE puts the scale
			// back to 1.
			_owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = _damageScale;
            // Jumping here skips the READY animation; the flag is cleared first so the recursive
            // call cannot come back to this branch.
            if (_parryDirectly)
            {
                _parryDirectly = false;
                ChangeStep(EW_DEFENCE_ACTION.PARRYATT);
            }
            else
            {
                _aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
            }
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT || _defenseStep == EW_DEFENCE_ACTION.PARRYATT1)
        {
            _owner.SetActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND);
            _aniViewer.OnChangeState(_aniCode[GetCodeIdx(eda)], true, 1f);
            _inBlock = false;
            _inBlockBullet = false;
            // Turns the owner along the stored block direction before striking.
            _owner.thisTransform.forward = _inBlockDirection;
            // The counter attack is fired with the owner's defense damage scale at zero, and the
            // previous value is restored right after, so only the FireRangeDamage call sees 0.
            float backup = _owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE];
            _owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = 0;
            // Damage in a full 360 degree circle of radius _parryAttRange around the owner.
            _owner.FireRangeDamage(360, EW_HIT_TYPE.PARRYATT, _parryAttRange);
            _owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = backup;
            _parryAttIsOver = false;
            _owner.DefenseIsPress = false;
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.DISABLE)
        {
            _owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_PERFECT_DEF);
            _owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_DEF_BLOCK);
            _owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_SUPERARMOR);
            _owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_BLOCK_AWAY);
            _owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND);
            _owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = 1;
            _owner.DefenseIsPress = false;
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.RELEASE)
        {
            _owner.ClearActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_DEF_BLOCK);
            _aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
            _owner.DefenseIsPress = false;
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.RECOIL)
        {
            _owner.thisTransform.forward = _inBlockDirection;
            _aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
        }
        else
        {        
            _aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]); 
        }
    }

    /// <summary>
    /// Called once per frame. The step logic runs first, and any block recorded by Onblock since
    /// the last frame is handled afterwards.
    /// </summary>
    public override void UpdateLogic()
    {
        if (_defenseStep == EW_DEFENCE_ACTION.READY)
        {
            // The window only runs down while positive. READY ends when it expires, or when the
            // READY animation ends; in the second case HOLD follows if the defense button is still
            // held and RELEASE otherwise.
            if (_parryTime > 0)
            {
                _parryTime -= Time.deltaTime;
                if (_parryTime <= 0)
                {
                    ChangeStep(EW_DEFENCE_ACTION.RELEASE);
                }
                else if(_aniViewer.AllOver())
                {
                    if(!_owner.DefenseIsPress)
                       ChangeStep(EW_DEFENCE_ACTION.RELEASE);
                    else
                       ChangeStep(EW_DEFENCE_ACTION.HOLD);
                }
            }
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.HOLD)
        {
            _owner.FaceToTargetSmooth();
			
			if (_parryTime > 0)
            {
                _parryTime -= Time.deltaTime;
				if (_parryTime <= 0)
                {
                    ChangeStep(EW_DEFENCE_ACTION.RELEASE);
                }
            }
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.RELEASE)
        {
            _owner.ConsiderNextState(EW_STATE_LIST.STATE_IDLE, _aniViewer.AllOver());
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.RECOIL)
        {
            if (_aniViewer.AllOver())
            {
                ChangeStep(EW_DEFENCE_ACTION.HOLD);
            }
            else
            {
                // Pushes back along the reverse of the facing at _recoilSpeed each frame until the
                // recoil animation finishes; guarding then resumes in HOLD.
                _owner.CharMoveDirectly(false, -_owner.thisTransform.forward * _recoilSpeed);
            }
        }
        else if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT || _defenseStep == EW_DEFENCE_ACTION.PARRYATT1)
        {
            if (_aniViewer.AllOver())
            {
                _owner.ConsiderNextState(EW_STATE_LIST.STATE_IDLE, _aniViewer.AllOver());
            }
            else
            {
                _owner.CharMoveByAni(true);
            }
        }
        if (_inBlock)
        {
            FireParryDefence();
        }
    }

    /// <summary>
    /// Handles one pending block. Blocks only count in READY, HOLD or RECOIL, and in other steps
    /// the pending block is dropped. The flag is cleared in every case so each block is handled
    /// once.
    /// </summary>
    private void FireParryDefence()
    {
        if (_defenseStep == EW_DEFENCE_ACTION.READY ||
            _defenseStep == EW_DEFENCE_ACTION.HOLD ||
            _defenseStep == EW_DEFENCE_ACTION.RECOIL)
        {
            _attackReceived++;
            // With _attackReceivedMax 3, blocks one to three recoil and the fourth triggers the
            // counter attack.
            if (_attackReceived > _attackReceivedMax)
            {
                ChangeStep(EW_DEFENCE_ACTION.PARRYATT);
            }
            else
            {
                // The window is topped up only when under one second remains; for example, 0.4 s
                // left with _parryAdditionalTime 2 gives 2.4 s.
                if (_parryTime < 1)
                {
                    _parryTime += _parryAdditionalTime;
                }
                ChangeStep(EW_DEFENCE_ACTION.RECOIL);
            }
        }
        _inBlock = false;
    }

    /// <summary>
    /// Caches the animation codes on the first call and reuses them afterwards. Either way they are
    /// registered under the defence state, and the viewer is kept for ChangeStep and UpdateLogic.
    /// </summary>
    public override void InitStateAni(ref EW_State_code[] stateCode, ref AnimationViewer aniViewer)
    {
        int stateCodeIdx = (int)EW_STATE_LIST.STATE_DEFENCE;
        if (_aniCode != null)
        {
            stateCode[stateCodeIdx].code = _aniCode;
        }
        else
        {
            _aniCode = new int[_aniClipName.Length];
            for (int i = 0; i < _aniClipName.Length; ++i)
            {
                _aniCode[i] = aniViewer.GetAniCode(_aniClipName[i]);
                if(i == 1)
                    aniViewer.SetAniLoop(_aniCode[i], WrapMode.Loop);
                else
                    aniViewer.SetAniLoop(_aniCode[i], WrapMode.Once);
            }
            stateCode[stateCodeIdx].code = _aniCode;
        }
        _aniViewer = aniViewer;
    }

    /// <summary>
    /// Guarding steps always block. Outside them, Random.Range(0, 100) returns 0 to 99, so
    /// _parryChance 30 blocks about 30 percent of hits and presses SKILL2 for the owner to enter
    /// the guard.
    /// </summary>
    public override bool CanBlock()
    {
        if (_defenseStep == EW_DEFENCE_ACTION.HOLD ||
            _defenseStep == EW_DEFENCE_ACTION.READY ||
            _defenseStep == EW_DEFENCE_ACTION.RECOIL)
        {
            return true;
        }
        if (UnityEngine.Random.Range(0, 100) < _parryChance)
        {
            _owner.ButtonAction(true, ButtonInput.BUTTONID.SKILL2);
            return true;
        }
        return false;
    }

    public override void BlockTarget(Attacker weapon, EW_HIT_TYPE eht)
    {
        // Only force-back hits are turned into an immediate counter, and the attacker's hit-back
        // list is cleared.
        if (eht == EW_HIT_TYPE.FORCE_BACK)
        {
            _parryDirectly = true;
            weapon.Owner.ClearHitBackList();
        }
    }
	
	/// <summary>
	/// Damages the opposing side in a full circle of _fireRange: an owner with an AI_NPC hits
	/// players, otherwise enemies. The origin is _fireTransform if set, else the attacker's skill
	/// fire transform, else the attacker's own position.
	/// </summary>
	public override void FireCapsuleDamage(Attacker attacker)
    {
		EW_OBJECT_TYPE obj = EW_OBJECT_TYPE.OBJ_PLAYER;
		attacker._hitEffectTime = _SpecialEffectTime;
        List<ActionController> targets;
        if (_owner.AI_NPC)
        {
            targets = CombatController.Instance.PlayerControllers;
            obj = EW_OBJECT_TYPE.OBJ_PLAYER;
        }
        else
        {
            targets = CombatController.Instance.Enemys;
            obj = EW_OBJECT_TYPE.OBJ_ENEMY;
        }
		
		if(_fireTransform!=null)
        {
        	AttackRegionSys.FireCapsuleDamage(_fireRange, _fireTransform.position, attacker, targets,obj, 360, _fireRangeType);
		}
		else if(attacker._skillFireTransform!=null)
        {
        AttackRegionSys.FireCapsuleDamage( _fireRange, attacker._skillFireTransform.position, attacker, targets,obj, 360, _fireRangeType);
		}
		else
		{
		AttackRegionSys.FireCapsuleDamage( _fireRange, attacker.transform.position, attacker, targets,obj, 360, _fireRangeType);
		}
        }
	}
