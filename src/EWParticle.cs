/*
 * Gives effects one play, pause, resume, stop and reset interface. The base class does nothing and
 * reports a dead, zero-length, non-looping effect. EWSystemParticle forwards each call to the
 * Unity ParticleSystem handed to its static factory.
 */
using UnityEngine;

[System.Serializable]
public class EWParticle
{
	public virtual void Play() { }
	public virtual void Pause() { }
	public virtual void Resume() { }
	public virtual void Stop() { }
	public virtual void Reset() { }
	public virtual bool IsAlive() { return false; }
	public virtual float Duration() { return 0.0f; }
	public virtual bool IsLoop() { return false; }
}

[System.Serializable]
public class EWSystemParticle : EWParticle
{
	/// <summary>
	/// Set only by GenerateEWSystemParticle, so create instances through it, because every override
	/// dereferences this field.
	/// </summary>
	ParticleSystem particle = null;

	public override void Play() 
	{
		particle.Play();
	}

	public override void Pause() 
	{
		particle.Pause();
	}

	/// <summary>
	/// Resume calls Play, because ParticleSystem.Play continues a paused system.
	/// </summary>
	public override void Resume()
	{
		particle.Play();
	}
	
	public override void Stop()
	{
		particle.Stop();
	}

	public override void Reset()
	{
		// Reset clears only the particles currently alive.
		particle.Clear();
	}

	public override bool IsAlive()
	{
		return particle.IsAlive();
	}

	public override float Duration()
	{
		return particle.duration;
	}
	
	public override bool IsLoop()
	{
		return particle.loop;
	}
	
	public static EWSystemParticle GenerateEWSystemParticle(ParticleSystem ps)
	{
		EWSystemParticle esp = new EWSystemParticle();
		esp.particle = ps;
		return esp;
	}
}

/// <summary>
/// Wraps a custom Animation: it plays its default clip, is alive while that plays and loops when
/// its wrap mode does; pause, resume, reset and duration are the base's.
/// </summary>
[System.Serializable]
public class EWAnimationParticle : EWParticle
{
	/// <summary>
	/// Set only by GenerateEWAnimationParticle, because each override dereferences this field.
	/// </summary>
	Animation anim = null;

	public override void Play()
	{
		anim.Play();
	}

	public override void Stop()
	{
		anim.Stop();
	}

	public override bool IsAlive()
	{
		return anim.isPlaying;
	}

	public override bool IsLoop()
	{
		return anim.wrapMode == WrapMode.Loop;
	}

	public static EWAnimationParticle GenerateEWAnimationParticle(Animation a)
	{
		EWAnimationParticle eap = new EWAnimationParticle();
		eap.anim = a;
		return eap;
	}
}
