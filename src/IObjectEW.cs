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

	/// <summary>
	/// Whether the object is bound to network views, which its RPCs go through.
	/// </summary>
	public bool IsNetworkSyncEnabled
	{
		get { return _networkcontroller != null; }
	}

	protected virtual void Awake()
	{
		_thisObject = gameObject;
		_thisTransform = transform;
	}

	/// <summary>
	/// Calls the method on each player's copy of the object through its RPC view, of the transport
	/// in use.
	/// </summary>
	public void SendRPC(string method, RPCMode mode, params object[] args)
	{
		if (NetworkManager.Instance.IsPhotonEnabled)
			_networkcontroller._thisPhotonViewRPC.RPC(method, (PhotonTargets)Enum.Parse(typeof(PhotonTargets), mode.ToString()), args);
		else
			_networkcontroller._thisNetworkViewRPC.RPC(method, mode, args);
	}

	NetworkComponentController _networkcontroller;

	/// <summary>
	/// The network component that binds the object to its views.
	/// </summary>
	public NetworkComponentController Networkcontroller
	{
		get { return _networkcontroller; }
		set { _networkcontroller = value; }
	}

	/// <summary>
	/// The object is bound to its views; the objects of this game need nothing more then.
	/// </summary>
	public virtual void OnNetworkInstance()
	{
	}
}
