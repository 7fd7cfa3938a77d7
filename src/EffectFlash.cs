/*
 * Pulses the alpha of the PackedSprite on this object back and forth between _begin and _end. Each
 * one-way sweep takes _time seconds, and the direction reverses whenever the value is clamped at
 * either bound.
 */
using UnityEngine;

public class EffectFlash : MonoBehaviour
{
	public float _begin;
	public float _end;
	public float _time;
	
	PackedSprite _sprite;
	float _speed;
	float _value;
	Color _color;
	
	// Use this for initialization
	void Start ()
	{
		if(_begin > _end)
		{
			float tmp = _begin;
			_begin = _end;
			_end = tmp;
		}
		_speed = (_end - _begin)/_time;
		_sprite = GetComponent<PackedSprite>();
		if(_sprite == null)
		{
			Debug.Log("EffectFlash need PackedSprite");
			return;
		}
		_color = _sprite.Color;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( _sprite == null )
		{
			return;
		}
		// Moving back inside a bound after overshooting it, and reversing _speed, keeps the value
		// within [_begin, _end].
		_value += _speed*Time.deltaTime;
		if(_value > _end)
		{
			_value = _end;
			_speed *= -1;
		}
		if(_value < _begin)
		{
			_value = _begin;
			_speed *= -1;
		}
		_color.a = _value;
		_sprite.Color = _color;
			
	}
}
