using System;
using UnityEngine;

/// <summary>
/// Base of the game's objects in a fight: characters, weapons, attacks and bullets. It knows its
/// own object, transform, kind and renderers.
/// </summary>
public class IObjectEW : MonoBehaviour
{
	public Renderer[] _bodyRenders;

	protected AnimationViewer _aniViewer;

	EW_OBJECT_TYPE _objectType = EW_OBJECT_TYPE.OBJNULL;
	GameObject _thisObject;
	Transform _thisTransform;

	public EW_OBJECT_TYPE ObjectType
	{
		get { return _objectType; }
		set { _objectType = value; }
	}

	public GameObject thisObject
	{
		get { return _thisObject; }
		set { _thisObject = value; }
	}

	public Transform thisTransform
	{
		get { return _thisTransform; }
		set { _thisTransform = value; }
	}

	public bool IsNetworkSyncEnabled
	{
		get { throw new NotImplementedException(); }
	}

	protected virtual void Awake()
	{
		_thisObject = gameObject;
		_thisTransform = transform;
	}

	public void SendRPC(string method, RPCMode mode, params object[] args)
	{
		throw new NotImplementedException();
	}
}
