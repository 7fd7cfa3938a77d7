/*
 * Drives an enemy by turning distance and threat into simulated input: it sends stick and key
 * commands through CommandEvent, which passes them to whatever handlers are subscribed on KeyPress
 * and StickPress. InitAttackModule and InitSkillModule turn each move's distance band into squared
 * ranges and weights, which GetRightDistance reads through GetActionID to pick an attack or a
 * skill for a squared distance. A THREAT_ACTOR created in Awake decides which player is the
 * target; InitThreatManager and SetThreat fill it, and RemoveThreatTarget and Update prune it.
 * GetNextState picks the state that follows an attack or a hurt from cumulative chance thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI : MonoBehaviour
{
	/////////////////////////////敌人AI参数
	public int _skillWeight;	
	public ActionController _owner;
	
	/// <summary>
	/// Turns on the cumulative idle, run-random and provocate table that InitAttackModule builds
	/// and GetNextState reads; without it GetNextState always answers idle.
	/// </summary>
	public bool _hasSpecialAction;
	public int _chanceForIdle;
	public int _chanceForProvocate;
	public int _chanceForRunRandom;
	
	public float _holdTimeInIdleMax = 2.0f;
	public float _holdTimeInIdleMin = 3.0f;
	
	public float _holdTimeInRunMax = 2.0f;
	public float _holdTimeInRunMin = 3.0f;
	
	public float _holdTimeInIdle=3;
	public float _holdTimeInRun=0.3f;

	public float _holdTimeInRunRandomMin=4;
	public float _holdTimeInRunRandomMax=6;
	
	protected float _holdTimeInRunRandom=2.0f;
	
	public int _chanceForDefense;
    public float _defenseDistanceMax;
	
	/// <summary>
	/// Rolls 0.._attackWeight inclusive against the skill's 0.._skillWeight, and the skill wins
	/// ties.
	/// </summary>
	public int _attackWeight=1;             //暂定为大于等于1的数，值越大，出现的概率越大   

    /// <summary>
    /// Multicast handlers that CommandEvent invokes; Reset and OnDestroy drop every subscriber.
    /// </summary>
    public AI.KeyHandle KeyPress;
    public AI.StickHandle StickPress;	

    
    public bool _ignoreTicket;
	
	public float _angleSpeed = 1800;
    public float _rotateTime = 0.3f;

    private bool _beActive;
	
	/// <summary>
	/// The parent's transform, set in Awake; every position, rotation and forward vector the AI
	/// uses here is taken from it.
	/// </summary>
	public Transform ThisTransform;
	
	/// <summary>
	/// Per-attack distance bands, indexed like the AttackBase array given to InitAttackModule,
	/// squared so they compare with a squared distance without a square root.
	/// </summary>
	protected float[] _attackDistanceSqrMin;     //平方后的最小值
    protected float[] _attackDistanceSqrMax;     //平方后的最大值
    /// <summary>
    /// Per-skill bands: the SkillBase entries come first, then the DashBase, if any, in the last
    /// slot.
    /// </summary>
    protected float[] _skillDistanceSqrMin;      //平方后的最小值
    protected float[] _skillDistanceSqrMax;      //平方后的最大值

	protected int[] _attackWeightArray;
	protected int[] _skillWeightArray;
	/// <summary>
	/// One label per skill slot, either "SkillBase" or "DashBase", in the same order as
	/// _skillWeightArray.
	/// </summary>
	protected string[] _skillName;
	/// <summary>
	/// Cumulative thresholds: the idle chance, then that plus run random, then that plus provocate.
	/// </summary>
	protected int[] _specialActionWeight;

	/// <summary>
	/// Index of the move with the smallest squared minimum distance; -1 until the matching Init
	/// method finds one.
	/// </summary>
	protected int _minAttackID = -1;
	protected int _minSkillID = -1;

	public float _runOuterRaduis;  //外边距
    public float _runInnerRaduis;  //内边距

    protected float _runOuterRaduisSqrt;  //外边距
    protected float _runInnerRaduisSqrt;  //内边距
	    
    public float _attackSafeDistance;     //攻击safe距离
    public float _attackSafeDistanceSqrt; //平方后的攻击safe距离
	
	
	protected bool _seekEveryFrame;  //每帧
	protected bool _inRotate;        //在旋转
	
	protected bool _TraceDirectly;   //转向targ
	
	/// <summary>
	/// Created in Awake, so Reset, SetThreat and the target properties rely on Awake having run.
	/// </summary>
	protected THREAT_ACTOR _threatManager;
	protected PathFind _pathFinder = null;
	
	protected bool _inAttackPre;
	
	/// <summary>
	/// Bit set read and written by the ActionSwitchFlag methods, one bit per flag number.
	/// </summary>
	protected int _actionSwitchFlag;
		
	protected bool _beInTargDistance;
	
	public bool SeekEveryFrame {
        get {
            return _seekEveryFrame;
        }
        set {
            _seekEveryFrame = value;
        }
    }
	
	/// <summary>
	/// Null when there is no current target; otherwise the transform of the target actor.
	/// </summary>
	public Transform TargetTransform {
        get {
            if (_threatManager != null && _threatManager.CurrentTarget != null){
                return _threatManager.CurrentTarget;
            }else{
                return null;
            }
        }
    }
	
	public ActionController TargetActor
	{
		get
		{
            if (_threatManager != null && _threatManager.CurrentTarget != null)
			{
                return _threatManager.CurrentActor;
            }
			else
			{
                return null;
            }
		}
	}
	
	/// <summary>
	/// C# masks an int shift count to its low five bits, so this test agrees with the explicit
	/// &amp; 31 in the setter and clearer: 0..31 map to distinct bits, and 33 aliases bit 1.
	/// </summary>
	public bool HasActionSwitchFlag(int iValue)
	{
		return ((_actionSwitchFlag & (1 << iValue)) != 0);
	}
	
	public void SetActionSwitchFlag(int iValue)
	{
		_actionSwitchFlag |= 1 << (iValue & 31);
	}
	
	public void ClearActionSwitchFlag(int iValue)
	{
		_actionSwitchFlag &= ~(1 << (iValue & 31));
	}
	
	protected bool BeActive {
        get {
            return _beActive;
        }
        set {
            _beActive = false;
        }
    }
	
	public virtual void Awake ()
	{
		
		ThisTransform = transform.parent.transform;	
		_threatManager = new THREAT_ACTOR();
	}
	
	public void Reset()
	{
        // Empties the threat list and unsubscribes every input handler, leaving no target and no
        // listener for CommandEvent.
        _threatManager.Clear();
		KeyPress = null;
		StickPress = null;
	}
	
	/// <summary>
	/// Delegates are immutable, so += builds a new invocation list; passing the field by ref lets
	/// the caller's KeyPress or StickPress receive it, and the disconnect overloads remove a
	/// handler the same way.
	/// </summary>
	public void ConnectFuntion(ref KeyHandle src,KeyHandle targ)
	{
		src += targ;
	}
	
	public void DisconnectFuntion(ref KeyHandle src,KeyHandle targ)
	{
		src-=targ;
	}
	
	public void ConnectFuntion(ref StickHandle src,StickHandle targ)
	{
		src += targ;
	}
	
	public void DisconnectFuntion(ref StickHandle src,StickHandle targ)
	{
		src-=targ;
	}
	
	
	/// <summary>
	/// Forwards to the threat manager, whose switching rule needs more than 10% extra threat to
	/// change target.
	/// </summary>
	public void SetThreat(float damage,ActionController targ)
	{
        _threatManager.SetThreat(damage, targ);
	}
		
	public void RemoveThreatTarget(ActionController targ)
	{
        _threatManager.RemoveThreatTarget(targ);
		// Only once no target is left: it stops turning and releases both the stick and the attack
		// key so no input stays held.
		if (TargetTransform == null){
			EndToRotateToTarget();
			CommandEvent(COMMAND_TYPE.STICK_RELEASE,ThisTransform.forward);      //若此时不Release是因为attack键被release，那么角色的方向将会被锁定
			CommandEvent(COMMAND_TYPE.KEY_RELEASE,ButtonInput.BUTTONID.ATTACK);
		}
	}	
	
	public void BeginToRotateToTarget()
	{
			_inRotate = true;
	}
	
	public void EndToRotateToTarget()
	{
			_inRotate = false;		
	}

	public void OnDestroy()
	{
		KeyPress=null;
		StickPress=null;
	}	
	
	/// <summary>
	/// Turns the parent horizontally toward the target, dropping the height difference;
	/// Quaternion.RotateTowards moves at most _angleSpeed degrees in this call.
	/// </summary>
	public void RotateToTarget(float deltaTime)
	{
		 if (TargetTransform != null ){
			Vector3 vec = (TargetTransform.position - ThisTransform.position);
			// A zero offset is skipped because LookRotation has no direction to face.
			if (!vec.Equals(Vector3.zero)){
				vec.y=0;
				vec.Normalize();
				Quaternion q = Quaternion.LookRotation(vec,Vector3.up);
				
				ThisTransform.rotation = Quaternion.RotateTowards(ThisTransform.rotation,q,_angleSpeed);				
				
			}		
		}	
	}
	
	/// <summary>
	/// Lays out one slot per SkillBase plus one for the DashBase, squares each distance band and
	/// records the slot with the smallest squared minimum in _minSkillID. With both inputs null the
	/// arrays are left as they were.
	/// </summary>
	public void InitSkillModule(SkillBase[] sb,DashBase db)
	{
		int sbCount = 0;
		
		
		if (sb != null)
			sbCount = sb.Length;
		
		if (db != null)
			sbCount++;
				
		if (sbCount > 0){
			_skillWeightArray = new int[sbCount];
			_skillName = new string[sbCount];
            _skillDistanceSqrMin = new float[sbCount];
            _skillDistanceSqrMax = new float[sbCount];
			
			// i is shared by both blocks: after the loop it equals sb.Length, or 0 when sb is
			// null, which is the DashBase slot.
			int i=0;
			if (sb != null){
				for (i=0 ; i < sb.Length ; i++)
				{
					_skillWeightArray[i] = sb[i]._attackWeight;
                    _skillDistanceSqrMin[i] = sb[i]._attackDistanceMin * sb[i]._attackDistanceMin;
                    _skillDistanceSqrMax[i] = sb[i]._attackDistanceMax * sb[i]._attackDistanceMax;
					_skillName[i] = "SkillBase";
				}
			}
			
			if (db != null)
			{
				_skillWeightArray[i] =db._attackWeight;
				_skillName[i] = "DashBase";
				
                _skillDistanceSqrMin[i] = db._attackDistanceMin * db._attackDistanceMin;
                _skillDistanceSqrMax[i] = db._attackDistanceMax * db._attackDistanceMax;
                i++;
			}
			
			// Starting value of the search: a slot is chosen only if its squared minimum is below
			// 65535, and ties keep the earlier slot. Example: minimums 3, 1.5 and 2 square to 9,
			// 2.25 and 4, giving slot 1.
			float minValue = 65535.0f;
			
			_minSkillID = -1;
			for (i=0 ; i < _skillDistanceSqrMin.Length ; i++){

                if (minValue > _skillDistanceSqrMin[i]){
                    minValue = _skillDistanceSqrMin[i];
					_minSkillID = i;
				}
			}
		}
	}
	
	//计算ai的方向向量
	public bool GetNavWay(ref Vector3 speedDirection,NavMeshAgent navAgent)
	{
        // Writes the agent's desired velocity, flattened to the horizontal plane, and returns
        // true; with no path or a NaN component it returns false and leaves speedDirection
        // unchanged.
        if (navAgent.hasPath)
        {
			if (!float.IsNaN(navAgent.desiredVelocity.x) && !float.IsNaN(navAgent.desiredVelocity.y) && !float.IsNaN(navAgent.desiredVelocity.z))				
			{
                speedDirection = navAgent.desiredVelocity;
				speedDirection.y = 0;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Builds per-attack weights and squared bands and sets _minAttackID the same way
	/// InitSkillModule does; a null or empty array leaves them untouched. With _hasSpecialAction
	/// set it also builds the table GetNextState indexes, so it has to run before GetNextState.
	/// </summary>
	public void InitAttackModule(ref AttackBase[] ab)
	{

        if (ab != null && ab.Length != 0)
        {
            _attackWeightArray = new int[ab.Length];
            _attackWeightArray[0] = ab[0]._attackWeight;

            for (int i = 1; i < _attackWeightArray.Length; i++)
            {
                _attackWeightArray[i] = ab[i]._attackWeight;
            }


            _attackDistanceSqrMin = new float[ab.Length];
            _attackDistanceSqrMax = new float[ab.Length];
            _minAttackID = -1;
            float minValue = 65535.0f;

            for (int i = 0; i < _attackDistanceSqrMin.Length; i++)
            {
                _attackDistanceSqrMin[i] = ab[i]._attackDistanceMin * ab[i]._attackDistanceMin;
                _attackDistanceSqrMax[i] = ab[i]._attackDistanceMax * ab[i]._attackDistanceMax;

            
                if (minValue > _attackDistanceSqrMin[i])
                {
                    minValue = _attackDistanceSqrMin[i];
                    _minAttackID = i;
                }
            }
        }
		if (_hasSpecialAction)
		{
			// Example: idle 30, run random 20 and provocate 50 give {30, 50, 100}.
			_specialActionWeight = new int[3];
			_specialActionWeight[0] =_chanceForIdle;
			_specialActionWeight[1] =_specialActionWeight[0]+_chanceForRunRandom;
			_specialActionWeight[2] =_specialActionWeight[1]+_chanceForProvocate;
		}
	}	
	
	// Update is called once per frame
	public void Update ()
	{	
		// A Unity Transform tests false when null or destroyed, so a dead current target is
		// dropped each frame and the highest remaining threat takes over.
		if (TargetTransform && !TargetActor.IsAlive)
		    RemoveThreatTarget(TargetActor);
		
	}
	
	/// <summary>
	/// Picks an action index for a squared distance. A target nearer than the smallest minimum gets
	/// minid, the move with the shortest reach; otherwise each action whose band holds disSqr rolls
	/// 0..weight inclusive, and the highest roll wins, with an equal roll keeping the earlier
	/// index. Returns -1 when the arrays are missing or no band holds the distance.
	/// </summary>
	protected int GetActionID(float[] amin ,float[] amax,int[] weight,float disSqr,int minid)
	{
		int actionID = -1;
		if (amin == null || amin.Length <= 0)
			return actionID;
		
        // Example: bands [4,16] with weight 1 and [9,36] with weight 3 both hold disSqr 10; rolls
        // of 1 and 1 keep index 0, while rolls of 0 and 2 pick index 1.
        if (disSqr < amin[minid])
        {
			actionID = minid;
        }
        else
        {
			int actionWeight=0;
			for (int i = 0; i < amin.Length; i++)
			{
				if (disSqr >= amin[i] && disSqr <= amax[i])
				{
					if (actionID == -1){
						actionID = i;
						actionWeight = UnityEngine.Random.Range(0, weight[i] + 1);						
					}else{
						int iValue = UnityEngine.Random.Range(0, weight[i] + 1);
						if (iValue > actionWeight)
						{
							actionWeight=iValue;
							actionID = i;
						}
					}
				}
			}
        }
		return actionID;
	}
	
    /// <summary>
    /// Returns true with exactly one of attackID and skillID set and the other at -1, or false with
    /// both at -1. When both kinds fit, a non-positive weight on one side hands the choice to the
    /// other, _attackWeight being checked first; otherwise the rolls below decide.
    /// </summary>
    public bool GetRightDistance(float disSqr, out int attackID, out int skillID)
    {
		bool hasRightAction=false;
        attackID = GetActionID(_attackDistanceSqrMin, _attackDistanceSqrMax, _attackWeightArray, disSqr, _minAttackID);
        skillID = GetActionID(_skillDistanceSqrMin, _skillDistanceSqrMax, _skillWeightArray, disSqr, _minSkillID);
		
		// Rolled on every call, but read only when both an attack and a skill were found.
		int attackWeight = UnityEngine.Random.Range(0,_attackWeight + 1);
		int skillWeight = UnityEngine.Random.Range(0,_skillWeight + 1);
		
		if (attackID == -1 && skillID == -1){
			hasRightAction = false;
		}else if (attackID != -1 && skillID ==-1){
			hasRightAction = true;
		}else if (attackID == -1 && skillID !=-1)	{
			hasRightAction = true;
		}else if (_attackWeight <=0){
			attackID=-1;
			hasRightAction = true;
		}else if (_skillWeight <=0){
			skillID=-1;
			hasRightAction = true;
		}else if (attackWeight <= skillWeight){
			attackID=-1;
			hasRightAction = true;
		}else {
			skillID=-1;
			hasRightAction = true;
		}		

		return hasRightAction;
    }
	
	public virtual void EnterRun(ref float timeCount)
	{
	}
	
	public virtual void EnterRunRandom(ref float timeCount)
    {
    }
	
	/// <summary>
	/// Releases the stick with a zero direction; the other Enter and Update hooks here do nothing,
	/// or only return NORMAL, unless overridden.
	/// </summary>
	public virtual void EnterIdle(ref float timeCount)
	{
		CommandEvent(COMMAND_TYPE.STICK_RELEASE, Vector3.zero);
    }
	
	public virtual void UpdateIdle(ref float timeCount)
    {
    }
	
	
	/// <summary>
	/// Defaults to idle and varies only with _hasSpecialAction and a current target: after an
	/// attack it rolls the cumulative table, and a hurt state always leads to run. Any other
	/// current state returns idle.
	/// </summary>
	public virtual EW_STATE_LIST GetNextState(EW_STATE_LIST currentState,bool hitPlayer)
	{
		EW_STATE_LIST result = EW_STATE_LIST.STATE_IDLE;
		if (_hasSpecialAction && TargetActor!=null)
		{
			if (currentState == EW_STATE_LIST.STATE_ATTACK)
			{
				if (hitPlayer)
				{
					// After a hit, idle is excluded: rolls fall between the idle and provocate
					// thresholds, choosing run random or provocate.
					int weight = UnityEngine.Random.Range(_specialActionWeight[0], _specialActionWeight[_specialActionWeight.Length - 1]);
					// Example with {30, 50, 100}: Random.Range(30, 100) gives 30..99, so 30..49
					// picks run random and 50..99 provocate.
					int index = 1;
					for (int i = 1; i < _specialActionWeight.Length; i++)
					{
						if (weight < _specialActionWeight[i])
						{
							index = i;
							break;
						}
					}
					if (index == 2)
					{
						result = EW_STATE_LIST.STATE_PROVOCATE;
					}else if (index == 1)
					{
						result = EW_STATE_LIST.STATE_RUNRANDOM;
					}
				}else{
					// Int Random.Range leaves out its maximum, so with {30, 50, 100} this gives
					// 0..49: 0..29 means idle and 30..49 run random, while provocate can't come up
					// without a hit.
					int weight = UnityEngine.Random.Range(0,_specialActionWeight[_specialActionWeight.Length-2]);
					int index = 0;
					for (int i=0 ; i < _specialActionWeight.Length-1 ; ++i)
					{
						if (weight < _specialActionWeight[i])
						{
							index = i;
							break;
						}
					}
					if (index == 0)
					{
						result = EW_STATE_LIST.STATE_IDLE;
						// Releases the stick with the current facing as its direction.
						CommandEvent(COMMAND_TYPE.STICK_RELEASE, ThisTransform.forward);
					}else if (index == 1)
					{
						result = EW_STATE_LIST.STATE_RUNRANDOM;
					}				
				}
			}
			
			if (currentState == EW_STATE_LIST.STATE_HURT)
			{
				result = EW_STATE_LIST.STATE_RUN;
			}	
		}
		
		return result;
	}
	
	/// <summary>
	/// Restarts threat from the living players: one picked at random gets 10 and each other one
	/// gets 1. SetThreat's 10% margin makes that pick the current target wherever it sits in the
	/// list.
	/// </summary>
	public void InitThreatManager()
	{
		_threatManager.Clear();
		
		List<ActionController> vActionList = new List<ActionController>();
		
		foreach(GameObject vPlayer in CombatController.Instance.Players)
		{
			ActionController vActionController = vPlayer.GetComponent<ActionController>();
			if (vActionController.IsAlive)
			{
				vActionList.Add(vActionController);
			}
		}
		
        if (vActionList.Count != 0)
        {
            int target = UnityEngine.Random.Range(0, vActionList.Count);
            for (int i = 0; i < vActionList.Count; i++)
            {
                ActionController tmp = vActionList[i];
                if (target == i)
                {
                    _threatManager.SetThreat(10, tmp);
                }
                else
                {
                    _threatManager.SetThreat(1, tmp);
                }                
            }
        }
	}
	
	public virtual EW_RUN_STATE UpdateRun(ref float timeCount)
	{
		return EW_RUN_STATE.NORMAL;
	}
	
	public virtual EW_RUN_STATE UpdateRandomRun(ref float timeCount)
	{
		return EW_RUN_STATE.NORMAL;
	}
	
	public virtual void UpdateAttack(ref float timeCount,float deltaTime)
	{		
	}
	
	public virtual void OnEnterState(EW_STATE_LIST esl){}
	
	public virtual void OnLeaveState(EW_STATE_LIST esl)	{}
		
	protected void Init()
	{
	}
	
	/// <summary>
	/// Ignored when there is no owner or the owner has the FROZEN flag. Stick commands need a boxed
	/// Vector3 and key commands a value that unboxes as int, or the cast throws; press and release
	/// pass true and false to the handlers.
	/// </summary>
	public void CommandEvent(COMMAND_TYPE cmt, object param1)
	{		
		if (_owner == null || _owner.HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN))
			return;
		switch (cmt)
		{
		case COMMAND_TYPE.STICK_PRESS:
		{
			Vector3 result = (Vector3)param1;
			if (StickPress != null)
			{
			   StickPress(true,result);
			}
			break;
		}
		case COMMAND_TYPE.STICK_RELEASE:
		{
			Vector3 result = (Vector3)param1;
			if (StickPress != null)
			{
				StickPress(false,result);
			}
			break;
		}
		case COMMAND_TYPE.KEY_PRESS:
		{			
			ButtonInput.BUTTONID result = (ButtonInput.BUTTONID)(int)param1;
			if (KeyPress != null){
                KeyPress(true, result);
            }
			break;
		}
		case COMMAND_TYPE.KEY_RELEASE:
		{
			ButtonInput.BUTTONID result = (ButtonInput.BUTTONID)(int)param1;
			if (KeyPress != null){
                KeyPress(false, result);
            }
			break;
		}
		}
	}

	/// <summary>
	/// isPress is true for a press and false for a release, as CommandEvent sends them.
	/// </summary>
	public delegate void KeyHandle(bool isPress, ButtonInput.BUTTONID BUTTONID);

	public delegate void StickHandle(bool isPress, Vector3 dir);

	/// <summary>
	/// Bit numbers in an actor's action-switch flag word, after ActionSwitchFlag.PowerUp.
	/// </summary>
	public enum ACTIONSWITCH
	{
		ENEMY_RETURN = 19,
		ENEMY_DEAD = 20,
		ENEMY_ATTACK = 21,
		ENEMY_COUNTER_ATTACK = 22,
		ENEMY_PLAYER_DEAD = 23,
		ENEMY_PLAYERDAMAGE = 24,
		ENEMY_HIT = 25,
	}
}
