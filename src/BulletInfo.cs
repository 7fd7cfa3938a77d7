using System;
using UnityEngine;

/// <summary>
/// A particle effect tied to a bullet; _particleID is filled in when the effect starts so it can be
/// stopped later.
/// </summary>
[Serializable]
public class BulletParticleEffect
{
    public Transform _transform;
    public GameObject _particleToPlay;
    public EW_BULLET_PARTICLE_TYPE _particleType;

    public int _particleID;
}

/// <summary>
/// One area-damage ring a bullet applies when it explodes.
/// </summary>
[Serializable]
public class BulletRangeAttack
{
    public float _fireRange;
    public EW_HIT_TYPE _rangeHitType;

    public float _rangeDamage;
    public EW_HIT_DAMAGE_TYPE_INDEX_TABLE _rangeDamageType;

    public Transform _transform;
}
