using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a character's animation clips by code (the index of a clip name handed out by
/// GetAniCode) and reports on them: AttackIsStart when a clip that plays once begins, AttackIsEnd
/// and then AnimationOver when it has played to its end.
/// </summary>
public class AnimationViewer : MonoBehaviour
{
	public delegate void AnimationHandle(int code);

	public ActionController _owner;
	public ParticleListArray _particleListArray;

	public AnimationHandle AnimationOver;
	public AnimationHandle AttackIsStart;
	public AnimationHandle AttackIsEnd;

	Animation _animation;
	List<string> _clipNames = new List<string>();
	int _currentCode = -1;
	bool _isOver = true;
	bool _startSent;

	void Awake()
	{
		_animation = GetComponent<Animation>();
		if (_particleListArray == null)
		{
			_particleListArray = GetComponent<ParticleListArray>();
		}
	}

	public void ConnectFuntion(ref AnimationHandle src, AnimationHandle targ)
	{
		src += targ;
	}

	public void DisconnectFuntion(ref AnimationHandle src, AnimationHandle targ)
	{
		src -= targ;
	}

	public int GetAniCode(string clipName)
	{
		int code = _clipNames.IndexOf(clipName);
		if (code < 0)
		{
			code = _clipNames.Count;
			_clipNames.Add(clipName);
		}
		return code;
	}

	public void SetAniLoop(int code, WrapMode mode)
	{
		AnimationState state = _animation[_clipNames[code]];
		if (state != null)
		{
			state.wrapMode = mode;
		}
	}

	public void OnChangeState(int code)
	{
		// The clip that plays already goes on; a new one starts from its beginning.
		if (code != _currentCode || _isOver)
		{
			OnChangeState(code, true, 1f);
		}
	}

	public void OnChangeState(int code, bool restart, float speed)
	{
		if (!restart && code == _currentCode && !_isOver)
		{
			return;
		}
		_currentCode = code;
		_isOver = false;
		_startSent = false;
		AnimationState state = _animation[_clipNames[code]];
		if (state != null)
		{
			state.speed = speed;
		}
		_animation.Play(_clipNames[code]);
	}

	/// <summary>
	/// True once the clip that was started last has played to its end; a looping clip never ends.
	/// </summary>
	public bool AllOver()
	{
		return _isOver;
	}

	void Update()
	{
		if (_currentCode < 0 || _isOver)
		{
			return;
		}
		AnimationState state = _animation[_clipNames[_currentCode]];
		bool loops = state != null && (state.wrapMode == WrapMode.Loop || state.wrapMode == WrapMode.PingPong);
		if (loops)
		{
			return;
		}
		int code = _currentCode;
		if (!_startSent)
		{
			_startSent = true;
			if (AttackIsStart != null)
			{
				AttackIsStart(code);
			}
		}
		if (!_animation.IsPlaying(_clipNames[code]))
		{
			_isOver = true;
			if (AttackIsEnd != null)
			{
				AttackIsEnd(code);
			}
			if (AnimationOver != null && _currentCode == code)
			{
				AnimationOver(code);
			}
		}
	}
}
