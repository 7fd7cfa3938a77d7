/*
 * Plays a named shake clip on the camera's Animation and scales its object until the duration
 * elapses, then restores scale one and the idle clip. SetAnim must be called first.
 */
using UnityEngine;

public class ShakeCamera
{
    protected Animation _anim;
    protected float _duration;
    protected float _tick;
    protected string _idle;

    public void SetAnim(Animation anim, string defaultAnim)
    {
        _anim = anim;
        _idle = defaultAnim;
    }

    public void Shake(string anim, float duration, float scale)
    {
        _anim.gameObject.transform.localScale = Vector3.one * scale;
        _anim.Play(anim);
        _duration = duration;
        _tick = 0;
    }

    public void Update(float deltaTime)
    {
        // A _duration of -1 marks no shake; a shake started with a duration of 0 or less runs
        // until StopShake.
        if (_duration > 0)
        {
            _tick += deltaTime;
            if (_duration <= _tick)
            {
                StopShake();
            }
        }
    }

    public void StopShake()
    {
        _duration = -1;
        _anim.gameObject.transform.localScale = Vector3.one;
        _anim.Play(_idle);
    }
}
