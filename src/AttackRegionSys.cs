/*
 * Static area-of-effect helpers that scan a caller-supplied list of ActionControllers and apply a
 * hit or a damage-over-time to those inside a circle. Range is tested on the horizontal plane
 * only: the offset's height is zeroed and squared lengths are compared, so no square root is
 * taken. An optional facing test then keeps only targets within a given angle of the attacker's or
 * bullet's forward direction. Most overloads forward to one of two full-parameter
 * FireCapsuleDamage methods, filling in angle 360, which skips the facing test, and
 * EW_HIT_TYPE.NORMAL.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangeEffect
{
	public float _range;
	public float _lifeTime;
	public EW_HIT_DOT_TYPE_SET _dotType;
	public float _dotValue;
	public float _dotTime;
	
	private List<ActionController> targetPool;
}

public class AttackRegionSys : MonoBehaviour
{
	private static RangeEffect[] _rangeEffectArray;

	void Start()
	{
	}

	void Update()
	{
	}
	
    public static void FireRangeEffectLast()
    {
    }

    /// <summary>
    /// Fires the capsule damage.
    /// </summary>
    public static void FireCapsuleDamage(float radius, Vector3 target, Attacker attacker, List<ActionController> targetPool, EW_OBJECT_TYPE objType, EW_OBJECT_TYPE objType1, float angle, EW_HIT_TYPE eht)
    {
        // Each target must pass three tests in turn. Its ObjectType must equal either allowed
        // type; passing the same value twice allows one type. Its flat distance must be strictly
        // below the blast radius plus its own controller radius. When angle is under 360, it must
        // also lie within angle degrees of the owner's forward. Only then does it get
        // OnHurtRegion.
        foreach (ActionController enemy in targetPool)
        {
            Vector3 dir = enemy.thisTransform.position - target;
            dir.y = 0;
            float distanceSqr = dir.sqrMagnitude;
            // Example: radius 2 and a target radius 0.5 give a reach of 2.5 and reachSqr 6.25. A
            // target offset (2, 5, 1) from the centre flattens to (2, 0, 1), whose squared length
            // is 5, so it is hit despite its height.
            float reachSqr = (radius + enemy._charController.Raduis) * (radius + enemy._charController.Raduis);

            if (enemy.ObjectType == objType || enemy.ObjectType == objType1)
            {
                if (reachSqr > distanceSqr)
                {
					bool inAngle = true;
					// Vector3.Angle returns 0 to 180, so angle is measured to one side of forward:
					// 60 admits a 120-degree wedge, and any value from 180 up admits everything.
					// Here the offset keeps its height, so a target well above or below can fall
					// outside the angle.
					if(angle < 360)
					{
						// The wedge is centred on the attacker's owner, not on the blast centre.
						Vector3 enemyDir = (enemy.thisTransform.position - attacker.Owner.thisTransform.position);
						Vector3 attackerDir = attacker.Owner.thisTransform.forward;
						float angleOff = Vector3.Angle(enemyDir, attackerDir);
						
						if(angleOff > angle)
						{
							inAngle = false;
						}
					}

                    if (inAngle)
                    {
                        enemy.OnHurtRegion(attacker, eht);
                    }
                }
            }
        }
    }

	public static void FireCapsuleDot(float radius, Vector3 target, List<ActionController> targetPool, EW_OBJECT_TYPE objType, float angle, EW_HIT_DOT_TYPE_SET ehdt, float dotTime, float dotValue, ActionController ac)
	{
		// Equals(0) compares exactly, so only a duration or value of exactly zero skips the scan.
		if(dotTime.Equals(0) || dotValue.Equals(0))
			return;

		// Unlike the attacker version, reach is the bare radius; the target's own radius is not
		// added.
		float reachSqr = (radius) * (radius);

		// Targets must match the single objType, and the facing test is taken from ac.
		foreach (IObjectEW enemy in targetPool)
		{
			Vector3 dir = enemy.thisTransform.position - target;
			dir.y = 0;
			float distanceSqr = dir.sqrMagnitude;
			
			if (enemy.ObjectType == objType)
			{
				if (reachSqr > distanceSqr)
				{
					bool inAngle = true;
					if(angle < 360)
					{
						Vector3 enemyDir = (enemy.thisTransform.position - ac.thisTransform.position);
						Vector3 attackerDir = ac.thisTransform.forward;
						float angleOff = Vector3.Angle(enemyDir, attackerDir);
						
						if(angleOff > angle)
						{
							inAngle = false;
						}
					}
					
					if (inAngle)
					{
						ActionController enemy2 = (ActionController)enemy;
						enemy2.AddDot(ehdt, dotTime, dotValue);
					}
				}
			}
		}
	}

    public static void FireCapsuleDamage(float radius, Vector3 target, Attacker attacker, List<ActionController> targetPool, EW_OBJECT_TYPE objType, EW_OBJECT_TYPE objType1)
    {
        FireCapsuleDamage(radius, target, attacker, targetPool, objType, objType1, 360.0f, EW_HIT_TYPE.NORMAL);

    }

	public static void FireCapsuleDamage(float radius, Vector3 target, Attacker attacker, List<ActionController> targetPool, EW_OBJECT_TYPE objType)
	{
		FireCapsuleDamage(radius, target, attacker, targetPool, objType, objType, 360.0f, EW_HIT_TYPE.NORMAL);
	}

	public static void FireCapsuleDamage(float radius, Vector3 target, Attacker attacker, List<ActionController> targetPool, EW_OBJECT_TYPE objType, float angle, EW_HIT_TYPE eht)
	{
		FireCapsuleDamage(radius, target, attacker, targetPool, objType, objType, angle, eht);
	}
	
	public static void FireCapsuleDamage(float radius, Vector3 target, Attacker attacker, List<ActionController> targetPool, EW_OBJECT_TYPE objType, float angle)
	{
		FireCapsuleDamage(radius, target, attacker, targetPool, objType, objType, angle, EW_HIT_TYPE.NORMAL);
	}

    public static void FireCapsuleDamage(float radius, Vector3 target, BulletBase bullet, List<ActionController> targetPool, EW_OBJECT_TYPE objType, EW_OBJECT_TYPE objType1, float angle, EW_HIT_TYPE eht)
    {
        // Bullet hits use the bare radius, like the damage-over-time scan. Both facing vectors are
        // flattened, so the angle is measured around the bullet's horizontal heading only.
        float reachSqr = (radius) * (radius);
        foreach (IObjectEW enemy in targetPool)
        {
            Vector3 dir = enemy.thisTransform.position - target;
            dir.y = 0;
            float distanceSqr = dir.sqrMagnitude;

            if (enemy.ObjectType == objType || enemy.ObjectType == objType1)
            {
                if (reachSqr > distanceSqr)
                {
					bool inAngle = true;
					if(angle < 360)
					{
						Vector3 enemyDir = (enemy.thisTransform.position - bullet.thisTransform.position);
						enemyDir.y = 0;
						
						Vector3 bulletDir = bullet.thisTransform.forward;
						bulletDir.y = 0;
						
						float angleOff = Vector3.Angle(enemyDir, bulletDir);
						
						if(angleOff > angle)
						{
							inAngle = false;
						}
					}

					if(inAngle)
					{
						ActionController enemy2 = (ActionController)enemy;
						enemy2.OnHurtRegion(bullet, eht);
					}
                }
            }
        }
    }

    public static void FireCapsuleDamage(float radius, Vector3 target, BulletBase bullet, List<ActionController> targetPool, EW_OBJECT_TYPE objType, EW_OBJECT_TYPE objType1)
    {
        FireCapsuleDamage(radius, target, bullet, targetPool, objType, objType1, 360.0f, EW_HIT_TYPE.NORMAL);
    }

	public static void FireCapsuleDamage(float radius, Vector3 target, BulletBase bullet, List<ActionController> targetPool, EW_OBJECT_TYPE objType)
    {
        FireCapsuleDamage(radius, target, bullet, targetPool, objType, objType, 360.0f, EW_HIT_TYPE.NORMAL);
    }

    public static void FireCapsuleDamage(float radius, Vector3 target, BulletBase bullet, List<ActionController> targetPool, EW_OBJECT_TYPE objType, float angle, EW_HIT_TYPE eht)
    {
        FireCapsuleDamage(radius, target, bullet, targetPool, objType, objType, angle, eht);
    }

    public static void FireCapsuleDamage(float radius, Vector3 target, BulletBase bullet, List<ActionController> targetPool, EW_OBJECT_TYPE objType, float angle)
    {
        FireCapsuleDamage(radius, target, bullet, targetPool, objType, objType, angle, EW_HIT_TYPE.NORMAL);
    }
}
