using System;
using UnityEngine;

/// <summary>
/// A character of the fight: the player, an enemy or a mechanism.
/// </summary>
public class ActionController : IObjectEW
{
	protected EW_STATE_LIST _currentState = EW_STATE_LIST.STATE_IDLE;
	protected float[] _hit_params = new float[39];
	bool _isElite = false;

	public float[] Hit_Params
	{
		get { return _hit_params; }
	}

	/// <summary>The hit points left: the HP slot of Hit_Params.</summary>
	public float HitPoint
	{
		get { return _hit_params[(int)EW_HIT_PARAMS.HP]; }
	}

	public ACTION_STATE CurrentState
	{
		get { return (ACTION_STATE)_currentState; }
	}

	public bool IsElite
	{
		get { return _isElite; }
		set { _isElite = value; }
	}

	public bool IsPlayerSelf
	{
		get { throw new NotImplementedException(); }
	}

	public IObjectEW[] AllEquipments
	{
		get { throw new NotImplementedException(); }
	}

	public bool IsAlive
	{
		get { throw new NotImplementedException(); }
	}

	public virtual void Spawn(AttributeList attributes, string id)
	{
		throw new NotImplementedException();
	}

	public void SetArrow(Arrow arrow)
	{
		throw new NotImplementedException();
	}

	public void SetBloodBar(EZBloodBar bloodBar)
	{
		throw new NotImplementedException();
	}

	public void SetMonsterName(MonsterName monsterName)
	{
		throw new NotImplementedException();
	}
}
