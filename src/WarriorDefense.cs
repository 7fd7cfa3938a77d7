/*
 * Runs a block-and-parry state machine for one character. ChangeStep moves the defense through
 * PREPARE, HOLD, RELEASE, RECOIL, PARRYATT, PARRYATT1, FAIL and DISABLE, setting the owner's
 * action flags, playing that step's clip and spending or refunding power. Onblock only records an
 * incoming hit. UpdateLogic, polled each frame, turns that hit into a parry attack while the parry
 * timer is running, or into a recoil or fail otherwise, and advances steps when clips end or the
 * button is released. Awake applies the upgrade levels, and InitStateAni must run before any step
 * that plays a clip, since it fills _aniCode and _aniViewer.
 */
using UnityEngine;

public class WarriorDefense : DefenseBase
{
	public GameObject _recoilEffect;
	public GameObject _parryAttEffect;
	public GameObject _parryFail;
		
	public float[] _recoilCost;
	
	private float _parryAttDamageScale;	
	
	/// <summary>
	/// Clip names are resolved into _aniCode in InitStateAni, where index 1 loops and the others
	/// play once; GetCodeIdx picks the entry, so by default a step's enum value is its clip index.
	/// </summary>
	public string[] _aniClipName = new string[9];
	public float _parryAttTime = 1.0f;
	public float _parryAttRange;
	/// <summary>
	/// Parry window timer, set to _parryAttTime on PREPARE and counted down in UpdateLogic; a parry
	/// or a fail sets it to -1, which closes the window.
	/// </summary>
	public float _parryCurrTime;
	public EW_HIT_TYPE _hitType;
	
	public float _attackDistanceMin;
	public float _attackDistanceMax;
	public int _attackWeight = 50;
	public ActionController _owner;
	public BulletArray _bulletArray;
	
	protected AnimationViewer _aniViewer;
	
	private int _bullet_index_close;
	private int _bullet_index_far;
	private float _bulletDamageScale;
	
	private bool _isBlockAttack;
	private float _rageCost;
	private float _rageRecover;
	
	/// <summary>
	/// Cached clip codes, so a second InitStateAni call reuses them instead of resolving the names
	/// again.
	/// </summary>
	private int[] _aniCode;
	
	/// <summary>
	/// Clip indices taken from the special upgrade level; for PARRYATT and PARRYATT1 they replace
	/// the enum value as the index into _aniCode.
	/// </summary>
	private int _parryCloseClipCodeIdx;
	private int _parryProjectileClipCodeIdx;
	
	public DefenseSkillUpgradeDataList _upgradeDataList;
	
	public float ParryAttDamageScale {get {return _parryAttDamageScale;}}
	
	public float CurrentRageCost {get {return _rageCost;}}
	
	public float CurrentRageRecover {get {return _rageRecover;}}
	
	// Use this for initialization
	void Awake () {
		SetSkillData();
	}
	
	void Start () {
		// Assigned directly rather than through ChangeStep, so no owner flags or clips are touched
		// at startup.
		_defenseStep = EW_DEFENCE_ACTION.DISABLE;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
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
			for (int iUpdate = 0; iUpdate < _aniClipName.Length; iUpdate++)
			{
				_aniCode[iUpdate] = aniViewer.GetAniCode(_aniClipName[iUpdate]);
				if (iUpdate == 1)
				{
					aniViewer.SetAniLoop(_aniCode[iUpdate], WrapMode.Loop);
				}
				else
				{
					aniViewer.SetAniLoop(_aniCode[iUpdate], WrapMode.Once);
				}
			}
			
			stateCode[stateCodeIdx].code = _aniCode;
		}
		
		_aniViewer = aniViewer;
	}
	
	/// <summary>
	/// Uses the close bullet in PARRYATT and the far one in any other step, including PARRYATT1.
	/// The shared bullet entry's damage scale is swapped for the upgrade value only for this shot
	/// and then restored, so other users of that entry keep their own scale.
	/// </summary>
	public override void FireBullet()
	{
		int btIndex = 0;
		if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT)
		{
			btIndex = _bullet_index_close;
		}
		else
		{
			btIndex = _bullet_index_far;
		}
			
		float oldScale = _bulletArray._bulletInfo[btIndex]._damageTotalScale;
			
		_bulletArray._bulletInfo[btIndex]._damageTotalScale = _bulletDamageScale;
		BulletBase.FireBullet(_owner, _bulletArray._bulletInfo[btIndex], null);
			
		_bulletArray._bulletInfo[btIndex]._damageTotalScale = oldScale;
	}
	
	private int GetCodeIdx(EW_DEFENCE_ACTION eda)
	{
		if (eda == EW_DEFENCE_ACTION.PARRYATT)
		{
			return _parryCloseClipCodeIdx;
		}
		else if (eda == EW_DEFENCE_ACTION.PARRYATT1)
		{
			return _parryProjectileClipCodeIdx;
		}
		else
		{
			return (int)eda;
		}
	}
	
	/// <summary>
	/// pCost comes out as the change to add to PowerPoint: positive gains, negative spends, and 0
	/// on failure.
	/// </summary>
	private bool HasEnoughPower(EW_DEFENCE_ACTION eda, out float pCost)
	{
		if (eda == EW_DEFENCE_ACTION.PARRYATT ||
			eda == EW_DEFENCE_ACTION.PARRYATT1)
		{
			// For a parry the rage recover value is used. A positive recover is zeroed when extra
			// rage or recovery is switched off, or when the owner is not the local player.
			pCost = CurrentRageRecover;
			if (_owner.HasActionSwitchFlag(ACTION_SWITCH_DATA.NO_EXTRA_RAGE_ACTION) ||
				_owner.HasActionSwitchFlag(ACTION_SWITCH_DATA.NO_RAGE_RECOVER) ||
				!_owner.IsPlayerSelf)
			{
				if (pCost > 0)
				{
					pCost = 0;
				}
			}
			
			// A gain always succeeds; a spend needs enough power. For example, with recover -10
			// and PowerPoint 8, this fails and pCost becomes 0.
			if (pCost >= 0 || _owner.PowerPoint >= -pCost)
			{
				return true;
			}
		}
		else
		{
			// For a plain block the rage cost is used, zeroed by either switch flag. For example,
			// with cost 15 and PowerPoint 20, this succeeds and pCost becomes -15.
			pCost = CurrentRageCost;
			if (_owner.HasActionSwitchFlag(ACTION_SWITCH_DATA.NO_EXTRA_RAGE_ACTION) ||
				_owner.HasActionSwitchFlag(ACTION_SWITCH_DATA.NO_RAGE_RECOVER))
			{
				pCost = 0;
			}
			
			if (_owner.PowerPoint >= pCost)
			{
				pCost = -pCost;
				return true;
			}
		}
		
		pCost = 0;
		return false;
	}
	
	/// <summary>
	/// Stores the hit flattened to the ground plane and spends nothing; UpdateLogic acts on it
	/// later. The return value only says whether a parry could currently be afforded.
	/// </summary>
	public override bool Onblock(ref Vector3 direction, bool isBullet)
	{
		_inBlock = true;
		_inBlockBullet = isBullet;
		_inBlockDirection = direction;
		_inBlockDirection.y = 0.0f;
		_inBlockDirection.Normalize();
		_inBlockSpeed = -_inBlockDirection;
		
		float cost;
		EW_DEFENCE_ACTION eda = EW_DEFENCE_ACTION.PARRYATT;
		
		if (isBullet)
		{
			eda = EW_DEFENCE_ACTION.PARRYATT1;
		}
		
		if (HasEnoughPower(eda, out cost))
		{
			return (true);
		}
		
		return false;
	}
	
	public override bool OnEnableDefense(bool df)
	{
		// A new defense can start only from RELEASE.
		if (_defenseStep == EW_DEFENCE_ACTION.RELEASE && df)
		{
			ChangeStep(EW_DEFENCE_ACTION.PREPARE);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Passes through PREPARE first so that the flags, damage scale and parry timer are set before
	/// the parry attack. No power check is made.
	/// </summary>
	public override void ForceFireParry(Vector3 pos)
	{
		_owner.SetNextState(EW_STATE_LIST.STATE_DEFENCE, true);
		Vector3 targetDir = pos - _owner.thisTransform.position;
		targetDir.y = 0.0f;
		targetDir.Normalize();
		_owner.thisTransform.forward = targetDir;
		ChangeStep(EW_DEFENCE_ACTION.PREPARE);
		ChangeStep(EW_DEFENCE_ACTION.PARRYATT);
	}
	
	public override void ChangeStep(EW_DEFENCE_ACTION eda)
	{
		// Repeating the current step does nothing, and once a parry attack is under way, PREPARE
		// cannot restart it.
		if (_defenseStep == eda)
		{
			return;
		}
		if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT &&
			eda == EW_DEFENCE_ACTION.PREPARE)
		{
			return;
		}
		
		_defenseStep = eda;
		
		
		
		// Every instance records the step, but flags, clips and power changes happen only on the
		// instance the owner owns.
		if (!_owner.IsMine)
		{
			return;
		}
		
		if (_defenseStep == EW_DEFENCE_ACTION.PREPARE)
		{
			_inBlock = false;
			_parryAttIsOver = false;
			_parryCurrTime = _parryAttTime;
			_owner.SetActionSwitchFlag(ACTION_SWITCH_DATA.DEFENSE);
			_owner.SetActionSwitchFlag(ACTION_SWITCH_DATA.CANMOVE_INDEFENSE);
			_owner.SetActionSwitchFlag(ACTION_SWITCH_DATA.CANMOVE_INDEFENSE_SPD);
			_owner.SetActionSwitchFlag(ACTION_SWITCH_DATA.JUMPCANCEL);
			
			_owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = ParryAttDamageScale;
			_aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
			
			_isBlockAttack = false;			
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT ||
				 _defenseStep == EW_DEFENCE_ACTION.PARRYATT1)
		{
			_owner.SetActionSwitchFlag(ACTION_SWITCH_DATA.FORCE_TRANSFER);
			_aniViewer.OnChangeState(_aniCode[GetCodeIdx(eda)], true, 1.0f);
			_parryCurrTime = -1;
			_inBlock = false;
			_inBlockBullet = false;
			
			// A normalized stored direction has a squared length near 1; a zero vector left by no
			// recorded hit leaves the facing unchanged.
			if (_inBlockDirection.sqrMagnitude > 0.8f)
			{
				_owner.thisTransform.forward = _inBlockDirection;
			}
			
			// A full 360 degree hit is fired within _parryAttRange with the defense damage scale
			// forced to 0, and the previous scale is then restored.
			float oldDamageScale = _owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE];
			_owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = 0.0f;
			_owner.FireRangeDamage(360, EW_HIT_TYPE.PARRYATT, _parryAttRange);
			_owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = oldDamageScale;
			
			_parryAttIsOver = false;

		}
		else if (_defenseStep == EW_DEFENCE_ACTION.DISABLE)
		{
			_owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.CANMOVE_INDEFENSE);
			_owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.DEFENSE);
			_owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.CANMOVE_INDEFENSE_SPD);
			_owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.JUMPCANCEL);
			_owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.FORCE_TRANSFER);
			_owner.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE] = 1.0f;
			_isBlockAttack = false;			
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.FAIL)
		{
			_parryCurrTime = -1;
			_inBlock = false;
			_owner.SetActionSwitchFlag(ACTION_SWITCH_DATA.IMMUNE_TO_HIT);
			
			_owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.DEFENSE);
			
			Attacker weapon = _owner._currentWeapon[0] as Attacker;
			
			_owner.thisTransform.forward = _inBlockDirection;
			Vector3 pos = weapon._defenceRecoilTransform.position;
			ParticleManager.Instance.PlayDirectly(_parryFail, -1.0f, ref pos);
			_owner.PowerPoint = 0;
			
			_aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
			_owner.ButtonAction(false, ButtonInput.BUTTONID.SKILL2);
			CombatController.Instance.ForceLockButton(ButtonInput.BUTTONID.SKILL2, 5.0f);
			_isBlockAttack = false;
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.RELEASE)
		{
			_owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.DEFENSE);
			_aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
			// The defense cost is charged only if this defense never blocked anything, because
			// RECOIL sets _isBlockAttack.
			if (!_isBlockAttack)
			{
				_owner.PowerPoint -= GameManager.Instance.LateGameConst.DefenseCost;
			}
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.RECOIL)
		{
			_owner.thisTransform.forward = _inBlockDirection;
			_aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
			_isBlockAttack = true;
		}
		else
		{
			_aniViewer.OnChangeState(_aniCode[GetCodeIdx(_defenseStep)]);
		}
	}
	
	/// <summary>
	/// A hit during the parry window picks the bullet or close parry by how the hit arrived; the
	/// power change, which may be a gain, is applied and shown before the step switches.
	/// </summary>
	private void FireParryAttack(ref float parryTime)
	{
		float cost;
		EW_DEFENCE_ACTION eda;
		if (_inBlockBullet)
		{
			eda = EW_DEFENCE_ACTION.PARRYATT1;
		}
		else
		{
			eda = EW_DEFENCE_ACTION.PARRYATT;
		}
		
		if (HasEnoughPower(eda, out cost))
		{
			_owner.PowerPoint += cost;
			CombatController.Instance.ShowFloatUpRageRecover(cost);
			ChangeStep(eda);
		}
		else
		{
			ChangeStep(EW_DEFENCE_ACTION.FAIL);
		}
	}
	
	public override void UpdateLogic()
	{
		// The timer is checked before FireParryDefence further down. On the owning instance the
		// parry or fail step clears _inBlock, so the same hit is not also handled as a block.
		if (_parryCurrTime > 0.0f)
		{
			_parryCurrTime -= Time.deltaTime;
			if (_inBlock)
			{
				FireParryAttack(ref _parryCurrTime);
			}
		}
		
		if (_defenseStep == EW_DEFENCE_ACTION.PREPARE)
		{
			if (_aniViewer.AllOver())
			{
				if (!_owner.DefenseIsPress)
				{
					ChangeStep(EW_DEFENCE_ACTION.RELEASE);
				}
				else
				{
					ChangeStep(EW_DEFENCE_ACTION.HOLD);
				}
			}
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.HOLD)
		{
			if (_owner.AI_NPC)
			{
				_owner.FaceToTarget();
			}
			if (!_owner.DefenseIsPress)
			{
				ChangeStep(EW_DEFENCE_ACTION.RELEASE);
			}
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.RELEASE)
		{
			// With this setting, idle is considered only once the release clip has finished;
			// otherwise it is asked every frame, passing whether the clip is over.
			if (GameManager.Instance.LateGameConst.StartDefenseFromRelease)
			{
				if (_aniViewer.AllOver())
				{
					_owner.ConsiderNextState(EW_STATE_LIST.STATE_IDLE, _aniViewer.AllOver());
				}
			}
			else
			{
				_owner.ConsiderNextState(EW_STATE_LIST.STATE_IDLE, _aniViewer.AllOver());
			}
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.RECOIL)
		{
			// After the recoil clip the defense returns to HOLD; until then the clip's root motion
			// moves the character.
			if (_aniViewer.AllOver())
			{
				ChangeStep(EW_DEFENCE_ACTION.HOLD);
				_inBlock = false;
			}
			else
			{
				_owner.CharMoveByAni(false);
			}
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT ||
			     _defenseStep == EW_DEFENCE_ACTION.PARRYATT1)
		{
			if (_aniViewer.AllOver() || _parryAttIsOver)
			{
				_owner.ConsiderNextState(EW_STATE_LIST.STATE_IDLE, _aniViewer.AllOver());
			}
			else
			{
				_owner.CharMoveByAni(true);
			}
		}
		else if (_defenseStep == EW_DEFENCE_ACTION.FAIL)
		{
			if (_aniViewer.AllOver())
			{
				_owner.ConsiderNextState(EW_STATE_LIST.STATE_IDLE, true);
			}
			else
			{
				_owner.CharMoveByAni(false);
			}
		}
		
		if (_inBlock)
		{
			FireParryDefence();
		}
	}
		
	protected void SetSkillData()
    {
		int dmg, rg, special;
        GameManager.Instance.PlayerProfile.GetSkillUpgradLevel(EW_CONST.SKILL_UPGRADE_TYPE_DEFENSE, out dmg, out rg, out special);
        SetSkillData(dmg, rg, special);
    }

    /// <summary>
    /// A missing list leaves the previous values in place. The levels index the upgrade arrays
    /// directly, so a level past an array's end throws.
    /// </summary>
    public void SetSkillData(int attr_damage_lv, int attr_rage_lv, int attr_special_lv)
    {
		if (_upgradeDataList == null)
		{
			return;
		}
		
		this._currentDamageLvl = attr_damage_lv;
        this._currentRageLvl = attr_rage_lv;
        this._currentSpecialLvl = attr_special_lv;
		
		DefenseSkillUpgradeData_Damage[] _defenseDamage = _upgradeDataList._defenseDamage;
		DefenseSkillUpgradeData_RageCost[] _defenseRage = _upgradeDataList._defenseRage;
		DefenseSkillUpgradeData_Special[] _defenseSpecial = _upgradeDataList._defenseSpecial;
		
        _parryAttDamageScale = _defenseDamage[attr_damage_lv]._damageScale;
        _rageCost = _defenseRage[attr_rage_lv]._rage;
        _rageRecover = _defenseRage[attr_rage_lv]._rage_recover;
		
		_parryCloseClipCodeIdx = _defenseSpecial[attr_special_lv]._clipParryClose;
		_parryProjectileClipCodeIdx = _defenseSpecial[attr_special_lv]._clipParryProjectile;
		_bullet_index_close = _defenseSpecial[attr_special_lv]._bt_idx_close;
		_bullet_index_far = _defenseSpecial[attr_special_lv]._bt_idx_far;
		_bulletDamageScale = _defenseSpecial[attr_special_lv]._bullet_damage;
    }

	/// <summary>
	/// The parry effect plays during a parry attack and the recoil effect at any other time, both
	/// at the weapon's recoil point.
	/// </summary>
	public override void PlayEffect(Attacker weapon)
	{
		Vector3 pos = weapon._defenceRecoilTransform.position;
		if (_defenseStep == EW_DEFENCE_ACTION.PARRYATT ||
			_defenseStep == EW_DEFENCE_ACTION.PARRYATT1)
		{
			ParticleManager.Instance.PlayDirectly(_parryAttEffect, -1.0f, ref pos);
		}
		else
		{
			ParticleManager.Instance.PlayDirectly(_recoilEffect, -1.0f, ref pos);
		}
		
	}
	
	/// <summary>
	/// A hit becomes a block only in PREPARE, HOLD or RECOIL with the button held. It is priced as
	/// a plain block, since those steps are not parry steps. A repeated RECOIL step is ignored by
	/// ChangeStep, but its cost is still charged. _inBlock is cleared either way, so each hit is
	/// handled once.
	/// </summary>
	private void FireParryDefence()
	{
		if (_defenseStep == EW_DEFENCE_ACTION.PREPARE ||
			_defenseStep == EW_DEFENCE_ACTION.HOLD ||
			_defenseStep == EW_DEFENCE_ACTION.RECOIL)
		{
			if (_owner.DefenseIsPress)
			{	
                float cost;
				if (HasEnoughPower(_defenseStep, out cost))
				{
			        ChangeStep(EW_DEFENCE_ACTION.RECOIL);
			        _owner.PowerPoint += cost;
				}
                else
				{
					ChangeStep(EW_DEFENCE_ACTION.FAIL);
				}
			}
		}
		
		_inBlock = false;
	}
	
	public override void BlockTarget(Attacker weapon, EW_HIT_TYPE eht)
	{
		// The attacker's hit-back list and forced transfer flag are cleared on the attacking side.
		weapon.Owner.ClearHitBackList();
		weapon.Owner.ClearActionSwitchFlag(ACTION_SWITCH_DATA.FORCE_TRANSFER);
	}	

	public override void AttackEnd()
	{
	}	
		
	public override bool CanBlock()
	{
		return (_owner.HasActionSwitchFlag(ACTION_SWITCH_DATA.DEFENSE) == true);
	}
}
