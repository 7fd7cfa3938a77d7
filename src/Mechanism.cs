/*
 * Drives a trap, cure or destroyable object as an ActionController whose behaviour runs through
 * idle and attack state coroutines. Awake reads the Trigger on the parent and sets action switch
 * flags, and Start builds the attributes, spawns and goes to idle. In each state loop the
 * mechanism's AI counts time and sends key presses or releases into ButtonAction, which asks for
 * the next state. On death it plays a sound, swaps models and fires ActiveRefMechanism, which
 * clears ENEMY_RETURN on a linked mechanism half a second later.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Mechanism : ActionController 
{
	/// <summary>
	/// Taken from the parent in Awake; Start, OnActive, OnDeactive and AttackEnd read it, so the
	/// parent is expected to carry a Trigger.
	/// </summary>
	Trigger				_trigger;
    /// <summary>
    /// In the code here, MType is only compared with DESTORYABLE_DISAPPEARED, in DestoryObject.
    /// </summary>
    public enum MechanismType
    {
        TRAP                      = 0,
        CURE                      = 1,
        DESTORYABLE_DISAPPEARED   = 2,
        DESTORYABLE_STAY          = 3,
    }

	public MechanismType MType;
	public string _hitSound;
	public string _destoryedSound;

	public GameObject _consistentEffect;
	/// <summary>
	/// Set once the idle loop has started the consistent effect, so the effect is started a single
	/// time.
	/// </summary>
	private bool _consistentEffectIsPlay = false;
	public GameObject _lightingEnabledModel;
	public FrameAnimation _frameAnimation;

	public Mechanism referenceMechanism;
	/// <summary>
	/// Start subscribes the referenced mechanism's OnActiveRefMechanism, and HandleDie invokes it.
	/// </summary>
	public Action ActiveRefMechanism;

	/// <summary>
	/// Their renderers are hidden in Spawn and in idle, and shown only while attacking.
	/// </summary>
	public GameObject[] MightUnseenObjects;

	/// <summary>
	/// Stays -1 until STATE_IDLE gets a particle id from InitPlayer; DestoryObject and OnSleep stop
	/// the effect by this id.
	/// </summary>
	int _ppConsistentPid = -1;
	
	public Trigger M_Trigger
	{
		get{return _trigger;	}
	}
	
	// Use this for initialization
	protected override void Awake () 
	{
		thisTransform = transform;
		thisObject = gameObject;

        if (_bodyRender != null && _bodyMaterial != null)
        {
            _bodyRender.material = _bodyMaterial;
        }
		
		AniViewer = GetComponentInChildren<AnimationViewer>();
		if(AniViewer != null)
			AniViewer._owner = this;
		
		ObjectType = EW_OBJECT_TYPE.OBJ_MECHANISM;

		// STATE_THREADHOLD means no next state has been requested yet; each state coroutine resets
		// it on entry.
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		
		_attackNodeTransform = Utils.GetNode("attack_offset", thisObject).transform;
		
		_attackColliLayer = EW_CONST.LAYER_ENEMY_WEAPON;
		_attackNoneLayer = EW_CONST.LAYER_NONE;
		
		_currentWeapon = new System.Collections.ArrayList();
		
		_lootTrigger = thisObject.GetComponent(typeof(LootTrigger)) as LootTrigger;
		
		_trigger = transform.parent.GetComponent(typeof(Trigger)) as Trigger;
		if(_trigger)
		{
			// Non-destroyable triggers get ENEMY_RETURN and destroyable ones get ENEMY_DEAD.
			if(_trigger.Type!=Trigger.TYPE.MECHANISM_DESTROYABLE)
			{
                SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_RETURN);
			}
			else
			{
                SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_DEAD);
			}
		}

        SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_ATTACK);
        SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_COUNTER_ATTACK);
        SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_PLAYER_DEAD);
		
		// The explicit cast throws if the assigned AI is some other non-null type; the later casts
		// to MechanismAI rely on this.
		_AI = (MechanismAI)_AI;
		
		// -1 marks each damage-over-time slot as empty.
		for(int i = 0; i < _dotID.Length; i++)
			_dotID[i] = -1;
	}
	
	protected override void Start()
	{
		base.Start();
		
		AttributeList attribute = ScriptableObject.CreateInstance<AttributeList>();

        // With no id, the object name is used and no enemy data is loaded.
        if (_id.Length == 0)
        {
            _id = gameObject.name;
        }
        else
        {
            if (_trigger.Type == Trigger.TYPE.MECHANISM_DESTROYABLE && GameManager.Instance != null)
            {
                EnemyData enemyData = GameManager.Instance.EnemyDataManager[_id];
                attribute.setData(enemyData);
            }
        }

		if(_trigger.AttributeListOverride != null)
		{
			// Only the first CURE_POINT entry of the override is copied.
			for(int i=0; i<_trigger.AttributeListOverride._equipAttributes.Length; ++i)
			{
				EW_HIT_PARAMS hitParam = _trigger.AttributeListOverride._equipAttributes[i].HitParames;
				if(hitParam == EW_HIT_PARAMS.CURE_POINT)
				{
					attribute._attribute[(int)hitParam] = _trigger.AttributeListOverride._equipAttributes[i].HitValues;
					break;
				}
			}
		}
		
		// Whatever the loop stored, the cure point leaves this step as 1f.
		attribute._attribute[(int)EW_HIT_PARAMS.CURE_POINT] = 1f;

		if(attribute._attribute[(int)EW_HIT_PARAMS.CURE_POINT] < 0.01f)
			attribute._attribute[(int)EW_HIT_PARAMS.CURE_POINT] = 1f;

        Spawn(attribute, _id);
		
		// Auto-active triggers start looping attacks without OnActive.
		if(_trigger.Type == Trigger.TYPE.MECHANISM_AUTO_ACTIVE)
			((MechanismAI)_AI)._isAttackAutoLoop = true;

		// Besides toggling models, this stops this component's coroutines and calls
		// ChangeState(STATE_IDLE) after Spawn has made its own state choice.
		DeactiveNoLightingModel();

		if(referenceMechanism)
		{
			// The linked mechanism is put to sleep by setting its ENEMY_RETURN flag, which stays
			// set until this one dies.
			ActiveRefMechanism += referenceMechanism.OnActiveRefMechanism;
			referenceMechanism.OnSleepRefMechanism();
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		if(referenceMechanism)
		{
			// Clearing the delegate drops every subscriber, including the linked mechanism.
			ActiveRefMechanism = null;
		}

        ActiveRefMechanism = null;
	}

	/// <summary>
	/// With a lighting model present, the animated model is hidden and the frame animation shown in
	/// its place.
	/// </summary>
	public void DeactiveNoLightingModel()
	{
		if( _lightingEnabledModel )
		{
			if(AniViewer)
				AniViewer.gameObject.SetActiveRecursively(false);
			if(_frameAnimation)
				_frameAnimation.gameObject.SetActiveRecursively(true);
		}

		StopAllCoroutines();
		ChangeState( EW_STATE_LIST.STATE_IDLE );
	}


	public void EnabledLightingMeshRenderObjs()
	{
		if( _lightingEnabledModel )
		{
			_lightingEnabledModel.SetActiveRecursively(true);
		}
	}
	 
	protected override void EquitWeaponAndArmorData()
	{
	//init param
		int i=0;
		// Walks the first ten equip slots, so _equip and _equiptInstance need at least ten
		// entries.
		for(i=0; i<10; ++i)
		{
			if(_equip[i] != null&&_equiptInstance[i] != null)
			{
				if(_equiptInstance[i].active)
				{
					if(_equip[i].ObjectType == EW_OBJECT_TYPE.OBJ_ATTACK)
					{
						float baseValue = 0f;
						Attacker attacker = _equip[i] as Attacker;
						// Attack parts take the trigger's override attributes and sit on the none
						// layer.
						attacker._attributeList = _trigger.AttributeListOverride;
						attacker._hitObject.layer = _attackNoneLayer;
						attacker.AddToTarget(ref _hit_params, ref baseValue);
						
						// Any other weapon type gets a quarter of the first current weapon's base
						// value, e.g. 40 becomes 10; index 0 must hold an Attacker.
						if(attacker.WeaponType != EW_WEAPON_TYPE.WEAPON_PRIMARY && attacker.WeaponType != EW_WEAPON_TYPE.WEAPON_SECONDARY)
							attacker.BaseValue = (_currentWeapon[0] as Attacker).BaseValue / 4f;
					}
					else if(_equip[i].ObjectType == EW_OBJECT_TYPE.OBJ_ARMOR)
					{
						Defender defender = _equip[i] as Defender;
						// Armour adds its values into _hit_params and _baseDefence.
						defender.AddToTarget(ref _hit_params, ref _baseDefence);
					}
				}
			}
		}
	}

	public override void Spawn( AttributeList abl, string id)
	{
		_attributeList = abl;
		// Attributes are copied first so the equipment step adds on top of them; _attribute needs
		// at least _hit_params.Length entries.
		Array.Copy(_attributeList._attribute, _hit_params, _hit_params.Length);
		EquitWeaponAndArmorData();
		ResetData();
		
		_id = id;
		
		if(_needBorn)
		{
			ChangeState(EW_STATE_LIST.STATE_BORN);
		}
		else
		{
			ChangeState(EW_STATE_LIST.STATE_IDLE);
		}		
		
		if(_AI)
		{
			_targetTransform = _AI.TargetTransform;
			_currentAttackIdx = 0;
			
			// AI key events go to ButtonAction, which turns them into state changes.
			_AI.ConnectFuntion( ref _AI.KeyPress, ButtonAction);
			_AI._owner = this;
			_AI.InitAttackModule(ref _allAttack);
		}

        foreach (GameObject child in MightUnseenObjects)
        {
            child.renderer.enabled = false;
        }

		// Set last, after attributes, state and AI are in place.
		_isSpawned = true;
	}

	public void OnActive()
	{
		// Only an idle mechanism begins attacking here.
		if(_currentState == EW_STATE_LIST.STATE_IDLE)
			SetNextState(EW_STATE_LIST.STATE_ATTACK);
		if(_trigger.Type == Trigger.TYPE.MECHANISM_ONCE_AUTOLOOP || _trigger.Type == Trigger.TYPE.MECHANISM_LOOP)
			((MechanismAI)_AI)._isAttackAutoLoop = true;
	}

	public void OnDeactive()
	{
		// Only LOOP stops auto-looping, so ONCE_AUTOLOOP keeps attacking after deactivation.
		if(_trigger.Type == Trigger.TYPE.MECHANISM_LOOP)
			((MechanismAI)_AI)._isAttackAutoLoop = false;
	}

	protected void AttackButtonAction( bool isPress , ButtonInput.BUTTONID buttonId)
	{
		if(!isPress)
		{
			SetNextState(EW_STATE_LIST.STATE_IDLE);
		}
	}
	
	public override void ButtonAction( bool isPress , ButtonInput.BUTTONID buttonId)
	{
		switch(buttonId)
		{
			// ATTACK and MAX both set the press flag; STATE_IDLE uses MAX with false to clear it.
			case ButtonInput.BUTTONID.ATTACK:
				_attackIsPress = isPress;
				break;
			case ButtonInput.BUTTONID.MAX:
				_attackIsPress = isPress;
				break;
		}

		// A press in idle asks for attack, and a release during attack asks for idle.
		switch(_currentState)
		{
			case EW_STATE_LIST.STATE_IDLE:
				if(_attackIsPress) 
				{
					SetNextState(EW_STATE_LIST.STATE_ATTACK);
				}
				break;
			case EW_STATE_LIST.STATE_ATTACK:
				if(!_attackIsPress)
				{
					SetNextState(EW_STATE_LIST.STATE_IDLE);
				}
				break;
		}
		
		_actionKeyIsPress = _attackIsPress;
	}

	protected override IEnumerator STATE_ATTACK()
	{
		// HP is set to 1 each time an attack begins.
		_hit_params[(int)EW_HIT_PARAMS.HP] = 1.0f;

        foreach (GameObject child in MightUnseenObjects)
        {
            child.renderer.enabled = true;
        }

		_currentState = EW_STATE_LIST.STATE_ATTACK;
		
		int stateIdx = (int)_currentState;
		CurrentAniCodeIdx = _allAttack[_currentAttackIdx].AniCodeIdx;
		_allAttack[_currentAttackIdx].InitStateAni( ref _stateCode ,ref  _aniViewer);
		
		// The attack offset is the distance of the attack_offset node along local z, sign dropped.
		_attackOffset = Mathf.Abs(_attackNodeTransform.localPosition.z);

		if(AniViewer)
		{
			AniViewer.OnChangeState( _stateCode[stateIdx].code[CurrentAniCodeIdx] ,true , 1f);
			// These three callbacks are disconnected after the loop, so each attack connects them
			// afresh.
			AniViewer.ConnectFuntion(ref AniViewer.AnimationOver, AttackAniOver);
			AniViewer.ConnectFuntion(ref AniViewer.AttackIsStart, AttackStart);
			AniViewer.ConnectFuntion(ref AniViewer.AttackIsEnd, AttackEnd);
		}

        SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_PLAYERDAMAGE);
        SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_COUNTER_ATTACK);
        SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_ATTACK);
		
		_moveSpeed = Vector3.zero;
		
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		_inState = true;

		AttackStart(0);

		float timeCount = 0f;
		while(_inState)
		{
			if(_AI)
			{
				// The attack is restarted each frame InAttack is false, so it repeats while the
				// state lasts.
				if(!InAttack)
					AttackStart(0);

				timeCount += Time.deltaTime;
				// MechanismAI releases the attack key once timeCount passes its hold time, which
				// leads ButtonAction to ask for idle.
				_AI.UpdateAttack(ref timeCount, Time.deltaTime);
			}
			yield return null;
		}
		
		_attackIsPress = false;
		
        // ENEMY_ATTACK, set above, is left set on exit.
        ClearActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_PLAYERDAMAGE);
        ClearActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_COUNTER_ATTACK);
		
		if(AniViewer)
		{
			AniViewer.DisconnectFuntion(ref AniViewer.AnimationOver, AttackAniOver);
			AniViewer.DisconnectFuntion(ref AniViewer.AttackIsStart, AttackStart);
			AniViewer.DisconnectFuntion(ref AniViewer.AttackIsEnd, AttackEnd);
		}

		// AttackEnd runs once more so the final attack's end handling runs, including re-enabling
		// a LOOP trigger.
		AttackEnd(0);
		
		ChangeState( _nextState );
	}

	public override void DestoryObject()
	{
		// Ends whichever state loop is running at its next pass.
		_inState = false;
		
		if( MType == MechanismType.DESTORYABLE_DISAPPEARED && AniViewer != null )
			AniViewer.gameObject.SetActiveRecursively(false);		

		if(ParticleManager.Instance && _consistentEffect)
		{
			// The consistent effect is stopped with 0.01f here, against 1f in OnSleep.
			ParticleManager.Instance.StopParticle(_ppConsistentPid, 0.01f);
		}
		
		base.DestoryObject();

		// Cleared after the base call so the idle loop cannot start the effect again.
		_consistentEffect = null;
	}

	protected override void AttackStart(int param)
	{
		base.AttackStart(param);
		
		//Play attack sound effect
		if(_hitSound.Length > 0)
		{
			SoundManager.Instance.PlaySoundEffect(_hitSound, thisTransform.position);                        
		}
	}

	protected override void AttackEnd(int param)
	{
		base.AttackEnd(param);
		
		// A LOOP trigger is re-enabled at the end of each attack, so it can fire again.
		if(_trigger.Type == Trigger.TYPE.MECHANISM_LOOP)
		{
			_trigger.IsTriggerEnabled = true;
		}
	}

	public void OnSleep()
	{
		ParticleManager.Instance.StopParticle(_ppConsistentPid, 1f);
	}

	protected override void HandleDie()
	{
		//Play Destroy Sound Effect
		if(_destoryedSound.Length > 0)
		{
			SoundManager.Instance.PlaySoundEffect(_destoryedSound, thisTransform.position);                        
		}
		
		base.HandleDie();
		
		// Turns the lighting model off and the animated model back on; the reference is cleared so
		// this runs once, and AniViewer must exist.
		if(_lightingEnabledModel)
		{
			_lightingEnabledModel.SetActiveRecursively(false);
			AniViewer.gameObject.SetActiveRecursively(true);
			_lightingEnabledModel = null;
		}

		// Destroying a chest notifies the tutorial and marks the box as open.
		if(_type.Equals("chest"))
		{	
			TutorialManager.Instance.OnDestroyChest();
			CombatController.Instance.BoxIsOpen = true;
		}
		
		if(referenceMechanism)
		{
			ActiveRefMechanism();
		}
	}

	public void OnActiveRefMechanism()
	{
		StartCoroutine(DoActiveRefMechanism());
	}

	public IEnumerator DoActiveRefMechanism()
	{
		// After half a second, the linked mechanism's ENEMY_RETURN flag is cleared.
		yield return new WaitForSeconds(0.5f);
		ClearActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_RETURN);
	}

	public void OnSleepRefMechanism()
	{
		SetActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_RETURN);
	}

	protected override IEnumerator STATE_IDLE()
	{
		_currentState = EW_STATE_LIST.STATE_IDLE;
		_beHitType = EW_HIT_TYPE.NORMAL;
        foreach (GameObject child in MightUnseenObjects)
        {
            child.renderer.enabled = false;
        }
		
		int stateIdx = (int)_currentState;
		CurrentAniCodeIdx = 0;
		
		if(AniViewer)
		{
            // The idle animation is skipped only for an enemy carrying ENEMY_HIT on a non-server
            // instance.
            if (!(ObjectType == EW_OBJECT_TYPE.OBJ_ENEMY && HasActionSwitchFlag(AI.ACTIONSWITCH.ENEMY_HIT) && !NetworkManager.Instance._isServer))
                AniViewer.OnChangeState(_stateCode[stateIdx].code[CurrentAniCodeIdx]);
		}
		
		_moveSpeed = Vector3.zero;
		
		_nextState = EW_STATE_LIST.STATE_THREADHOLD;
		
		_inState = true;
		
		_runSpeedScale = 0f;
		
		float timeCount = 0;
		if(_AI)
		{
			_AI.EnterIdle(ref timeCount);
			// Clears any press left over from the attack state.
			ButtonAction(false, ButtonInput.BUTTONID.MAX);
		}
		
		while(_inState)
		{
			if(_AI)
			{
				// The AI reads the timer before this frame's time is added; MechanismAI resets it
				// to 0 when it presses attack.
				_AI.UpdateIdle(ref timeCount);
				timeCount += Time.deltaTime;
			}
			// The consistent effect is started here at the current position, with -1f passed as
			// its duration.
			if(_consistentEffect && !_consistentEffectIsPlay && ParticleManager.Instance != null)
			{
				Vector3 pos = thisTransform.position;
				ParticleManager.Instance.InitPlayer(_consistentEffect, -1f, ref pos, out _ppConsistentPid);
				ParticleManager.Instance.PlayDirectly(_ppConsistentPid);
				_consistentEffectIsPlay = true;
			}
			yield return null;
		}
		
		// Run speed, zeroed while idle, is restored before the next state.
		_runSpeedScale = 1f;
		
		ChangeState(_nextState);
	}
}
