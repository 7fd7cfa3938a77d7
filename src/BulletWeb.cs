/*
 * Web bullet that plays a named animation for each state. If it is destroyed after touching the
 * ground, it lingers as an effect: it plays the destroy animation, moves its effect box onto the
 * enemy weapon layer and takes its attack box off, and is removed once _debufferLastTime runs out.
 * If it is destroyed in the air, it is destroyed at once. Its UpdateLogic differs from the base by
 * neither pushing hit-back targets nor changing penetration.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletStateInfo
{
    public EW_BULLET_STATE _state;
    public string _aniName;
}

[Serializable]
public class BulletWeb : BulletBase
{
    #region Function

    public BulletStateInfo[] _bulletStateInfo;
    public float _debufferLastTime;

    /// <summary>
    /// Returns the animation of the first matching entry, or null when none matches.
    /// </summary>
    private string GetAni(EW_BULLET_STATE ebs)
    {
        foreach (BulletStateInfo bsi in _bulletStateInfo)
        {
            if (ebs == bsi._state)
                return bsi._aniName;
        }

        return null;
    }

    public override void ChangeState(EW_BULLET_STATE ebs)
    {
        // The base ChangeState is not called, so the hit-back list is not cleared here.
        _currentState = ebs;

        switch (ebs)
        {
            case EW_BULLET_STATE.INFIRE:
                _aniViewSimple.PlayAni(GetAni(ebs));
                _isGrounded = false;
                break;
            case EW_BULLET_STATE.DESTROY:
                // DestroyOnCollison sets _isGrounded on contact with a ground-tagged trigger.
                if (_isGrounded)
                {
                    _aniViewSimple.PlayAni(GetAni(ebs));
                    _isGrounded = false;

                    _isOnEffect = true;
                    _effectBox.layer = EW_CONST.LAYER_ENEMY_WEAPON;

                    _attackBox.layer = EW_CONST.LAYER_NONE;
                }
                else
                {
                    DestroyBullet();
                }

                break;
        }
    }

    protected override void UpdateLogic()
    {
        if (_currentState == EW_BULLET_STATE.INFIRE)
        {
            if (HitTimesCurrentFrame < _maxHitPerTime)
            {
                HitTotal--;

                if (HitTotal <= 0)
                {
                    ChangeState(EW_BULLET_STATE.DESTROY);
                }
            }

            if (_lifTime > 0)
            {
                _lifTime -= Time.deltaTime;
            }
            else
            {
                ChangeState(EW_BULLET_STATE.DESTROY);
            }

            //根据物理的加速度。
            if (_currentSpeed < _finalSpeed)
            {
                _currentSpeed += (_accelPerSec * Time.deltaTime);
            }

            _moveSpeed += (Physics.gravity * Time.deltaTime * _gScale);

            Vector3 movement = _moveSpeed * _currentSpeed * Time.deltaTime;

            thisTransform.position += movement;
        }
        else if (_currentState == EW_BULLET_STATE.DESTROY)
        {
            // Dead particles play here unconditionally, unlike in DestroyBullet, which checks a
            // flag.
            for (int i = 0; i < _bulletEffect.Length; i++)
            {
                if (_bulletEffect[i]._particleType == EW_BULLET_PARTICLE_TYPE.FIRE ||
                    _bulletEffect[i]._particleType == EW_BULLET_PARTICLE_TYPE.TRAIL)
                {
                    ParticleManager.Instance.StopParticle(_bulletEffect[i]._particleID, 0.1f);
                }
                else if (_bulletEffect[i]._particleType == EW_BULLET_PARTICLE_TYPE.DEAD)
                {
                    Vector3 pos = _bulletEffect[i]._transform.position;

                    ParticleManager.Instance.PlayDirectly(_bulletEffect[i]._particleToPlay, -1, ref pos, _bulletEffect[i]._transform);
                }
            }

            if (_boomAtDead)
            {
                HitTimesCurrentFrame = 100;
                HitTotal = 1;
                Explode();
            }

            ChangeState(EW_BULLET_STATE.WAITFORDIE);
        }
        else if (_currentState == EW_BULLET_STATE.WAITFORDIE &&
                _debufferLastTime > 0)
        {
            // The lingering web counts down here and is removed 0.1 s after its time runs out.
            _debufferLastTime -= Time.deltaTime;

            if (_debufferLastTime <= 0)
            {
                GameManager.Instance.DestoryObject(thisObject, 0.1f);
            }
        }
    }
    #endregion
}
