/*
 * Runs a dash as a sequence of steps from START to OVER. Each step is configured by the
 * DashDetailInfo entry at its numeric value: animation, looping, movement speed, damage scale,
 * optional homing on the AI target and an optional time limit. ChangeStep loads a step's settings
 * and plays its animation, or on OVER hands the owner its next state. UpdateLogic advances steps
 * by timer or animation end, moves the character and steers it, while HOLD ends through
 * OnHitTarget or OnAniOver.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DashDetailInfo
{
    public string _aniName;
    public bool _isLoop;
    public bool _isSpeedMove;
    public bool _isOffsetMove;
    public bool _seekTarget;
    public float _seekTime;
    public float _seekAngle;
    public float _moveSpeed;
    public float _damageScale;
    public float _stepLastTime;
}

[System.Serializable]
public class DashBase : MonoBehaviour
{
    public int _attackWeight = 50;
    public float _attackDistanceMin;
    public float _attackDistanceMax;

    protected float _seekTime;
    protected float _seekAngleSpeed;
    protected float _stepLastTime;

    protected ActionController _seekTarget;

	EW_DASH_ACTION _dashStep;

    public ActionController _owner;
	
    /// <summary>
    /// One entry per dash step, so every step value up to OVER is a valid index.
    /// </summary>
    public DashDetailInfo[] _info = new DashDetailInfo[(int)(EW_DASH_ACTION.OVER) + 1];
    public float _aspDamagePercent = 0.5f;
    public Material _bladeSlide;

    public DamageSetEnabled _damageSetEnabled;
    public bool _isHitTarget = false;

    Vector3 _moveDirection;
    int[] _aniCode = null;

    public Transform _thisTransform;
    [HideInInspector]
    public float _damageScale = 0f;

    public int DamageSet
    {
        get { return _damageSetEnabled._damageSet; }
    }

    void Start()
    {
        _damageSetEnabled.UpdateDamageSet();
    }

    /// <summary>
    /// Asks the owner whether it has enough power for its current state.
    /// </summary>
    public bool IsEnabled()
    {
        float pCost = 0;
        return _owner.HasEnoughPower((EW_STATE_LIST)_owner.CurrentState, out pCost);
    }

    public void InitStateAni(ref EW_State_code[] stateCode, ref AnimationViewer aniViewer)
    {
		int stateCodeIdx = (int)EW_STATE_LIST.STATE_DASH;
		if (_aniCode != null)
		{
			stateCode[stateCodeIdx].code = _aniCode;
		}
		else
		{
			_aniCode = new int[_info.Length];

			for (int i = 0; i < _info.Length; ++i)
			{
				_aniCode[i] = aniViewer.GetAniCode(_info[i]._aniName);
				if (_info[i]._isLoop)
				{
					aniViewer.SetAniLoop(_aniCode[i], WrapMode.Loop);
				}
				else
				{
					aniViewer.SetAniLoop(_aniCode[i], WrapMode.Once);
				}
			}

			stateCode[stateCodeIdx].code = _aniCode;
		}
    }

    public void ChangeStep(EW_DASH_ACTION eda)
    {
        _seekTime = _info[(int)eda]._seekTime;
        _stepLastTime = _info[(int)eda]._stepLastTime;
        _damageScale = _info[(int)eda]._damageScale;
        _dashStep = eda;

        // A homing target is taken only when the step asks for it and the owner has an AI_NPC.
        if (_info[(int)eda]._seekTarget && _owner.AI_NPC != null)
        {
            _seekTarget = _owner.AI_NPC.TargetActor;
        }
        else
        {
            _seekTarget = null;
        }
        // Movement always starts along the current facing.
        _moveDirection = _thisTransform.forward;

		if (eda == EW_DASH_ACTION.OVER)
		{
			if (_owner.AI_NPC)
			{
				_owner.SetNextState(_owner.AI_NPC.GetNextState(EW_STATE_LIST.STATE_DASH, false));
			}
			else
			{
				_owner.SetNextState(EW_STATE_LIST.STATE_IDLE);
			}
		}
		else
		{
			// Starting a dash clears any hit recorded by an earlier one, so HOLD waits for a new
			// hit.
			if (eda == EW_DASH_ACTION.START)
			{
				_isHitTarget = false;
			}
			_owner.SetAni(EW_STATE_LIST.STATE_DASH, GetCodeIdx(_dashStep));
		}
    }

    /// <summary>
    /// The extra attack gets a share of the main weapon's base value; 100 with _aspDamagePercent
    /// 0.5 gives 50.
    /// </summary>
    public void GetAspDamage(Attacker weapon0, Attacker asp)
    {
        asp.BaseValue = weapon0.BaseValue * _aspDamagePercent;
    }

    /// <summary>
    /// Within each seek interval the owner keeps turning at the rate chosen when the interval
    /// began; when the interval ends, the rate is recomputed from the angle to the target.
    /// </summary>
    public void UpdateSeekTarget(DashDetailInfo ddi)
    {
        if (_seekTarget != null && ddi._seekTarget)
        {
            if (_seekTime > 0)
            {
                _seekTime -= Time.deltaTime;
                if (!_seekAngleSpeed.Equals(0) && _seekTarget.IsAlive)
                {
                    _thisTransform.Rotate(Vector3.up, _seekAngleSpeed * Time.deltaTime);
                    _moveDirection = _thisTransform.forward;
                    _moveDirection += _owner._gravity;
                }
            }
            else
            {
                _seekTime = ddi._seekTime;
                _seekAngleSpeed = 0;
                if (_seekTarget != null && _seekTarget.IsAlive)
                {
                    Vector3 dir = _seekTarget.thisTransform.position - _thisTransform.position;
                    dir.y = 0;
                    float angle = Vector3.Angle(dir, _moveDirection);
                    // Turning is skipped at zero distance, and the facing snaps to the target when
                    // the gap is under one degree.
                    if (dir.sqrMagnitude <= 0)
                    {
                        _moveDirection = _thisTransform.forward;
                    }
                    else if (angle < 1)
                    {
                        _thisTransform.forward = dir;
                        _moveDirection = _thisTransform.forward;
                    }
                    else if (angle < ddi._seekAngle)
                    {
                        // Within the seek angle, the turn rate in degrees per second equals the
                        // gap; beyond it, the rate is capped at _seekAngle. With _seekAngle 45, a
                        // 30 degree gap turns at 30 per second and a 90 degree gap at 45.
                        dir.Normalize();
                        // The sign of the vertical part of the cross product of the move direction
                        // and the target direction picks which way to turn.
                        float c = _moveDirection.z * dir.x - _moveDirection.x * dir.z;
                        if (c > 0)
                        {
                            _thisTransform.Rotate(Vector3.up, angle * Time.deltaTime);
                            _seekAngleSpeed = angle;
                        }
                        else if (c < 0)
                        {
                            _thisTransform.Rotate(Vector3.up, -angle * Time.deltaTime);
                            _seekAngleSpeed = -angle;
                        }
                        _moveDirection = _thisTransform.forward;
                    }
                    else
                    {
                        dir.Normalize();
                        float c = _moveDirection.z * dir.x - _moveDirection.x * dir.z;
                        if (c > 0)
                        {
                            _thisTransform.Rotate(Vector3.up, ddi._seekAngle * Time.deltaTime);
                            _seekAngleSpeed = ddi._seekAngle;
                        }
                        else if (c < 0)
                        {
                            _thisTransform.Rotate(Vector3.up, -ddi._seekAngle * Time.deltaTime);
                            _seekAngleSpeed = -ddi._seekAngle;
                        }
                        _moveDirection = _thisTransform.forward;
                    }
                    // Gravity is added to the move direction after steering.
                    _moveDirection += _owner._gravity;
                }
            }
        }
    }

    public void UpdateLogic(float len)
    {
		DashDetailInfo ddi = _info[(int)_dashStep];
        // A step with a time limit moves on to the next step value when its timer runs out. START
        // also moves to HOLD when its animation ends, and FIRE moves to OVER.
        if (ddi._stepLastTime > 0 && _stepLastTime > 0)
        {
            _stepLastTime -= Time.deltaTime;
            if(_stepLastTime <= 0 && _dashStep < EW_DASH_ACTION.OVER)
            {
                ChangeStep(_dashStep + 1);
            }
        }
        if (_owner.AniViewer.AllOver())
        {
            if (_dashStep == EW_DASH_ACTION.START)
            {
                ChangeStep(EW_DASH_ACTION.HOLD);
            }
            else if (_dashStep == EW_DASH_ACTION.FIRE)
            {
                ChangeStep(EW_DASH_ACTION.OVER);
            }
        }

        if (ddi._isSpeedMove)
        {
            // Speed-move steps push the character controller along _moveDirection at _moveSpeed
            // units per second.
            _owner._charController.Move(_moveDirection * ddi._moveSpeed * Time.deltaTime);
        }
        UpdateSeekTarget(ddi);
    }

    /// <summary>
    /// At the end of an animation, HOLD moves to FIRE only after a hit has been registered.
    /// </summary>
    public void OnAniOver(int param)
    {
        if (_dashStep == EW_DASH_ACTION.HOLD && _isHitTarget)
        {
            ChangeStep(EW_DASH_ACTION.FIRE);
        }
    }
    /// <summary>
    /// A hit during HOLD moves straight to FIRE.
    /// </summary>
    public void OnHitTarget()
    {
        if (_dashStep == EW_DASH_ACTION.HOLD)
        {
            ChangeStep(EW_DASH_ACTION.FIRE);
        }
    }
    public int GetCodeIdx(EW_DASH_ACTION eda)
    {
        return (int)eda;
    }
}
