/*
 * Projectile behaviour driven by a small state machine. The static FireBullet spawns one bullet
 * per fire port, copies settings and damage from a BulletInfo, and calls Fire, which sets the
 * travel direction and enters INFIRE. Each Update runs UpdateLogic: in INFIRE it moves the bullet,
 * counts down its lifetime and spends hit charges, and in DESTROY it runs DestroyBullet once and
 * then moves on to WAITFORDIE. CountHit, called per target, uses up the per-frame hit counter that
 * UpdateLogic later refills. Explode puts the bullet into range mode so that CountHit uses a range
 * attack entry.
 */
using System;
using UnityEngine;

public class BulletBase : IObjectEW
{
    #region Variables

    public ActionController _owner;

    public Transform _trailPoint;
    public Transform _headPoint;

    public EW_HIT_TYPE _hitType;

    public float _damage;
    public EW_HIT_DAMAGE_TYPE_INDEX_TABLE _damageType;

    public BulletRangeAttack[] _bulletRangeAttack;

    public EW_HIT_DOT_TYPE_SET _dotType;
    public float _dotTime;
    public float _dotValueTotal;

    public bool _canPenetrate;
    /// <summary>
    /// Refill value for the per-frame hit counter; CountHit uses one charge per target.
    /// </summary>
    public int _maxHitPerTime;
    /// <summary>
    /// Number of update ticks with at least one hit that the bullet survives; FireBullet copies it
    /// into HitTotal.
    /// </summary>
    public int _maxHitTotal;
    protected int _hitTimesCurrentFrame;
    protected int _hitTotal;

    /// <summary>
    /// True after Explode; CountHit then uses the current range attack entry, and OnBlock has no
    /// effect.
    /// </summary>
    protected bool _inRangeFire = false;
    protected int _currentRangeID = 0;

    protected Vector3 _firePoint = Vector3.zero;

    public float _finalSpeed;
    public float _currentSpeed;
    public float _accelPerSec;

    public float _hitEffectTime;

    public string _hitSound;
    public string _fireSound;

    public GameObject _attackBox;

    public GameObject _colliderBox;
    public GameObject _effectBox;

    public int _attackID;

    public BladeSlide _trackTrail;

    public float _lifTime;

    public BulletParticleEffect[] _bulletEffect;

    /// <summary>
    /// Fixed at 10 slots and kept packed from the front: AddHitBackList stops at the first empty
    /// slot, and RemoveHitBackList shifts the later entries left.
    /// </summary>
    protected ActionController[] _hitBackList = new ActionController[10];

    public float _gScale = 0;
    public bool _boomAtDead;
    public bool _boomAtHit;
    public bool _hasAttackEffect;
    public string _boomSFX;

    /// <summary>
    /// Travel vector set by Fire and bent by gravity; its length multiplies _currentSpeed.
    /// </summary>
    protected Vector3 _moveSpeed;

    protected EW_BULLET_STATE _currentState;

    public AnimationViewerSimple _aniViewSimple;

    public bool _isOnEffect = false;
    public bool _isGrounded = false;

    /// <summary>
    /// Rolled once in FireBullet from the owner's dot chance; it gates the damage-over-time
    /// callback in CountHit.
    /// </summary>
    bool _canDot = false;

    #endregion

    #region Properties & Constructors

    public bool InRangeFire
    {
        set { _inRangeFire = value; }
    }

    public Vector3 FirePoint
    {
        get { return _firePoint; }
        set { _firePoint = value; }
    }

    public int HitTimesCurrentFrame
    {
        get { return _hitTimesCurrentFrame; }
        set { _hitTimesCurrentFrame = value; }
    }

    public int HitTotal
    {
        get { return _hitTotal; }
        set { _hitTotal = value; }
    }

    #endregion

    #region Functions

    protected override void Awake()
    {
        base.Awake();

        ObjectType = EW_OBJECT_TYPE.OBJ_BULLET;

        // Starting in THRESHOLD makes UpdateLogic do nothing until Fire switches the bullet to
        // INFIRE.
        ChangeState(EW_BULLET_STATE.THRESHOLD);
    }

    public bool CanHit
    {
        get
        {
            // A hit needs both a per-frame charge and a total charge to remain.
            return _hitTimesCurrentFrame > 0 && _hitTotal > 0;
        }
    }

    public delegate void DotHandle(EW_HIT_DOT_TYPE_SET dotType, float p1, float p2);

    public void CountHit(ActionController ac, DotHandle dotSH, out float damageTotal)
    {
        float damageCurrent = 0.0f;

        if (_inRangeFire)
        {
            // Range branch: the current range entry's damage minus the target's matching defence,
            // floored at 0 and scaled, plus the bullet's own _damage unscaled. Example: 50 against
            // defence 20 with scale 1, plus _damage 30, gives 60.
            int def_pType = (int)EW_CONST.EW_HIT_DEFENCE_SET[(int)_bulletRangeAttack[_currentRangeID]._rangeDamageType];

            float damageValue = _bulletRangeAttack[_currentRangeID]._rangeDamage - ac.Hit_Params[def_pType];

            if (damageValue <= 0)
            {
                damageValue = 0;
            }

            damageValue *= EW_CONST.DAMAGE_SCALE[((int)_bulletRangeAttack[_currentRangeID]._rangeDamageType)];

            damageCurrent += damageValue;

            damageCurrent += _damage;
            if (damageCurrent < 1)
            {
                damageCurrent = 1;
            }

            damageTotal = damageCurrent;
        }
        else
        {
            // Direct branch: _damage 30 against defence 10 with DAMAGE_SCALE 2 gives 40, and the
            // result is floored at 1.
            int def_pType = (int)EW_CONST.EW_HIT_DEFENCE_SET[(int)_damageType];

            float damageValue = _damage - ac.Hit_Params[def_pType];

            if (damageValue <= 0)
            {
                damageValue = 0;
            }

            damageCurrent += damageValue;

            damageCurrent *= EW_CONST.DAMAGE_SCALE[(int)_damageType];

            if (damageCurrent < 1)
            {
                damageCurrent = 1;
            }

            damageTotal = damageCurrent;

            // Damage over time applies only on direct hits, and only when FireBullet's chance roll
            // succeeded and a type is set.
            if (_canDot && _dotType != EW_HIT_DOT_TYPE_SET.UNVALID)
            {
                if (dotSH != null) dotSH(_dotType, _dotTime, _dotValueTotal);
            }
        }

        // Spending a per-frame charge signals UpdateLogic to use up one total hit on its next
        // tick.
        HitTimesCurrentFrame--;
    }

    void Update()
    {
        UpdateLogic();
    }

    public void ClearHitBackList()
    {
        for (int i = 0; i < _hitBackList.Length; i++)
        {
            _hitBackList[i] = null;
        }
    }

    public void AddHitBackList(ActionController ac)
    {
        // Adds a controller at the first empty slot. A duplicate found before that slot is left
        // alone, and a full list drops the new controller.
        for (int i = 0; i < _hitBackList.Length; i++)
        {
            if (_hitBackList[i] == null)
            {
                _hitBackList[i] = ac;
                break;
            }
            else if (_hitBackList[i] == ac)
            {
                break;
            }
        }
    }

    public void RemoveHitBackList(ActionController ac)
    {
        for (int i = 0; i < _hitBackList.Length; i++)
        {
            if (_hitBackList[i] == ac)
            {
                _hitBackList[i] = null;

                // Shifting keeps the list packed, so the first-empty-slot scan in AddHitBackList
                // does not skip entries.
                for (int j = i; j < _hitBackList.Length - 1; j++)
                {
                    _hitBackList[j] = _hitBackList[j + 1];
                }

                _hitBackList[_hitBackList.Length - 1] = null;

                break;
            }
        }
    }

    void UpdateHitBackList(Vector3 movement)
    {
        for (int i = 0; i < _hitBackList.Length; i++)
        {
            if (_hitBackList[i] != null && _hitBackList[i].IsAlive)
            {
                Vector3 direction = _hitBackList[i].thisTransform.position - thisTransform.position;

                direction.y = 0;

                // Pushes each live controller by the given vector and turns it to face against the
                // bullet's forward direction.
                _hitBackList[i]._charController.Move(movement);

                _hitBackList[i].thisTransform.forward = -thisTransform.forward;
            }
        }
    }

    protected virtual void UpdateLogic()
    {
        if (_currentState == EW_BULLET_STATE.INFIRE)
        {
            // A hit since the last refill spends one total hit. Example: with 3 hits per frame and
            // 2 in total, the first frame with a hit leaves 1 and turns off penetration, and the
            // second frame with a hit destroys the bullet.
            if (HitTimesCurrentFrame < _maxHitPerTime)
            {
                HitTotal--;

                if (HitTotal <= 0)
                {
                    ChangeState(EW_BULLET_STATE.DESTROY);
                }
                else if (HitTotal <= 1)
                {
                    _canPenetrate = false;
                }

                // Refilled on every tick that saw a hit, so the per-frame limit caps the number of
                // hits within one tick.
                HitTimesCurrentFrame = _maxHitPerTime;
            }

            if (_lifTime > 0)
            {
                _lifTime -= Time.deltaTime;
            }
            else
            {
                ChangeState(EW_BULLET_STATE.DESTROY);
            }

            // Speed rises by _accelPerSec per second until it reaches _finalSpeed; the last step
            // can overshoot it.
            if (_currentSpeed < _finalSpeed)
            {
                _currentSpeed += (_accelPerSec * Time.deltaTime);
            }

            _moveSpeed += (Physics.gravity * Time.deltaTime * _gScale);

            // Example: direction (0, 0, 1), speed 10 and a 0.02 s frame move the bullet 0.2 units
            // along z.
            Vector3 movement = _moveSpeed * _currentSpeed * Time.deltaTime;

            thisTransform.position += movement;

            // Pushed controllers get this frame's movement plus the full Physics.gravity vector.
            UpdateHitBackList(movement + Physics.gravity);
        }
        else if (_currentState == EW_BULLET_STATE.DESTROY)
        {
            // Switching to WAITFORDIE right afterwards makes the destruction run only once.
            DestroyBullet();

            ChangeState(EW_BULLET_STATE.WAITFORDIE);
        }
    }

    void CountDamage()
    {
    }

    public void DestroyBullet()
    {
        DestroyBullet(this, true);
    }

    public static void DestroyBullet(BulletBase bt, bool playDeadEffect)
    {
        // Fire and trail particles fade over 0.1 s through the IDs stored at launch; dead
        // particles play only when playDeadEffect is set.
        for (int i = 0; i < bt._bulletEffect.Length; i++)
        {
            if (bt._bulletEffect[i]._particleType == EW_BULLET_PARTICLE_TYPE.FIRE ||
                bt._bulletEffect[i]._particleType == EW_BULLET_PARTICLE_TYPE.TRAIL)
            {
                ParticleManager.Instance.StopParticle(bt._bulletEffect[i]._particleID, 0.1f);
            }
            else if (bt._bulletEffect[i]._particleType == EW_BULLET_PARTICLE_TYPE.DEAD)
            {
                if (playDeadEffect)
                {
                    Vector3 pos = bt._bulletEffect[i]._transform.position;

                    ParticleManager.Instance.PlayDirectly(bt._bulletEffect[i]._particleToPlay, -1, ref pos, bt._bulletEffect[i]._transform);
                }
            }
        }

        if (bt._boomAtDead)
        {
            // The counters are set so that CanHit is true for the explosion's targets.
            bt.HitTimesCurrentFrame = 100;
            bt.HitTotal = 1;
            bt.Explode();
        }

        GameManager.Instance.DestoryObject(bt.thisObject, 0.1f);
    }

    public virtual void Fire(Vector3 direction)
    {
        if (_fireSound.Length > 0)
        {
            SoundManager.Instance.PlaySoundEffect(_fireSound, thisTransform.position);
        }

        ChangeState(EW_BULLET_STATE.INFIRE);

        // The length of this vector scales speed in UpdateLogic; FireBullet always passes unit
        // vectors.
        _moveSpeed = direction;

        thisTransform.forward = direction;
    }

    public static void PlayHitEffect(BulletBase bt, EW_OBJECT_TYPE objT, ref Vector3 point)
    {
        if (bt._hasAttackEffect)
        {
            for (int i = 0; i < bt._bulletEffect.Length; i++)
            {
                if (bt._bulletEffect[i]._particleType == EW_BULLET_PARTICLE_TYPE.HIT)
                {
                    Vector3 pos = bt._bulletEffect[i]._transform.position;

                    ParticleManager.Instance.PlayDirectly(bt._bulletEffect[i]._particleToPlay, -1, ref pos);
                }
            }
        }

        PlayHitSFX(bt);
    }

    public static void PlayHitSFX(BulletBase bt)
    {
        if (bt._hitSound.Length != 0)
        {
            SoundManager.Instance.PlaySoundEffect(bt._hitSound, bt.thisTransform.position);
        }
    }

    public void OnBlock()
    {
        // Blocking zeroes this tick's charges on direct hits, so CanHit fails until UpdateLogic
        // refills them, which also spends one total hit.
        if (!_inRangeFire)
        {
            HitTimesCurrentFrame = 0;
        }
    }

    public virtual void ChangeState(EW_BULLET_STATE ebs)
    {
        _currentState = ebs;

        // Entering flight or destruction releases every pushed controller.
        if (_currentState == EW_BULLET_STATE.INFIRE || _currentState == EW_BULLET_STATE.DESTROY)
        {
            ClearHitBackList();
        }
    }

    public void Explode()
    {
        // Each range entry gets a fresh global attack ID and its own capsule damage pass against
        // player controllers over 360 degrees. _currentRangeID tells CountHit which entry is being
        // applied, and _inRangeFire stays true afterwards.
        for (int i = 0; i < _bulletRangeAttack.Length; i++)
        {
            _inRangeFire = true;

            EW_CONST.ATTACK_ID++;

            _currentRangeID = i;
            _attackID = EW_CONST.ATTACK_ID;

            AttackRegionSys.FireCapsuleDamage(_bulletRangeAttack[i]._fireRange, thisTransform.position, this, CombatController.Instance.PlayerControllers, EW_OBJECT_TYPE.OBJ_PLAYER, 360f, _bulletRangeAttack[i]._rangeHitType);

            if (_boomSFX.Length != 0)
            {
                SoundManager.Instance.PlaySoundEffect(_boomSFX, thisTransform.position);
            }
        }
    }

    public static void FireBullet(ActionController owner, BulletInfo bif, BulletInfo emitter)
    {
        // An emitter info, when given, decides what is spawned and from which ports; the spawned
        // BulletChain keeps bif so it can fire it later.
        BulletInfo bi = null;

        if (emitter != null)
        {
            bi = emitter;
        }
        else
        {
            bi = bif;
        }

        for (int i = 0; i < bi._firePort.Length; i++)
        {
            GameObject bulletObject = GameManager.Instance.InstanceObject(bi._bullet, bi._firePort[i].position, Quaternion.identity);

            BulletBase bb = null;

            if (emitter != null)
            {
                BulletChain bc = bulletObject.GetComponent<BulletChain>();

                bc.Bullet_Info = bif;
                bc._fireTimeIntervalMS = emitter._fireIntervalMS;

                bb = bc;
            }
            else
            {
                bb = bulletObject.GetComponent<BulletBase>();
            }

            bb._dotTime = bi._dotTime;
            bb._dotType = bi._dotType;
            bb._canDot = owner.CanHaveDotEffect(bi._dotChance);

            bb._isOnEffect = false;
            bb._damageType = bi._damageType;
            // Example: _damage 20, owner damage per hit 100 and percent 0.5 give 70, and a total
            // scale of 1.2 gives 84.
            bb._damage = (bi._damage + owner._charInfo._damagePerHit * bi._damagePercentFromOwner) * bi._damageTotalScale;

            // Freeze keeps the configured total; the other damage-over-time types add this
            // bullet's damage to it.
            if (bb._dotType == EW_HIT_DOT_TYPE_SET.FREEZE)
            {
                bb._dotValueTotal = bi._dotValueTotal;
            }
            else
            {
                bb._dotValueTotal = bi._dotValueTotal + bb._damage;
            }

            bb._currentSpeed = bi._currentSpeed;
            bb._finalSpeed = bi._finalSpeed;
            bb._lifTime = bi._lifTime;

            // The attack box layer follows the owner's side, so player bullets and enemy bullets
            // sit on separate weapon layers.
            if (owner.ObjectType == EW_OBJECT_TYPE.OBJ_PLAYER)
            {
                bb._attackBox.layer = EW_CONST.LAYER_PLAYER_WEAPON;
            }
            else
            {
                bb._attackBox.layer = EW_CONST.LAYER_ENEMY_WEAPON;
            }

            if (bb._effectBox != null)
            {
                bb._effectBox.layer = EW_CONST.LAYER_NONE;
            }

            if (owner != null)
            {
                owner.AttackID++;
            }

            bb._attackID = owner.AttackID;

            bb._owner = owner;

            bb._hasAttackEffect = false;

            bb.HitTimesCurrentFrame = bb._maxHitPerTime = bi._maxHitPerTime;
            bb.HitTotal = bb._maxHitTotal = bi._maxHitTotal;

            bb._bulletRangeAttack = bi._bulletRangeAttack;

            bb._boomAtDead = bi._boomAtDead;

            bb._gScale = bi._gScale;

            bb._isGrounded = false;

            bb._inRangeFire = false;

            bb._hitType = bi._hitType;

            bb._hitEffectTime = bi._hitEffectTime;

            bb._firePoint = owner.thisTransform.position;

            // Direction comes from the port's first child when _useFirePortAngle is set, otherwise
            // from aiming at an AI owner's target, and otherwise from the owner's facing.
            if (bi._useFirePortAngle)
            {
                bb.Fire((bi._firePort[i].GetChild(0).position - bi._firePort[i].position).normalized);
            }
            else if (owner != null && owner.AI_NPC != null)
            {
                // Keeps the owner's horizontal facing and sets the vertical part so the bullet
                // climbs or drops toward the target's hit point; a hit point straight above or
                // below gives no vertical part.
                Vector3 direction = owner.AI_NPC.TargetActor._bulletHitPoint.position - bi._firePort[i].position;

                Vector3 bulletDirection = owner.thisTransform.forward;

                float aimXZSqr = ((direction.x) * (direction.x)) + ((direction.z) * (direction.z));

                float facingXZSqr = ((bulletDirection.x) * (bulletDirection.x)) + ((bulletDirection.z) * (bulletDirection.z));

                // Example: aim (3, 2, 4) and facing (0, 0, 1) give squared horizontal lengths 25
                // and 1, so y = 2 * sqrt(1 / 25) = 0.4, which matches the aim slope of 2 over 5.
                bulletDirection.y = aimXZSqr > 0 ? direction.y * Mathf.Sqrt(facingXZSqr / aimXZSqr) : 0;

                bulletDirection.Normalize();

                // Unity's Normalize yields a zero vector for a too-short input, so a zero result
                // falls back to the owner's facing.
                if(bulletDirection == Vector3.zero)
                {
                    bulletDirection = owner.thisTransform.forward;
                }

                bb.Fire(bulletDirection);
            }
            else
            {
                bb.Fire(owner.thisTransform.forward);
            }

            if (bb._trackTrail)
            {
                bb._trackTrail.Emit = true;
            }

            // Fire, trail and no-anchor particles start now and store their IDs for DestroyBullet;
            // a HIT entry only turns on the effect that PlayHitEffect plays.
            for (int j = 0; j < bb._bulletEffect.Length; j++)
            {
                if (bb._bulletEffect[j]._particleType == EW_BULLET_PARTICLE_TYPE.FIRE ||
                    bb._bulletEffect[j]._particleType == EW_BULLET_PARTICLE_TYPE.TRAIL ||
                    bb._bulletEffect[j]._particleType == EW_BULLET_PARTICLE_TYPE.NOANCHOR)
                {
                    Vector3 pos = bb._bulletEffect[j]._transform.position;

                    ParticleManager.Instance.PlayDirectly(bb._bulletEffect[j]._particleToPlay, -1, ref pos, out bb._bulletEffect[j]._particleID, bb._bulletEffect[j]._transform);
                }
                else if (bb._bulletEffect[j]._particleType == EW_BULLET_PARTICLE_TYPE.HIT)
                {
                    bb._hasAttackEffect = true;
                }
            }
        }
    }
    #endregion
}
