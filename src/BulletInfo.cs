/*
 * Serializable bullet data: particle slots, the area attacks that Explode fires, and the
 * BulletInfo settings that FireBullet copies into each spawned bullet.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletParticleEffect
{
    public Transform _transform;
    public GameObject _particleToPlay;
    public EW_BULLET_PARTICLE_TYPE _particleType;

    /// <summary>
    /// Set when FireBullet starts the particle, so that DestroyBullet can stop it.
    /// </summary>
    public int _particleID;
}

[Serializable]
public class BulletRangeAttack
{
    public float _fireRange;
    public EW_HIT_TYPE _rangeHitType;

    public float _rangeDamage;
    public EW_HIT_DAMAGE_TYPE_INDEX_TABLE _rangeDamageType;

    public Transform _transform;
}

[System.Serializable]
public class BulletInfo
{
	public GameObject _bullet;
	/// <summary>
	/// FireBullet spawns one bullet per port.
	/// </summary>
	[Anchor]
	public Transform[] _firePort;

	public bool _useDefalutBulletInfo;

	public EW_HIT_TYPE _hitType;
	public float _hitEffectTime;

	public float _damage;
	/// <summary>
	/// Fraction of the owner's damage per hit that is added to _damage before _damageTotalScale is
	/// applied.
	/// </summary>
	public float _damagePercentFromOwner;
	public float _damageTotalScale;
	public EW_HIT_DAMAGE_TYPE_INDEX_TABLE _damageType;
	
	public BulletRangeAttack[] _bulletRangeAttack;
	public EW_HIT_DOT_TYPE_SET _dotType;
	public float _dotChance;
	public float _dotTime;
	public float _dotValueTotal;
	 
	public bool _canPenetrate;
	public int _maxHitPerTime;
	public int _maxHitTotal;
	
	public float _finalSpeed;
	public float _currentSpeed;
	public float _accelPerSec;
	public float _lifTime;
	public float _gScale;
	
	public bool _boomAtDead;
	public bool _boomAtHit;
	public bool _useFirePortAngle;
	
	public bool _isEmitter;
	public int _emitterIndex;
	
	/// <summary>
	/// Used only on emitter infos, as the firing interval of the spawned BulletChain.
	/// </summary>
	[HideInInspector]public int _fireIntervalMS;
}
