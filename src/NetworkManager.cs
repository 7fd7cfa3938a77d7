using System;
using UnityEngine;

/// <summary>
/// Multiplayer: whether a room's game is on, this player's part in it and the binding of
/// network objects. Rooms come with the multiplayer screens; until one is joined the game is
/// single player.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	public bool _isServer = false;
	bool _isMultiplayerEnabled = false;
	int _playerCountStartLevel = 1;

	static NetworkManager _instance;
	public static NetworkManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
			}
			return _instance;
		}
	}

	public bool IsMultiplayerEnabled
	{
		get { return _isMultiplayerEnabled; }
	}

	public int PlayerCountStartLevel
	{
		get { return _playerCountStartLevel; }
	}

	public void BindNetworkComponent(GameObject go, string prefabName, Vector3 pos, Quaternion rot)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// This player's index among the room's players; 0 when alone.
	/// </summary>
	public int NID
	{
		get { return _nid; }
		set { _nid = value; }
	}
	int _nid = 0;

	public string GetPlayerNameFull(string nickName)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Hosts a room for the selected floor.
	/// </summary>
	public void LaunchServer()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The keys of a room's properties, by their names.
	/// </summary>
	public enum RoomCustomPropertiesType
	{
		LevelID,
	}

	public bool IsPhotonEnabled
	{
		get { throw new NotImplementedException(); }
	}

	public PhotonView PhotonView
	{
		get { throw new NotImplementedException(); }
	}

	public void LeaveRoom()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Whether a lost connection is told to the player; a single-player fight has none to tell.
	/// </summary>
	public bool IsShowDisconnectMsg = false;
}
