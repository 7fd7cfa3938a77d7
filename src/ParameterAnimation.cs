/*
 * Base for timed animations: UpdateInternal adds elapsed time to _timer, then calls the subclass
 * Update, and a true result ends the animation.
 */
using UnityEngine;

public abstract class ParameterAnimation
{
    protected float _timer;

    public GameObject key;

    public abstract bool Update();

    public void Reset()
    {
        _timer = 0;
    }

    public float Timer
    { get { return _timer; } }

    public bool UpdateInternal(float deltaTime)
    {
        _timer += deltaTime;
        return Update();
    }
}
