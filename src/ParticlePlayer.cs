/*
 * Drives a group of particle effects as one pooled object: Init wraps each ParticleSystem and
 * Animation in an EWParticle, and Play, Pause, Resume and Stop forward to every wrapper.
 * LateUpdate ends the effect when a positive LifeTime counts down to zero or, without one, once no
 * wrapper loops and none is alive. Ending goes through the IsDone setter, which unregisters from
 * the ParticleManager, fires OnOver once and releases the object to GameObjectPool after DeadTime.
 * While an anchor is set the object copies its position each frame, and its facing too when
 * FollowTransform is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticlePlayer : MonoBehaviour
{
    #region
    /// <summary>
    /// Remaining seconds of a timed effect; zero or below means the effect ends through IsOver
    /// instead of a timer.
    /// </summary>
    protected float _lifeTime = -1f;
    protected float _deadTime = -1f;

    public ParticleSystem [] _systemParticles;
    public Animation[] _customParticles;

    [HideInInspector]
    public EWParticle[] _internalParticles;

    protected bool _isDone;
    protected int _id;

    protected Transform _anchor;
    protected bool _followTransform;

    protected Transform _thisTransform;

    public bool FollowTransform
    {
        set { _followTransform = value; }
    }

    public int ID
    {
        get { return _id; }
        set { _id = value; }
    }

    public Transform ThisTransform
    {
        get { return _thisTransform; }
        set { _thisTransform = value; }
    }

    protected ParticleManager _pManager;

    public bool IsDone 
    {
        get { return _isDone; }
        // Setting true tears the player down: the manager entry under _id is removed, updates
        // stop, the anchor is dropped, OnOver is called and cleared so it runs once, and release
        // is scheduled. Setting false only stores the flag.
        set 
        {
            _isDone = value;
			if(_isDone)
			{
				if(_pManager != null)
				{
					_pManager.RemoveAt(_id);
				}
				enabled = false;
				_anchor = null;
				if(OnOver != null)
				{
					OnOver();
					OnOver = null;
					
				}
				DestoryPlayer();
            }
        }
    }

    public float LifeTime 
    {
        get { return _lifeTime; }
        set { _lifeTime = value; }
    }

    public float DeadTime    
    {
        get { return _deadTime; }
        set { _deadTime = value; }
    }

    public delegate void ParticleOnOver();
    public ParticleOnOver OnOver;

    #endregion

    public virtual void Init(float lifeTime, ParticleManager pm, int id, ParticleOnOver pov, Transform anchor)
    {
        _pManager = pm;
        bool isLoopParticle = false;
        // Wrappers are built only on first use; a pooled player reuses and resets them. The
        // system particles come first, then the custom animations.
        if (_internalParticles == null || _internalParticles.Length == 0)
        {
            _internalParticles = new EWParticle[_systemParticles.Length + _customParticles.Length];

            //Generate ParticelSystem Particle
            for (int i = 0; i < _systemParticles.Length; i++)
            {
                _internalParticles[i] = EWSystemParticle.GenerateEWSystemParticle(_systemParticles[i]);
            }
            for (int i = 0; i < _customParticles.Length; i++)
            {
                _internalParticles[_systemParticles.Length + i] = EWAnimationParticle.GenerateEWAnimationParticle(_customParticles[i]);
            }
        }
        else
        {
            for (int i = 0; i < _internalParticles.Length; i++)
            {
                _internalParticles[i].Reset();
            }
        }

        // A negative lifeTime means untimed; a non-negative one is stored as is, so zero also
        // leaves the timer idle in LateUpdate.
        if (lifeTime < 0)
        {
            _lifeTime = -1;

            //Check wether the ParticlePlayer has loop particle
            foreach (EWParticle ewp in _internalParticles)
            {
                isLoopParticle = isLoopParticle || ewp.IsLoop();
            }
            if (isLoopParticle)
            {
                LifeTime = -1f;
            }
        }
        else
        {
            _lifeTime = lifeTime;
        }
        OnOver = pov;
        _id = id;
        // A null anchor leaves _anchor as it was; after IsDone or ForceRemove it is already null,
        // so a reused player then stays in place.
        if (anchor != null)
        {
            _anchor = anchor;
        }
        ThisTransform = this.gameObject.transform;


    }

    public virtual void Play()
    {
        this.enabled = true;
        foreach (EWParticle ewp in _internalParticles)
        {
            ewp.Play();
        }
    }

    public virtual void Resume()
    {
        this.enabled = true;
        foreach (EWParticle ewp in _internalParticles)
        {
            ewp.Resume();
        }
    }

    public virtual void Stop()
    {
        for (int i = 0; i < _internalParticles.Length; i++)
        {
            _internalParticles[i].Stop();
        }
        IsDone = true;
    }

    /// <summary>
    /// Disabling stops LateUpdate, so the lifetime countdown and anchor following pause along with
    /// the particles.
    /// </summary>
    public virtual void Pause()
    {
        this.enabled = false;
        foreach (EWParticle ewp in _internalParticles)
        {
            ewp.Pause();
        }
    }

    public virtual void DestoryPlayer()
    {
        if (DeadTime > 0)
        {
            StartCoroutine(DestroyParticleObject(DeadTime));
        }
        else
        {
            StartCoroutine(DestroyParticleObject(0));
        }
    }

    /// <summary>
    /// Returns the object to the shared pool rather than destroying it; with no pool instance the
    /// object is left as is.
    /// </summary>
    IEnumerator DestroyParticleObject(float time)
    {
        yield return new WaitForSeconds(time);

        if (GameObjectPool.Instance != null)
        {
            GameObjectPool.Instance.Release(gameObject);
        }
    }

    /// <summary>
    /// Any looping wrapper keeps the effect running indefinitely; otherwise it is over only when
    /// every wrapper reports not alive, and an empty array counts as over.
    /// </summary>
    protected virtual bool IsOver()
    {
        
        bool isOver = true;
        foreach (EWParticle ewp in _internalParticles)
        {
            if (ewp.IsLoop())
            {
                isOver = false;
                break;
            }
            isOver = isOver && !ewp.IsAlive();
        }
        return isOver;
       
    }

    /// <summary>
    /// Example: LifeTime 2 at 60 frames per second reaches zero after about 120 frames and calls
    /// Stop. Following the anchor here runs after every Update, so it sees the anchor's position
    /// for this frame.
    /// </summary>
    void LateUpdate()
    {
        if (LifeTime > 0f)
        {
            LifeTime -= Time.deltaTime;
            if (LifeTime <= 0f)
            {
                Stop();
            }
        }
        else if (!IsDone)
        {
            if (IsOver())
            {
                IsDone = true;
            }
        }

		if (_anchor != null)
		{
			ThisTransform.position = _anchor.position;
		}

        if (_followTransform && _anchor != null)
        {
            ThisTransform.forward = _anchor.forward;
        }
    }

    /// <summary>
    /// Unlike Stop, this skips OnOver and the manager removal and destroys the object instead of
    /// pooling it.
    /// </summary>
    public void ForceRemove()
    {
        enabled = false;
        _anchor = null;
        OnOver = null;
        DestroyObject(this.gameObject);
    }

    void OnDestroy()
    {
        OnOver = null;
    }
};
