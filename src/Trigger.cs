/*
 * Marks scene volumes as player triggers and holds the editor data for a multi-step attack combo.
 * Trigger makes its BoxCollider a trigger in Awake and, in Start, adds one static handler to
 * HandleTrigger chosen by Type. When the Player tag enters, it fires that handler with ENTER;
 * exits are reported only for looping mechanisms. OnDestroy removes the handler and clears the
 * delegate. AttackBase keeps a cursor, _currentPoint, that NextAni advances and CurrentPoint wraps
 * back to _startPoint; its other properties read per-attack arrays at that cursor. InitStateAni
 * caches animation codes, and FireCapsuleDamage picks the origin of a 360-degree area hit.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Trigger/Trigger")]
public class Trigger : MonoBehaviour {

    /// <summary>
    /// 场景中的Trigger必须是由右边定义过的，查看此标记说明，不可修改！
    /// </summary>
    public enum TYPE
    {
        ENEMY_SPAWN = 0,                           // 触发敌人生成Trigger（一次性）
        CLOSE_DOOR = 1,                            // 出生点周围的开门和关门
        MECHANISM_ONCE = 2,                        // 一次性机关
        MECHANISM_ONCE_AUTOLOOP = 3,               // 主动激活的循环机关(触发一次开始自动循环)
        MECHANISM_LOOP = 4,                        // 无限循环机关
        MECHANISM_AUTO_ACTIVE = 5,                 // 自动激活机关(判定自动激活的机关将会按照写的值reload为可激活)
        MECHANISM_DESTROYABLE = 6,                 // 自动破坏的机关
        BRANCH_ENEMY_SPAWN = 7,                    // 分支路生成怪 [重复的不能触发] （一次性）
        TUTORIAL = 8,                              // TUTORIAL教学触发器
        TUTORIAL_BLOCK = 9,                        // TUTORIAL教学触发器的阻挡触发器
    }

    /// <summary>
    /// 触发器类型
    /// </summary>
    public TYPE Type;

    /// <summary>
    /// TriggerId，0 到 29
    /// </summary>
    public int _triggerId;
    /// <summary>
    /// Only the two enemy-spawn types check the range. For them, an id outside 0 to 29 is logged
    /// and read as 0. For example, 35 gives an error log and returns 0, while 12 returns 12. Every
    /// other type returns _triggerId unchanged, whatever its value.
    /// </summary>
    public int TriggerId
    {
        get
        {
            if (Type == TYPE.ENEMY_SPAWN || Type == TYPE.BRANCH_ENEMY_SPAWN)
            {
                if (_triggerId < 0 || _triggerId > 29)
                {
                    Logger.logError(LOG_TYPE.Normal, "TriggerID is wrong: " + _triggerId);
                    return 0;
                }
            }

            return _triggerId;
        }
    }

    /// <summary>
    /// Stays null for MECHANISM_AUTO_ACTIVE and MECHANISM_DESTROYABLE, because Awake returns before
    /// it calls GetComponent for those types.
    /// </summary>
    private BoxCollider _bc = null;
    public EquipAttList AttributeListOverride=null;
	/// <summary>
	/// Called with this trigger's own box collider, the entering collider, TriggerId and the enter
	/// or exit state. Start adds the handler for the type. Because the field is public, other code
	/// can also add to it.
	/// </summary>
	public System.Action<Collider, Collider, int,  TRIGGER_STATE> HandleTrigger;

    /// <summary>
    /// Turns off both the trigger flag and the component itself, so a disabled trigger stops
    /// receiving trigger events altogether.
    /// </summary>
    public bool IsTriggerEnabled {
        set {
            _bc.isTrigger = value;
            _bc.enabled = value;
        }
    }

    void Awake()
    {
        // These two types skip the collider setup, so their BoxCollider keeps whatever settings it
        // has in the scene.
        if (Type == TYPE.MECHANISM_AUTO_ACTIVE || Type == TYPE.MECHANISM_DESTROYABLE)
        {
            return;
        }
        _bc = GetComponent<BoxCollider>();
        // As a trigger, the box lets objects pass through and raises OnTriggerEnter and
        // OnTriggerExit instead of collision responses.
        _bc.isTrigger = true;
    }

    // Use this for initialization
    void Start()
    {
        // MECHANISM_AUTO_ACTIVE and MECHANISM_DESTROYABLE fall through to default. No handler is
        // added for them, so their HandleTrigger stays null unless other code assigns one.
        switch (Type)
        {
            case TYPE.ENEMY_SPAWN:
                HandleTrigger += CombatController.EnemySpawnTrigger;
                break;
            case TYPE.CLOSE_DOOR:
                HandleTrigger += CombatController.CloseDoorTrigger;
                break;
            case TYPE.MECHANISM_ONCE:
            case TYPE.MECHANISM_ONCE_AUTOLOOP:
            case TYPE.MECHANISM_LOOP:
                HandleTrigger += CombatController.ActiveMechanismTrigger;
                break;
            case TYPE.BRANCH_ENEMY_SPAWN:
                HandleTrigger += CombatController.BranchEnemySpawnTrigger;
                break;
            case TYPE.TUTORIAL:
                HandleTrigger += TutorialManager.HandleTrigger;
                break;
            case TYPE.TUTORIAL_BLOCK:
                HandleTrigger += CombatController.OnTutorialBlock;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 释放回调函数和数据
    /// </summary>
    public void OnDestroy()
    {
        // Removes the same handler that Start added for each type, so the static handler no longer
        // holds this instance.
        switch (Type)
        {
            case TYPE.ENEMY_SPAWN:
                HandleTrigger -= CombatController.EnemySpawnTrigger;
                break;
            case TYPE.CLOSE_DOOR:
                HandleTrigger -= CombatController.CloseDoorTrigger;
                break;
            case TYPE.MECHANISM_ONCE:
            case TYPE.MECHANISM_ONCE_AUTOLOOP:
            case TYPE.MECHANISM_LOOP:
                HandleTrigger -= CombatController.ActiveMechanismTrigger;
                break;
            case TYPE.BRANCH_ENEMY_SPAWN:
                HandleTrigger -= CombatController.BranchEnemySpawnTrigger;
                break;
            case TYPE.TUTORIAL:
                HandleTrigger -= TutorialManager.HandleTrigger;
                break;
            case TYPE.TUTORIAL_BLOCK:
                HandleTrigger -= CombatController.OnTutorialBlock;
                break;
            default:
                break;
        }

        // Setting the field to null also drops any handlers that other code added.
        HandleTrigger = null;
    }

    public void OnTriggerEnter(Collider other)
    {
        // 判定player
        if (other.gameObject.tag.Equals("Player"))
        {
            if (HandleTrigger != null)
            {
                // The collider is turned off before the handler runs, so every non-looping type
                // fires at most once. MECHANISM_LOOP stays enabled so it can fire again on each
                // entry.
                if (Type != TYPE.MECHANISM_LOOP)
                {
                    IsTriggerEnabled = false;
                }
                HandleTrigger(_bc, other, TriggerId, TRIGGER_STATE.ENTER);
            }
        }
    }
    public void OnTriggerExit(Collider other)
    {
        // 判定player
        if (other.gameObject.tag.Equals("Player"))
        {
            if (HandleTrigger != null)
            {
                // Only looping mechanisms report EXIT. For the other types the collider is already
                // disabled after the first entry.
                if (Type == TYPE.MECHANISM_LOOP)
                {
                    HandleTrigger(_bc, other, TriggerId, TRIGGER_STATE.EXIT);
                }
            }
        }
    }
}

/// <summary>
/// Serializable so the inspector can edit it as a nested field.
/// </summary>
[System.Serializable]
public class BulletEmitterInfo
{
    public int _bulletIdx;                                   //子弹资源编号
    public int _fireIntervalMS;                              //发射间隔 ，如果子弹不允许重复发射，则这个子弹只允许发射一次，发射数量为二分之一分之fireCount的取整，如果允许发射，则间隔如是取值  intervalTime = (fireInterval /fireCount)
}

/// <summary>
/// 旨在统一编辑器
/// 攻击力设置可用可不用
/// </summary>
[System.Serializable]
public class AttackBase : IObjectEW
{

    
    //----------------------编辑参数-----------------------------


    EW_HIT_DAMAGE_TYPE _baseDamageType;     //父类型攻击类型
    EW_HIT_DEFENCE_TYPE _baseDefenceType; //父类型防御类型


    //自定义
    public Material _bladeSlide;

    /// <summary>
    /// 1)当前的连招等级
    /// 2)需要做经验的记录
    /// </summary>
    public int _currentLvl = 3;                                             //当前级别(对应最大级别的组)编辑器最初值
    /// <summary>
    /// Awake lowers _currentLvl to this value when _currentLvl is larger.
    /// </summary>
    public int _maxLvl;                                                     //组最大级别(最后锁定的级别)

    /// <summary>
    /// 一个轮次，可以有多个开始技能在当前的级数里.
    /// </summary>
    public int _startPoint;                                                 //技能的起始位置，允许多个技能起始位置（随技能多少而定，只允许从0开始往后）,需要相应的编辑器脚本进行编辑
    /// <summary>
    /// 锁定攻击距离，持续衰减直到复位
    /// </summary>
    public float _attackDistance;                                        //攻击距离  （或者体积）
    public float _attackDistanceMin;                                        //攻击距离最小 （或者体积 min —— max）
    public float _attackDistanceMax;                                        //攻击距离最大 （或者体积 min —— max）
    public string[] _aniClipName;                                           //攻击的角色动作名字               总数是攻击力个数，排列必须与之相对应
    public int _attackWeight = 50;                                          // 技能攻击权重
    public float[] _paramsScale;                                            //子弹发射参数 例如：0 - 1.0F         总数是攻击力个数，排列必须与之相对应
    /// <summary>
    /// 每个动画可以有多个相同的动画片段编号轮流启动
    /// </summary>
    public int[] _attackSequence;                                           //攻击的先后顺序序列(建议为1-attackCount的无序排列，等攻击力数量的项目的数值) 对应的动画出招顺序
    public GameObject[] _particleEffect;                                    //特效 总数是攻击力个数，排列必须与之相对应

    //攻击力种类

    public EW_HIT_TYPE[] _attackType;

    public float _fireRange;                                              //是否范围伤害（0 - N）
    public Transform _fireTransform;                                     //范围伤害发射位置
    public EW_HIT_TYPE _fireRangeType;                                   //范围伤害类型

    public float _SpecialEffectTime;                                      //有些伤害需要等待的时差和角色动作的时差

    /// <summary>
    /// 索引可以允许为(-1) 标示不为这个子弹赋值
    /// </summary>
    public int [] _bulletInfo;                                           //允许发射的子弹类型编号(可以允许（= - 1）)

    public BulletArray _bulletArray;                                     //发射器编号对象


    // -------------------程序参数----------------------------

    int _currentPoint;           //当前级别攻击力停靠(控制轮回)(下标)（当级别是3的时候，应该是分段以 0-1-2-0-1-2 - - - - 周而复始地读取）

    /// <summary>
    /// Indexed by CurrentPoint. Awake calls UpdateDamageSet on each entry before any read.
    /// </summary>
    public DamageSetEnabled[] _damageSetEnabled;

    /// <summary>
    /// 伤害值等级
    /// </summary>
    [HideInInspector]
    public int DamageSet
    {
        get
        {
            // Reading CurrentPoint here can also reset the cursor to _startPoint as a side effect.
            if (_damageSetEnabled != null && CurrentPoint < _damageSetEnabled.Length && CurrentPoint >= 0)
            {
                return _damageSetEnabled[CurrentPoint]._damageSet;
            }

            // With no array, or no entry for the current point, the damage level falls back to 2.
            return 2;
        }
    }

    /// <summary>
    /// AttackBase的当前攻击点
    /// </summary>
    public int CurrentPoint
    {
        get
        {
            // The cursor wraps as soon as it reaches the level. With _startPoint 0 and _currentLvl
            // 3, NextAni gives 1, 2, then 3, which resets to 0, so the pattern is 0-1-2-0-1-2.
            // With _startPoint 1 the pattern is 1-2-1-2.
            if (this._currentPoint >= this._currentLvl)
            {
                this._currentPoint = this._startPoint;
            }
            return this._currentPoint;
        }

    }

    /// <summary>
    /// 记录起始点
    /// </summary>
    public int StartPoint
    {
        get { return _startPoint; }
    }

    [HideInInspector]
    public  int[] _aniCode;         //一次性读取动画编号

    /// <summary>
    /// 当前点是否允许到达最大极限
    /// </summary>
    public bool CurrentAttackBeRange
    {
        get
        {
            // This reads the raw _currentPoint and does not apply the wrap in CurrentPoint. A
            // point counts as ranged only if an emitter array exists and the point's _bulletInfo
            // entry exists and is 0 or more; a -1 entry means this point fires no bullet.
            return _bulletArray != null && _bulletInfo.Length != 0 && _currentPoint < _bulletInfo.Length && _currentPoint >= 0 && _bulletInfo[_currentPoint] >= 0;
        }
    }

    /// <summary>
    /// 不为正编号的为《子弹已经消耗殆尽》
    /// </summary>
    public int CurrentBulletID
    {
        get
        {
            // Returns -1 whenever the point is not ranged, so callers treat any negative id as no
            // bullet.
            return CurrentAttackBeRange ? _bulletInfo[_currentPoint] : -1; 
        }
    }


    /// <summary>
    /// 获取当前跳转动画
    /// </summary>
    public string AniName
    {
        get
        {
            // _attackSequence holds 1-based clip numbers. With _attackSequence {2,1,3} and point
            // 0, this returns _aniClipName[1].
            return _aniClipName[(_attackSequence[_currentPoint] - 1)];     //动作片段序列号
        }
    }

    /// <summary>
    /// 返回当前状态的动画编号 - 1的结果
    /// </summary>
    public int AniCodeIdx
    {
        get
        {
            // A negative cursor falls back to the first sequence entry. The result is a 0-based
            // slot shared by the clip, attack-type and effect arrays.
            return _currentPoint < 0 ? _attackSequence[0] -1 : _attackSequence[_currentPoint] - 1;
        }
    }

    /// <summary>
    /// 当前的攻击类型
    /// </summary>
    public EW_HIT_TYPE CurrentAttackType
    {
        get
        {
            if (null == this._attackType)
            {
                return EW_HIT_TYPE.NORMAL;
            }
            else if (_attackType.Length == 0)
            {
                return EW_HIT_TYPE.NORMAL;
            }
            // Indexed by the animation slot, not by the combo point, so _attackType must line up
            // with _aniClipName.
            return _attackType[AniCodeIdx];
        }
    }
    
    /// <summary>
    /// 当前的攻击特效
    /// </summary>
    public GameObject CurrentParticleEffect
    {
        get
        {
            if (null == this._particleEffect || this._particleEffect.Length <= 0)
            {
                return null;
            }

            // Same slot rule as CurrentAttackType, so _particleEffect must also be as long as the
            // clip list.
            return _particleEffect[AniCodeIdx];
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Tags the object as an attack so shared object code can tell its kind.
        ObjectType = EW_OBJECT_TYPE.OBJ_ATTACK;

        // With _currentLvl 3 and _maxLvl 2, the active level becomes 2, so the cursor wraps after
        // two points.
        if (this._currentLvl > this._maxLvl)
        {
            this._currentLvl = this._maxLvl;
        }

        if (null != _damageSetEnabled)
        {
            for (int i = 0; i < _damageSetEnabled.Length; ++i)
            {
                _damageSetEnabled[i].UpdateDamageSet();
            }
        }
    }


    /// <summary>
    /// 移動attackBase之Point到下一个累计点
    /// </summary>
    public int NextAni()
    {
        // The raw field is raised first; reading CurrentPoint then applies the wrap, so the
        // returned value is always the point that will be used next.
        ++_currentPoint;


        return CurrentPoint;
    }

    /// <summary>
    /// 重置Point回到0
    /// </summary>
    public void ResetAllAttack()
    {
        // Resets to 0, not to _startPoint. Only the wrap in CurrentPoint returns to _startPoint.
        _currentPoint = 0;
    }

    /// <summary>
    /// state code初始化设置，create state进行赋值操作（动画初始状态赋值）
    /// </summary>
    public void InitStateAni(ref EW_State_code[] stateCode, ref AnimationViewer aniViewer)
    {
        int index = (int)EW_STATE_LIST.STATE_ATTACK;

        // A cached code array is reused as it is, so clip codes are looked up only on the first
        // call for each AttackBase.
        if (null != this._aniCode && this._aniCode.Length > 0)
        {
            stateCode[index].code = _aniCode;
            return;
        }
        else
        {
            _aniCode = new int[_aniClipName.Length];

            for (int i = 0; i < _aniCode.Length; ++i)
            {
                _aniCode[i] = aniViewer.GetAniCode(_aniClipName[i]);
                // Each attack clip is set to play once, so the animation ends rather than
                // repeating.
                aniViewer.SetAniLoop(_aniCode[i], WrapMode.Once);
            }

            stateCode[index].code = _aniCode;
        }
    }

    /// <summary>
    /// 发射一个圆形伤害， 传递为世界坐标
    /// </summary>
    public void FireCapsuleDamage(Vector3 target, Attacker attacker, List<ActionController> targetPool, EW_OBJECT_TYPE obj)
    {
        // The special-effect delay is handed to the attacker before the hit is fired.
        attacker._hitEffectTime = _SpecialEffectTime;

        // The origin is taken from the first of these that is set: this attack's _fireTransform,
        // then the attacker's _skillFireTransform, then the attacker's own position. The hit
        // always covers a full 360 degrees within _fireRange.
        if (_fireTransform != null)
        {
            AttackRegionSys.FireCapsuleDamage(_fireRange, _fireTransform.position, attacker, targetPool,obj, 360.0F, _fireRangeType);
            return;
        }
        else if (attacker._skillFireTransform != null)
        {
            AttackRegionSys.FireCapsuleDamage(_fireRange, attacker._skillFireTransform.position, attacker, targetPool,obj, 360.0F, _fireRangeType);
            return;
        }
        else
        {
            AttackRegionSys.FireCapsuleDamage(_fireRange, attacker.transform.position, attacker, targetPool,obj, 360.0F, _fireRangeType);
            return;
        }
    }

    public void OnHit()
    {
        
    }
}
