using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character of the fight: the player, an enemy or a mechanism. Its states (EW_STATE_LIST) run
/// as coroutines named after them; a state ends by SetNextState and starts the next one itself.
/// Input comes through ButtonAction and PadAction, from the HUD for the player and from its AI
/// for an enemy. It takes hits from an Attacker or a bullet, ticks its dots, and moves, fills and
/// releases its arrow, health bar and name.
/// </summary>
public class ActionController : IObjectEW
{
	public CharController _charController;
	public CharInfo _charInfo = new CharInfo();
	public Transform _bulletHitPoint;
	public Vector3 _gravity = new Vector3(0, -1f, 0);
	public ArrayList _currentWeapon = new ArrayList();

	public string _id = string.Empty;
	public string _type = string.Empty;
	public bool _needBorn = false;
	public Renderer _bodyRender;
	public Material _bodyMaterial;

	/// <summary>
	/// The clip of each state, by EW_STATE_LIST value; idle and run loop. The attack clips come
	/// from the AttackBase.
	/// </summary>
	public string[] _stateAniName = new string[0];

	[SerializeField] protected AI _AI;
	[SerializeField] protected AttackBase[] _allAttack;
	[SerializeField] protected AttributeList _attributeList;

	protected EW_STATE_LIST _currentState = EW_STATE_LIST.STATE_IDLE;
	protected EW_STATE_LIST _nextState = EW_STATE_LIST.STATE_THREADHOLD;
	protected EW_State_code[] _stateCode;
	protected bool _inState;
	protected float[] _hit_params = new float[39];
	protected float[] _hit_params_add = new float[39];
	protected float _baseDefence;
	protected EquipBase[] _equip = new EquipBase[10];
	protected GameObject[] _equiptInstance = new GameObject[10];
	protected int[] _dotID = new int[EW_CONST.EW_HIT_DOT_SET.Length];
	protected Transform _attackNodeTransform;
	protected Transform _targetTransform;
	protected int _attackColliLayer;
	protected int _attackNoneLayer;
	protected LootTrigger _lootTrigger;
	protected int _currentAttackIdx;
	protected bool _isSpawned;
	protected bool _attackIsPress;
	protected bool _actionKeyIsPress;
	protected float _attackOffset;
	protected Vector3 _moveSpeed;
	protected float _runSpeedScale = 1f;
	protected EW_HIT_TYPE _beHitType = EW_HIT_TYPE.NORMAL;

	bool _isElite = false;
	bool _isMine = true;
	bool _isDead;
	bool _inAttack;
	bool _hitInAttack;
	int _actionSwitchFlag;
	int _attackID;
	float _powerPoint;
	Vector3 _moveDirection;
	DefenseBase _defense;
	Arrow _arrow;
	EZBloodBar _bloodBar;
	MonsterName _monsterName;
	List<HIT_DotSys> _dots = new List<HIT_DotSys>();
	List<ActionController> _hitBackList = new List<ActionController>();
	PathFind _pathFinder;

	public float[] Hit_Params
	{
		get { return _hit_params; }
	}

	/// <summary>
	/// Bonuses added on top of the stats for a while, by skills; counted into each hit.
	/// </summary>
	public float[] Hit_Params_add
	{
		get { return _hit_params_add; }
	}

	/// <summary>The hit points left: the HP slot of Hit_Params.</summary>
	public float HitPoint
	{
		get { return _hit_params[(int)EW_HIT_PARAMS.HP]; }
	}

	public ACTION_STATE CurrentState
	{
		get { return (ACTION_STATE)_currentState; }
	}

	public bool IsElite
	{
		get { return _isElite; }
		set { _isElite = value; }
	}

	/// <summary>
	/// Whether this machine runs the character; in a single-player fight every character is ours.
	/// </summary>
	public bool IsMine
	{
		get { return _isMine; }
		set { _isMine = value; }
	}

	public bool IsPlayerSelf
	{
		get { return ObjectType == EW_OBJECT_TYPE.OBJ_PLAYER && IsMine; }
	}

	public IObjectEW[] AllEquipments
	{
		get
		{
			List<IObjectEW> parts = new List<IObjectEW>();
			foreach (EquipBase part in _equip)
			{
				if (part != null)
				{
					parts.Add(part);
				}
			}
			return parts.ToArray();
		}
	}

	public bool IsAlive
	{
		get { return _isSpawned && !_isDead; }
	}

	public AI AI_NPC
	{
		get { return _AI; }
	}

	public AnimationViewer AniViewer
	{
		get { return _aniViewer; }
		set { _aniViewer = value; }
	}

	/// <summary>
	/// Rage, from 0 to the MANAPOINT stat.
	/// </summary>
	public float PowerPoint
	{
		get { return _powerPoint; }
		set { _powerPoint = Mathf.Clamp(value, 0f, _hit_params[(int)EW_HIT_PARAMS.MANAPOINT]); }
	}

	public float AttackOffset
	{
		get { return _attackOffset; }
		set { _attackOffset = value; }
	}

	public int AttackID
	{
		get { return _attackID; }
		set { _attackID = value; }
	}

	public bool DefenseIsPress { get; set; }

	public bool ChargeIsPress { get; set; }

	/// <summary>
	/// True from AttackStart to AttackEnd: the weapons hit.
	/// </summary>
	protected bool InAttack
	{
		get { return _inAttack; }
	}

	protected int CurrentAniCodeIdx { get; set; }

	#region life cycle

	protected override void Awake()
	{
		base.Awake();
		if (ObjectType == EW_OBJECT_TYPE.OBJNULL)
		{
			ObjectType = EW_OBJECT_TYPE.OBJ_ENEMY;
		}
		_aniViewer = GetComponentInChildren<AnimationViewer>();
		if (_aniViewer != null)
		{
			_aniViewer._owner = this;
		}
		_lootTrigger = GetComponent<LootTrigger>();
		if (_charController == null)
		{
			_charController = CharController.GetInstance(gameObject);
		}
		GameObject attackNode = Utils.GetNode("attack_offset", gameObject);
		if (attackNode != null)
		{
			_attackNodeTransform = attackNode.transform;
		}
		_attackColliLayer = ObjectType == EW_OBJECT_TYPE.OBJ_PLAYER ? EW_CONST.LAYER_PLAYER_WEAPON : EW_CONST.LAYER_ENEMY_WEAPON;
		_attackNoneLayer = EW_CONST.LAYER_NONE;
		for (int i = 0; i < _dotID.Length; i++)
		{
			_dotID[i] = -1;
		}
	}

	/// <summary>
	/// Finds the parts (AI, attacks, guard, equipment), builds the state clips and registers the
	/// materials. A mechanism, which has its own Awake, gets them here too.
	/// </summary>
	protected virtual void Start()
	{
		if (_AI == null)
		{
			_AI = GetComponentInChildren<AI>();
		}
		if (_allAttack == null || _allAttack.Length == 0)
		{
			_allAttack = GetComponentsInChildren<AttackBase>();
		}
		if (_charController == null)
		{
			_charController = CharController.GetInstance(gameObject);
		}
		_defense = GetComponentInChildren<DefenseBase>();
		_charge = GetComponentInChildren<ChargeBase>();
		_dash = GetComponentInChildren<DashBase>();
		_pathFinder = GetComponent<PathFind>();

		if (_stateCode == null)
		{
			_stateCode = new EW_State_code[(int)EW_STATE_LIST.STATE_THREADHOLD];
			for (int i = 0; i < _stateCode.Length; i++)
			{
				_stateCode[i] = new EW_State_code();
			}
		}
		if (_aniViewer != null)
		{
			for (int i = 0; i < _stateAniName.Length && i < _stateCode.Length; i++)
			{
				if (string.IsNullOrEmpty(_stateAniName[i]))
				{
					continue;
				}
				int code = _aniViewer.GetAniCode(_stateAniName[i]);
				bool loops = i == (int)EW_STATE_LIST.STATE_IDLE || i == (int)EW_STATE_LIST.STATE_RUN || i == (int)EW_STATE_LIST.STATE_RUNRANDOM;
				_aniViewer.SetAniLoop(code, loops ? WrapMode.Loop : WrapMode.Once);
				_stateCode[i].code = new int[] { code };
			}
		}

		EquipBase[] parts = GetComponentsInChildren<EquipBase>(true);
		for (int i = 0; i < parts.Length && i < _equip.Length; i++)
		{
			_equip[i] = parts[i];
			_equiptInstance[i] = parts[i].gameObject;
			parts[i].Owner = this;
			if (parts[i] is Attacker && !_currentWeapon.Contains(parts[i]))
			{
				_currentWeapon.Add(parts[i]);
			}
		}

		if (MaterialManager.Instance != null)
		{
			MaterialAnimUtil.RegisterActor(MaterialManager.Instance, this);
			MaterialAnimUtil.EnableActor(MaterialManager.Instance, thisObject, null, SceneSettings.g_lightInfo);
		}
	}

	public virtual void OnDestroy()
	{
		if (_AI != null)
		{
			_AI.Reset();
		}
		if (MaterialManager.Instance != null && thisObject != null)
		{
			MaterialManager.Instance.UnregisterMaterial(thisObject);
		}
	}

	/// <summary>
	/// Takes the stats, adds the equipment onto them and starts the state machine; an enemy also
	/// hooks its AI to its input and takes a target.
	/// </summary>
	public virtual void Spawn(AttributeList attributes, string id)
	{
		_attributeList = attributes;
		Array.Copy(_attributeList._attribute, _hit_params, _hit_params.Length);
		EquitWeaponAndArmorData();
		ResetData();
		_id = id;
		_isDead = false;
		_isSpawned = true;
		if (MaterialManager.Instance != null)
		{
			// registered again as what it spawns as: GameManager sets IsElite after Start, just before
			MaterialManager.Instance.UnregisterMaterial(thisObject);
			MaterialAnimUtil.RegisterActor(MaterialManager.Instance, this);
			MaterialAnimUtil.EnableActor(MaterialManager.Instance, thisObject, null, SceneSettings.g_lightInfo);
		}

		if (_AI)
		{
			_AI._owner = this;
			_AI.ConnectFuntion(ref _AI.KeyPress, ButtonAction);
			_AI.ConnectFuntion(ref _AI.StickPress, PadAction);
			_AI.InitAttackModule(ref _allAttack);
			_AI.InitSkillModule(GetComponentsInChildren<SkillBase>(), _dash);
			_AI.InitThreatManager();
			_targetTransform = _AI.TargetTransform;
			_currentAttackIdx = 0;
		}

		ChangeState(_needBorn ? EW_STATE_LIST.STATE_BORN : EW_STATE_LIST.STATE_IDLE);
	}

	/// <summary>
	/// Adds each active weapon's and armour's stats into Hit_Params. An enemy's weapon hits with
	/// the enemy's own attack.
	/// </summary>
	protected virtual void EquitWeaponAndArmorData()
	{
		_baseDefence = 0f;
		for (int i = 0; i < _equip.Length; i++)
		{
			if (_equip[i] == null || _equiptInstance[i] == null || !_equiptInstance[i].active || _equip[i]._attributeList == null)
			{
				continue;
			}
			if (_equip[i].ObjectType == EW_OBJECT_TYPE.OBJ_ATTACK)
			{
				float baseValue = 0f;
				Attacker attacker = _equip[i] as Attacker;
				attacker._hitObject.layer = _attackNoneLayer;
				attacker.AddToTarget(ref _hit_params, ref baseValue);
				if (_AI != null)
				{
					attacker.BaseValue = _hit_params[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE];
				}
			}
			else if (_equip[i].ObjectType == EW_OBJECT_TYPE.OBJ_ARMOR)
			{
				Defender defender = _equip[i] as Defender;
				defender.AddToTarget(ref _hit_params, ref _baseDefence);
			}
		}
	}

	/// <summary>
	/// Full hit points and no rage; the damage scale back to 1. The totals go to _charInfo.
	/// </summary>
	protected void ResetData()
	{
		_hit_params[(int)EW_HIT_PARAMS.DAMAGE_SCALE] = 1f;
		_powerPoint = 0f;
		_actionSwitchFlag = 0;
		_dots.Clear();
		_charInfo._totalHp = _hit_params[(int)EW_HIT_PARAMS.HP];
		_charInfo._damagePerHit = _hit_params[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE];
		_charInfo._armor = _hit_params[(int)EW_HIT_PARAMS.PHYSICAL_RESIST];
		_charInfo._criticalChance = _hit_params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE];
		_charInfo._criticalDamage = _hit_params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE];
	}

	void Update()
	{
		if (!IsAlive)
		{
			return;
		}
		UpdateDots();
		if (_AI != null)
		{
			_targetTransform = _AI.TargetTransform;
		}
	}

	#endregion

	#region action-switch flags

	public bool HasActionSwitchFlag(int bit)
	{
		return (_actionSwitchFlag & (1 << bit)) != 0;
	}

	public void SetActionSwitchFlag(int bit)
	{
		_actionSwitchFlag |= 1 << bit;
	}

	public void ClearActionSwitchFlag(int bit)
	{
		_actionSwitchFlag &= ~(1 << bit);
	}

	public bool HasActionSwitchFlag(ACTION_SWITCH_FLAG flag) { return HasActionSwitchFlag((int)flag); }
	public void SetActionSwitchFlag(ACTION_SWITCH_FLAG flag) { SetActionSwitchFlag((int)flag); }
	public void ClearActionSwitchFlag(ACTION_SWITCH_FLAG flag) { ClearActionSwitchFlag((int)flag); }
	public bool HasActionSwitchFlag(ACTION_SWITCH_DATA flag) { return HasActionSwitchFlag((int)flag); }
	public void SetActionSwitchFlag(ACTION_SWITCH_DATA flag) { SetActionSwitchFlag((int)flag); }
	public void ClearActionSwitchFlag(ACTION_SWITCH_DATA flag) { ClearActionSwitchFlag((int)flag); }
	public bool HasActionSwitchFlag(ActionSwitchFlag flag) { return HasActionSwitchFlag((int)flag); }
	public bool HasActionSwitchFlag(AI.ACTIONSWITCH flag) { return HasActionSwitchFlag((int)flag); }
	public void SetActionSwitchFlag(AI.ACTIONSWITCH flag) { SetActionSwitchFlag((int)flag); }
	public void ClearActionSwitchFlag(AI.ACTIONSWITCH flag) { ClearActionSwitchFlag((int)flag); }

	#endregion

	#region input

	/// <summary>
	/// A button of the HUD, or the AI's key. A press of attack starts an attack from idle or run;
	/// a press during an attack chains the next one.
	/// </summary>
	public virtual void ButtonAction(bool isPress, ButtonInput.BUTTONID buttonId)
	{
		if (!IsAlive || HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN))
		{
			return;
		}
		switch (buttonId)
		{
			case ButtonInput.BUTTONID.ATTACK:
				_attackIsPress = isPress;
				if (isPress)
				{
					if (_currentState == EW_STATE_LIST.STATE_ATTACK)
					{
						_actionKeyIsPress = true;
					}
					else if (_currentState == EW_STATE_LIST.STATE_IDLE || _currentState == EW_STATE_LIST.STATE_RUN)
					{
						SetNextState(EW_STATE_LIST.STATE_ATTACK);
					}
				}
				break;
			case ButtonInput.BUTTONID.SKILL1:
			case ButtonInput.BUTTONID.SKILL_DASH:
				if (isPress && _dash != null && CanStartSkill && _dash.IsEnabled())
				{
					SetNextState(EW_STATE_LIST.STATE_DASH);
				}
				break;
			case ButtonInput.BUTTONID.SKILL2:
				DefenseIsPress = isPress;
				if (isPress && _defense != null)
				{
					StartDefense();
				}
				break;
			case ButtonInput.BUTTONID.SKILL3:
				ChargeIsPress = isPress;
				if (isPress && _charge != null && CanStartSkill && _charge.IsEnabled())
				{
					SetNextState(EW_STATE_LIST.STATE_CHARGING);
				}
				break;
		}
	}

	/// <summary>
	/// The pad (the joystick for the player, the AI's stick for an enemy): a press runs the way of
	/// dir, a release stops.
	/// </summary>
	public void PadAction(bool isPress, Vector3 dir)
	{
		if (!IsAlive)
		{
			return;
		}
		dir.y = 0f;
		_moveDirection = isPress && !HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN) ? dir.normalized : Vector3.zero;
		if (_moveDirection != Vector3.zero && _currentState == EW_STATE_LIST.STATE_IDLE)
		{
			SetNextState(EW_STATE_LIST.STATE_RUN);
		}
	}

	#endregion

	#region states

	public void ChangeState(EW_STATE_LIST state)
	{
		if (state == EW_STATE_LIST.STATE_THREADHOLD || !IsAlive)
		{
			return;
		}
		_currentState = state;
		StartCoroutine(state.ToString());
	}

	public void SetNextState(EW_STATE_LIST state)
	{
		SetNextState(state, false);
	}

	/// <summary>
	/// The running state ends on its next frame and state follows; forced, state starts at once.
	/// </summary>
	public void SetNextState(EW_STATE_LIST state, bool force)
	{
		_nextState = state;
		_inState = false;
		if (force)
		{
			StopCoroutine(_currentState.ToString());
			ChangeState(state);
		}
	}

	/// <summary>
	/// At the end of an action: run while the pad is held, attack while attack is held, else go
	/// to state once the action's clip is over.
	/// </summary>
	public void ConsiderNextState(EW_STATE_LIST state, bool isOver)
	{
		if (_moveDirection != Vector3.zero)
		{
			SetNextState(EW_STATE_LIST.STATE_RUN);
		}
		else if (_attackIsPress)
		{
			SetNextState(EW_STATE_LIST.STATE_ATTACK);
		}
		else if (isOver)
		{
			SetNextState(state);
		}
	}

	public void SetAni(EW_STATE_LIST state, int idx)
	{
		CurrentAniCodeIdx = idx;
		PlayStateAni(state, idx, true);
	}

	void PlayStateAni(EW_STATE_LIST state, int idx, bool restart)
	{
		EW_State_code stateCode = _stateCode[(int)state];
		if (_aniViewer != null && stateCode.code.Length > idx)
		{
			if (restart)
			{
				_aniViewer.OnChangeState(stateCode.code[idx], true, 1f);
			}
			else
			{
				_aniViewer.OnChangeState(stateCode.code[idx]);
			}
		}
	}

	protected virtual IEnumerator STATE_IDLE()
	{
		_currentState = EW_STATE_LIST.STATE_IDLE;
		_beHitType = EW_HIT_TYPE.NORMAL;
		CurrentAniCodeIdx = 0;
		PlayStateAni(_currentState, 0, false);
		_moveSpeed = Vector3.zero;
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;

		float timeCount = 0f;
		if (_AI)
		{
			_AI.EnterIdle(ref timeCount);
		}
		while (_inState)
		{
			if (_AI)
			{
				_AI.UpdateIdle(ref timeCount);
				timeCount += Time.deltaTime;
				if (timeCount > _AI._holdTimeInIdle)
				{
					ChooseAction();
				}
			}
			else if (_moveDirection != Vector3.zero)
			{
				SetNextState(EW_STATE_LIST.STATE_RUN);
			}
			yield return null;
		}
		ChangeState(_nextState);
	}

	/// <summary>
	/// Runs the way of the pad; an enemy follows its path finder to the target and attacks once
	/// in range.
	/// </summary>
	protected virtual IEnumerator STATE_RUN()
	{
		_currentState = EW_STATE_LIST.STATE_RUN;
		PlayStateAni(_currentState, 0, false);
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;

		float timeCount = 0f;
		if (_AI)
		{
			_AI.EnterRun(ref timeCount);
			if (_pathFinder != null && _targetTransform != null)
			{
				_pathFinder.BeginToFinding(thisTransform, _targetTransform, OnPathDirection, 0.2f, _AI._attackSafeDistance);
			}
		}
		while (_inState)
		{
			if (_AI)
			{
				_AI.UpdateRun(ref timeCount);
				timeCount += Time.deltaTime;
				ChooseAction();
			}
			if (!_inState)
			{
				break;
			}
			if (_moveDirection == Vector3.zero)
			{
				SetNextState(EW_STATE_LIST.STATE_IDLE);
				break;
			}
			thisTransform.forward = _moveDirection;
			float speed = _hit_params[(int)ATTRIBUTE_INDEX.MOVE_SPEED] * _runSpeedScale;
			_moveSpeed = _moveDirection * speed;
			_charController.Move((_moveSpeed + _gravity) * Time.deltaTime);
			yield return null;
		}
		if (_pathFinder != null)
		{
			_pathFinder.EndPathFinding();
		}
		_moveSpeed = Vector3.zero;
		ChangeState(_nextState);
	}

	void OnPathDirection(ref Vector3 direction)
	{
		if (_AI != null)
		{
			_AI.CommandEvent(direction == Vector3.zero ? COMMAND_TYPE.STICK_RELEASE : COMMAND_TYPE.STICK_PRESS, direction);
		}
	}

	/// <summary>
	/// An enemy's choice: with a target in an attack's range it turns to it and presses attack;
	/// farther, it runs to it.
	/// </summary>
	void ChooseAction()
	{
		Transform target = _AI.TargetTransform;
		if (target == null)
		{
			return;
		}
		Vector3 toTarget = target.position - thisTransform.position;
		toTarget.y = 0f;
		int attackID;
		int skillID;
		if (_AI.GetRightDistance(toTarget.sqrMagnitude, out attackID, out skillID) && attackID >= 0)
		{
			_currentAttackIdx = attackID;
			_AI.CommandEvent(COMMAND_TYPE.STICK_RELEASE, thisTransform.forward);
			_AI.RotateToTarget(Time.deltaTime);
			_AI.CommandEvent(COMMAND_TYPE.KEY_PRESS, ButtonInput.BUTTONID.ATTACK);
			_AI.CommandEvent(COMMAND_TYPE.KEY_RELEASE, ButtonInput.BUTTONID.ATTACK);
		}
		else if (skillID >= 0 && _dash != null)
		{
			_AI.CommandEvent(COMMAND_TYPE.STICK_RELEASE, thisTransform.forward);
			_AI.RotateToTarget(Time.deltaTime);
			_AI.CommandEvent(COMMAND_TYPE.KEY_PRESS, ButtonInput.BUTTONID.SKILL_DASH);
			_AI.CommandEvent(COMMAND_TYPE.KEY_RELEASE, ButtonInput.BUTTONID.SKILL_DASH);
		}
		else if (attackID < 0 && skillID < 0 && _currentState == EW_STATE_LIST.STATE_IDLE)
		{
			_AI.CommandEvent(COMMAND_TYPE.STICK_PRESS, WayPoint.GetForwardDirection(thisTransform.position, target.position));
		}
	}

	/// <summary>
	/// Plays the attacks of the current AttackBase in turn: each press during a swing chains the
	/// next, else the swing ends the attack.
	/// </summary>
	protected virtual IEnumerator STATE_ATTACK()
	{
		_currentState = EW_STATE_LIST.STATE_ATTACK;
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;
		_moveSpeed = Vector3.zero;
		_actionKeyIsPress = false;
		_hitInAttack = false;

		AttackBase attack = _allAttack[_currentAttackIdx];
		attack.InitStateAni(ref _stateCode, ref _aniViewer);
		if (_attackNodeTransform != null)
		{
			_attackOffset = Mathf.Abs(_attackNodeTransform.localPosition.z);
		}
		FaceToTarget();
		CurrentAniCodeIdx = attack.AniCodeIdx;
		_aniViewer.ConnectFuntion(ref _aniViewer.AnimationOver, AttackAniOver);
		_aniViewer.ConnectFuntion(ref _aniViewer.AttackIsStart, AttackStart);
		_aniViewer.ConnectFuntion(ref _aniViewer.AttackIsEnd, AttackEnd);
		PlayStateAni(_currentState, CurrentAniCodeIdx, true);

		while (_inState)
		{
			yield return null;
		}

		_aniViewer.DisconnectFuntion(ref _aniViewer.AnimationOver, AttackAniOver);
		_aniViewer.DisconnectFuntion(ref _aniViewer.AttackIsStart, AttackStart);
		_aniViewer.DisconnectFuntion(ref _aniViewer.AttackIsEnd, AttackEnd);
		if (InAttack)
		{
			AttackEnd(0);
		}
		attack.ResetAllAttack();
		_attackIsPress = false;
		ChangeState(_nextState);
	}

	protected void AttackAniOver(int code)
	{
		if (_currentState != EW_STATE_LIST.STATE_ATTACK || !_inState)
		{
			return;
		}
		if (_actionKeyIsPress)
		{
			_actionKeyIsPress = false;
			AttackBase attack = _allAttack[_currentAttackIdx];
			attack.NextAni();
			CurrentAniCodeIdx = attack.AniCodeIdx;
			PlayStateAni(_currentState, CurrentAniCodeIdx, true);
		}
		else if (_AI)
		{
			SetNextState(_AI.GetNextState(EW_STATE_LIST.STATE_ATTACK, _hitInAttack));
		}
		else
		{
			SetNextState(_moveDirection != Vector3.zero ? EW_STATE_LIST.STATE_RUN : EW_STATE_LIST.STATE_IDLE);
		}
	}

	/// <summary>
	/// The swing begins: each weapon takes a new attack id and its hit object turns on for the
	/// targets on the other side; an attack with a fire range also hits all around.
	/// </summary>
	protected virtual void AttackStart(int param)
	{
		_inAttack = true;
		AttackBase attack = _allAttack != null && _allAttack.Length > _currentAttackIdx ? _allAttack[_currentAttackIdx] : null;
		if (attack != null && attack.CurrentAttackBeRange)
		{
			BulletBase.FireBullet(this, attack._bulletArray._bulletInfo[attack.CurrentBulletID], null);
			return;
		}
		foreach (Attacker weapon in _currentWeapon)
		{
			EW_CONST.ATTACK_ID++;
			weapon._attackID = EW_CONST.ATTACK_ID;
			weapon.InAttack = true;
			weapon.HitType = attack != null ? attack.CurrentAttackType : EW_HIT_TYPE.NORMAL;
			if (weapon._hitObject != null)
			{
				weapon._hitObject.layer = _attackColliLayer;
				if (weapon._hitObject.collider != null)
				{
					weapon._hitObject.collider.enabled = true;
				}
			}
		}
		if (attack != null && attack._fireRange > 0 && _currentWeapon.Count > 0 && CombatController.Instance != null)
		{
			attack.FireCapsuleDamage(thisTransform.position, _currentWeapon[0] as Attacker, Targets, TargetType);
		}
	}

	protected virtual void AttackEnd(int param)
	{
		_inAttack = false;
		foreach (Attacker weapon in _currentWeapon)
		{
			weapon.InAttack = false;
			if (weapon._hitObject != null)
			{
				weapon._hitObject.layer = _attackNoneLayer;
				if (weapon._hitObject.collider != null)
				{
					weapon._hitObject.collider.enabled = false;
				}
			}
		}
		ClearHitBackList();
	}

	protected virtual IEnumerator STATE_HURT()
	{
		_currentState = EW_STATE_LIST.STATE_HURT;
		PlayStateAni(_currentState, 0, true);
		_moveSpeed = Vector3.zero;
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;
		while (_inState)
		{
			if (_aniViewer == null || _aniViewer.AllOver())
			{
				SetNextState(_AI ? _AI.GetNextState(EW_STATE_LIST.STATE_HURT, false) : EW_STATE_LIST.STATE_IDLE);
				break;
			}
			if (_beHitType == EW_HIT_TYPE.FORCE_BACK)
			{
				CharMoveDirectly(true, -Vector3.forward * _hit_params[(int)ATTRIBUTE_INDEX.MOVE_SPEED]);
			}
			yield return null;
		}
		ChangeState(_nextState);
	}

	protected virtual IEnumerator STATE_BORN()
	{
		_currentState = EW_STATE_LIST.STATE_BORN;
		PlayStateAni(_currentState, 0, true);
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;
		while (_inState && _aniViewer != null && !_aniViewer.AllOver())
		{
			yield return null;
		}
		if (_nextState == EW_STATE_LIST.STATE_THREADHOLD)
		{
			_nextState = EW_STATE_LIST.STATE_IDLE;
		}
		ChangeState(_nextState);
	}

	/// <summary>
	/// What a state costs in rage; the skills set their own costs: the charge its rage cost, the
	/// warrior's guard the cost of a block.
	/// </summary>
	public bool HasEnoughPower(EW_STATE_LIST state, out float cost)
	{
		cost = 0f;
		if (state == EW_STATE_LIST.STATE_CHARGING && _charge != null)
		{
			cost = _charge.CurrentRageCost;
		}
		else if (state == EW_STATE_LIST.STATE_DEFENCE && _defense is WarriorDefense)
		{
			cost = ((WarriorDefense)_defense).CurrentRageCost;
		}
		return PowerPoint >= cost;
	}

	#endregion

	#region moves

	public void FaceToTarget()
	{
		if (_AI != null && _AI.TargetTransform != null)
		{
			Vector3 dir = _AI.TargetTransform.position - thisTransform.position;
			dir.y = 0f;
			if (dir.sqrMagnitude > 0f)
			{
				thisTransform.forward = dir;
			}
		}
	}

	public void FaceToTargetSmooth()
	{
		if (_AI != null)
		{
			_AI.RotateToTarget(Time.deltaTime);
		}
	}

	/// <summary>
	/// Moves at speed for this frame, in the character's own axes when local.
	/// </summary>
	public void CharMoveDirectly(bool local, Vector3 speed)
	{
		Vector3 motion = local ? thisTransform.TransformDirection(speed) : speed;
		_charController.Move((motion + _gravity) * Time.deltaTime);
	}

	/// <summary>
	/// Moves with the action for this frame: on at the speed the state set, or only down to the
	/// ground.
	/// </summary>
	public void CharMoveByAni(bool move)
	{
		_charController.Move(((move ? _moveSpeed : Vector3.zero) + _gravity) * Time.deltaTime);
	}

	public void ClearHitBackList()
	{
		foreach (ActionController target in _hitBackList)
		{
			if (target != null && target._beHitType == EW_HIT_TYPE.FORCE_BACK)
			{
				target._beHitType = EW_HIT_TYPE.NORMAL;
			}
		}
		_hitBackList.Clear();
	}

	#endregion

	#region hits

	/// <summary>
	/// The characters on the other side.
	/// </summary>
	List<ActionController> Targets
	{
		get { return ObjectType == EW_OBJECT_TYPE.OBJ_PLAYER ? CombatController.Instance.Enemys : CombatController.Instance.PlayerControllers; }
	}

	EW_OBJECT_TYPE TargetType
	{
		get { return ObjectType == EW_OBJECT_TYPE.OBJ_PLAYER ? EW_OBJECT_TYPE.OBJ_ENEMY : EW_OBJECT_TYPE.OBJ_PLAYER; }
	}

	/// <summary>
	/// Hits with the first weapon every target on the other side within range, up to angle off
	/// the facing.
	/// </summary>
	public void FireRangeDamage(float angle, EW_HIT_TYPE eht, float range)
	{
		if (_currentWeapon.Count == 0)
		{
			return;
		}
		AttackRegionSys.FireCapsuleDamage(range, thisTransform.position, _currentWeapon[0] as Attacker, Targets, TargetType, EW_OBJECT_TYPE.OBJ_MECHANISM, angle, eht);
	}

	/// <summary>
	/// A weapon's hit object or a bullet touches this character: the player's weapons hit enemies
	/// and mechanisms, the others' weapons hit the player.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		MessageReciever reciever = other.GetComponent<MessageReciever>();
		if (reciever == null)
		{
			return;
		}
		int hostileLayer = ObjectType == EW_OBJECT_TYPE.OBJ_PLAYER ? EW_CONST.LAYER_ENEMY_WEAPON : EW_CONST.LAYER_PLAYER_WEAPON;
		if (other.gameObject.layer != hostileLayer)
		{
			return;
		}
		if (reciever.parent != null)
		{
			OnHurtRegion(reciever.parent, reciever.parent.HitType);
		}
		else if (reciever._bParent != null)
		{
			OnHurtRegion(reciever._bParent, reciever._bParent._hitType);
		}
	}

	/// <summary>
	/// A melee hit: a guard may block it; else the weapon counts the damage against this
	/// character's defence, may add a dot, plays its effect and sound, and this character flashes,
	/// takes the damage and is hurt.
	/// </summary>
	public void OnHurtRegion(Attacker weapon, EW_HIT_TYPE eht)
	{
		ActionController attacker = weapon.Owner;
		if (!IsAlive || attacker == this || HasActionSwitchFlag(ACTION_SWITCH_DATA.IMMUNE_TO_HIT) || HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND))
		{
			return;
		}
		if (attacker is Mechanism && ((Mechanism)attacker).MType == Mechanism.MechanismType.CURE)
		{
			Cure(weapon.BaseValue * attacker.Hit_Params[(int)EW_HIT_PARAMS.CURE_POINT]);
			return;
		}
		if (_defense != null && _defense.CanBlock())
		{
			Vector3 direction = attacker.thisTransform.position - thisTransform.position;
			_defense.Onblock(ref direction, false);
			_defense.BlockTarget(weapon, eht);
			_defense.PlayEffect(weapon);
			return;
		}

		float damage;
		bool isCritical;
		EW_HIT_DAMAGE_TYPE damageType;
		weapon.CountHit(this, attacker.CurrentDamageSet, out damage, out isCritical, out damageType);
		weapon.HitPlayer(this, AddDot);
		attacker._hitInAttack = true;
		if (attacker.IsPlayerSelf && !attacker.HasActionSwitchFlag(ACTION_SWITCH_DATA.NO_RAGE_RECOVER))
		{
			attacker.PowerPoint += attacker._hit_params[(int)EW_HIT_PARAMS.RAGE_RESTORE];
		}
		Vector3 point = thisTransform.position + Vector3.up;
		weapon.PlayHitEffect(ObjectType, ref point, isCritical, damageType);
		if (eht == EW_HIT_TYPE.FORCE_BACK)
		{
			attacker._hitBackList.Add(this);
		}
		if (attacker._currentState == EW_STATE_LIST.STATE_DASH && attacker._currentWeapon.IndexOf(weapon) == 0)
		{
			attacker._dash._isHitTarget = true;
			attacker._dash.OnHitTarget();
		}
		OnHurt(damage, attacker, eht);
	}

	/// <summary>
	/// A bullet's hit, while it has hits left: a guard may block a direct shot; else the bullet
	/// counts the damage and may add a dot.
	/// </summary>
	public void OnHurtRegion(BulletBase bullet, EW_HIT_TYPE eht)
	{
		if (!IsAlive || !bullet.CanHit || HasActionSwitchFlag(ACTION_SWITCH_DATA.IMMUNE_TO_HIT) || HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_GODHAND))
		{
			return;
		}
		if (_defense != null && _defense.CanBlock())
		{
			Vector3 direction = bullet.thisTransform.position - thisTransform.position;
			_defense.Onblock(ref direction, true);
			bullet.OnBlock();
			if (!bullet.CanHit)
			{
				return;
			}
		}
		float damage;
		bullet.CountHit(this, AddDot, out damage);
		OnHurt(damage, bullet._owner, eht);
	}

	/// <summary>
	/// The damage set of the attack being swung, 2 (physical) out of an attack.
	/// </summary>
	int CurrentDamageSet
	{
		get { return _allAttack != null && _allAttack.Length > _currentAttackIdx ? _allAttack[_currentAttackIdx].DamageSet : 2; }
	}

	void OnHurt(float damage, ActionController attacker, EW_HIT_TYPE eht)
	{
		if (MaterialManager.Instance != null)
		{
			MaterialAnimUtil.FlashActor(MaterialManager.Instance, thisObject, Color.red, 0.1f);
		}
		if (_AI != null && attacker != null)
		{
			_AI.SetThreat(damage, attacker);
		}
		if (IsPlayerSelf && CombatController.Instance != null)
		{
			CombatController.Instance._hud.HeadFlash(true);
			CombatController.Instance._hud.FrameFlash(true);
		}
		TakeDamage(damage);
		if (IsAlive && !HasActionSwitchFlag((int)EW_STATE_SWITCH.FLAG_SUPERARMOR))
		{
			_beHitType = eht;
			SetNextState(EW_STATE_LIST.STATE_HURT);
		}
	}

	void TakeDamage(float damage)
	{
		_hit_params[(int)EW_HIT_PARAMS.HP] = Mathf.Max(0f, HitPoint - damage);
		if (_bloodBar != null)
		{
			_bloodBar.ChangeValue(HitPoint / _charInfo._totalHp);
		}
		if (HitPoint <= 0f && IsAlive)
		{
			HandleDie();
		}
	}

	/// <summary>
	/// Whether a hit with this chance (0 to 1) adds its dot.
	/// </summary>
	public bool CanHaveDotEffect(float chance)
	{
		return UnityEngine.Random.Range(0f, 1f) < chance;
	}

	/// <summary>
	/// A damage over time: valueTotal over time seconds in one-second ticks, the last one for the
	/// part of a second left. A freeze also stops
	/// the character while it lasts.
	/// </summary>
	public void AddDot(EW_HIT_DOT_TYPE_SET dotType, float time, float valueTotal)
	{
		if (!IsAlive || time <= 0f)
		{
			return;
		}
		_dots.Add(new HIT_DotSys(dotType, time, valueTotal));
		if (dotType == EW_HIT_DOT_TYPE_SET.FREEZE)
		{
			SetActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN);
			_moveDirection = Vector3.zero;
		}
	}

	void UpdateDots()
	{
		for (int i = _dots.Count - 1; i >= 0 && IsAlive; i--)
		{
			HIT_DotSys dot = _dots[i];
			dot._tickTimer += Time.deltaTime;
			float tick = Mathf.Min(1f, dot._timeLeft);
			if (dot._tickTimer >= tick)
			{
				dot._tickTimer -= tick;
				dot._timeLeft -= tick;
				TakeDamage(dot._damagePerTick * tick);
			}
			if (dot._timeLeft <= 0f)
			{
				_dots.RemoveAt(i);
			}
		}
		if (!_dots.Exists(dot => dot._type == EW_HIT_DOT_TYPE_SET.FREEZE))
		{
			ClearActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN);
		}
	}

	public void AddComboCount()
	{
		if (IsPlayerSelf && ComboCounter.Instance != null)
		{
			ComboCounter.Instance.AddCombo();
		}
	}

	#endregion

	#region death

	/// <summary>
	/// Hit points at 0: the character stops, its arrow, bar and name go back to the pool, it
	/// fades out and is removed a moment later.
	/// </summary>
	protected virtual void HandleDie()
	{
		_isDead = true;
		_inState = false;
		_moveDirection = Vector3.zero;
		if (InAttack)
		{
			AttackEnd(0);
		}
		if (_arrow != null)
		{
			_arrow.Dismiss();
			_arrow = null;
		}
		if (_bloodBar != null)
		{
			_bloodBar.Dismiss();
			_bloodBar = null;
		}
		if (_monsterName != null)
		{
			_monsterName.Dismiss();
			_monsterName = null;
		}
		if (ObjectType == EW_OBJECT_TYPE.OBJ_ENEMY && TutorialManager.Instance != null)
		{
			TutorialManager.Instance.OnKillEnemy();
		}
		if (_lootTrigger != null)
		{
			_lootTrigger.Drop(thisTransform.position);
		}
		if (MaterialManager.Instance != null)
		{
			MaterialAnimUtil.FadeoutEffect(MaterialManager.Instance, thisObject, 0.5f, 1f);
		}
		if (ObjectType != EW_OBJECT_TYPE.OBJ_PLAYER)
		{
			StartCoroutine(DestroyLater(1.5f));
		}
	}

	IEnumerator DestroyLater(float delay)
	{
		yield return new WaitForSeconds(delay);
		DestoryObject();
	}

	/// <summary>
	/// Leaves the fight: out of the combat lists, its materials dropped, back to the pool.
	/// </summary>
	public virtual void DestoryObject()
	{
		_inState = false;
		StopAllCoroutines();
		if (CombatController.Instance != null)
		{
			CombatController.Instance.Enemys.Remove(this);
		}
		if (MaterialManager.Instance != null)
		{
			MaterialAnimUtil.DisableActor(MaterialManager.Instance, thisObject);
			MaterialManager.Instance.UnregisterMaterial(thisObject);
		}
		if (GameObjectPool.Instance != null)
		{
			GameObjectPool.Instance.Release(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	#endregion

	#region arrow, health bar and name

	/// <summary>
	/// The node over the head, where the bar and the name sit.
	/// </summary>
	Transform HeadNode
	{
		get
		{
			GameObject head = Utils.GetNode("head", gameObject);
			return head != null ? head.transform : thisTransform;
		}
	}

	public void SetArrow(Arrow arrow)
	{
		_arrow = arrow;
		arrow.Self = thisTransform;
	}

	public void SetBloodBar(EZBloodBar bloodBar)
	{
		_bloodBar = bloodBar;
		bloodBar.Anchor = HeadNode;
		bloodBar.SetValue(HitPoint / _charInfo._totalHp);
	}

	public void SetMonsterName(MonsterName monsterName)
	{
		_monsterName = monsterName;
		monsterName.Anchor = HeadNode;
	}

	#endregion

	#region skills

	ChargeBase _charge;
	DashBase _dash;

	/// <summary>
	/// A skill starts from idle, a run or a swing.
	/// </summary>
	bool CanStartSkill
	{
		get { return _currentState == EW_STATE_LIST.STATE_IDLE || _currentState == EW_STATE_LIST.STATE_RUN || _currentState == EW_STATE_LIST.STATE_ATTACK; }
	}

	/// <summary>
	/// The guard button: a guard being let go takes it up again, else the guard begins.
	/// </summary>
	void StartDefense()
	{
		if (_currentState == EW_STATE_LIST.STATE_DEFENCE)
		{
			_defense.OnEnableDefense(true);
		}
		else if (CanStartSkill)
		{
			SetNextState(EW_STATE_LIST.STATE_DEFENCE);
		}
	}

	/// <summary>
	/// The guard runs its steps each frame, from PREPARE (the warrior's guard) or READY (an
	/// automatic guard), until it hands on to the next state; a parry's clip fires its strike.
	/// </summary>
	protected virtual IEnumerator STATE_DEFENCE()
	{
		_currentState = EW_STATE_LIST.STATE_DEFENCE;
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;
		_moveSpeed = Vector3.zero;
		_defense.InitStateAni(ref _stateCode, ref _aniViewer);
		_aniViewer.ConnectFuntion(ref _aniViewer.AttackIsStart, DefenseAttackStart);
		_aniViewer.ConnectFuntion(ref _aniViewer.AttackIsEnd, AttackEnd);
		_defense.ChangeStep(_defense is AutoDefense ? EW_DEFENCE_ACTION.READY : EW_DEFENCE_ACTION.PREPARE);
		while (_inState)
		{
			_defense.UpdateLogic();
			yield return null;
		}
		_aniViewer.DisconnectFuntion(ref _aniViewer.AttackIsStart, DefenseAttackStart);
		_aniViewer.DisconnectFuntion(ref _aniViewer.AttackIsEnd, AttackEnd);
		AttackEnd(0);
		_defense.ChangeStep(EW_DEFENCE_ACTION.DISABLE);
		ClearActionSwitchFlag(ACTION_SWITCH_DATA.IMMUNE_TO_HIT);
		ChangeState(_nextState);
	}

	void DefenseAttackStart(int code)
	{
		if (_defense.DefenseStep == EW_DEFENCE_ACTION.PARRYATT || _defense.DefenseStep == EW_DEFENCE_ACTION.PARRYATT1)
		{
			_defense.FireBullet();
			_defense.FireCapsuleDamage(_currentWeapon[0] as Attacker);
			// an enemy's guard strikes back with its range hit above, the warrior's guard with the
			// parry's swing: the weapon hits at the guard's damage scale until the clip ends
			if (_defense is WarriorDefense)
			{
				WeaponHit((Attacker)_currentWeapon[0], true);
			}
		}
	}

	/// <summary>
	/// The charge runs its steps each frame while it lasts; the release clip fires the level's
	/// shot and, with a fire range, hits all round. Leaving it ends its cover, and a charge cut
	/// short stops its loop, camera and effects.
	/// </summary>
	protected virtual IEnumerator STATE_CHARGING()
	{
		_currentState = EW_STATE_LIST.STATE_CHARGING;
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;
		_moveSpeed = Vector3.zero;
		_charge.InitStateAni(ref _stateCode, ref _aniViewer);
		_charge.ResetAllAttack();
		_aniViewer.ConnectFuntion(ref _aniViewer.AttackIsStart, ChargeAttackStart);
		_charge.ChangeStep(EW_CHARGE_ACTION.PREPARE);
		while (_inState)
		{
			_charge.UpdateLogic();
			yield return null;
		}
		_aniViewer.DisconnectFuntion(ref _aniViewer.AttackIsStart, ChargeAttackStart);
		if (_charge.CurrentChargeStep != EW_CHARGE_ACTION.RELEASE)
		{
			CameraController.Inst().StopPreserveEffect();
			SoundManager.Instance.StopSoundEffect("charging_loop");
			_charge.StopAllChargingParticleEffect();
		}
		foreach (EW_STATE_SWITCH flag in new[] { EW_STATE_SWITCH.FLAG_GODHAND, EW_STATE_SWITCH.FLAG_GODHAND_ROTATE, EW_STATE_SWITCH.FLAG_PERFECT_DEF, EW_STATE_SWITCH.FLAG_SUPERARMOR, EW_STATE_SWITCH.FLAG_BLOCK_AWAY })
		{
			ClearActionSwitchFlag((int)flag);
		}
		ChangeState(_nextState);
	}

	void ChargeAttackStart(int code)
	{
		if (_charge.CurrentChargeStep != EW_CHARGE_ACTION.RELEASE)
		{
			return;
		}
		_charge.FireBullet();
		if (_charge._fireRange > 0f)
		{
			_charge.FireCapsuleDamage(thisTransform.position, _currentWeapon[0] as Attacker);
		}
	}

	/// <summary>
	/// The dash runs its steps each frame until it hands on to the next state. The first weapon
	/// hits while it rushes; a second one, the splash, takes its share of the first's damage and
	/// hits when the strike after a hit begins.
	/// </summary>
	protected virtual IEnumerator STATE_DASH()
	{
		_currentState = EW_STATE_LIST.STATE_DASH;
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;
		_moveSpeed = Vector3.zero;
		_dash.InitStateAni(ref _stateCode, ref _aniViewer);
		Attacker main = (Attacker)_currentWeapon[0];
		Attacker splash = _currentWeapon.Count > 1 ? (Attacker)_currentWeapon[1] : null;
		if (splash != null)
		{
			_dash.GetAspDamage(main, splash);
		}
		FaceToTarget();
		WeaponHit(main, true);
		_aniViewer.ConnectFuntion(ref _aniViewer.AnimationOver, _dash.OnAniOver);
		_aniViewer.ConnectFuntion(ref _aniViewer.AttackIsStart, DashAttackStart);
		_dash.ChangeStep(EW_DASH_ACTION.START);
		while (_inState)
		{
			_dash.UpdateLogic(0f);
			yield return null;
		}
		_aniViewer.DisconnectFuntion(ref _aniViewer.AnimationOver, _dash.OnAniOver);
		_aniViewer.DisconnectFuntion(ref _aniViewer.AttackIsStart, DashAttackStart);
		WeaponHit(main, false);
		if (splash != null)
		{
			WeaponHit(splash, false);
		}
		ChangeState(_nextState);
	}

	void DashAttackStart(int code)
	{
		if (code == _stateCode[(int)EW_STATE_LIST.STATE_DASH].code[(int)EW_DASH_ACTION.FIRE] && _currentWeapon.Count > 1)
		{
			WeaponHit((Attacker)_currentWeapon[0], false);
			WeaponHit((Attacker)_currentWeapon[1], true);
		}
	}

	/// <summary>
	/// Turns one weapon's hit object on, with a new attack id, or off.
	/// </summary>
	void WeaponHit(Attacker weapon, bool on)
	{
		if (on)
		{
			EW_CONST.ATTACK_ID++;
			weapon._attackID = EW_CONST.ATTACK_ID;
			weapon.HitType = EW_HIT_TYPE.NORMAL;
		}
		weapon.InAttack = on;
		weapon._hitObject.layer = on ? _attackColliLayer : _attackNoneLayer;
		weapon._hitObject.collider.enabled = on;
	}

	#endregion

	#region level

	/// <summary>
	/// A heal spot's touch: hit points back, up to the full.
	/// </summary>
	void Cure(float value)
	{
		_hit_params[(int)EW_HIT_PARAMS.HP] = Mathf.Min(_charInfo._totalHp, HitPoint + value);
	}

	/// <summary>
	/// Back on its feet with its stats, full hit points and no rage.
	/// </summary>
	public void Revive()
	{
		Spawn(_attributeList, _id);
	}

	#endregion
}
