using System.Collections;
using UnityEngine;

/// <summary>
/// Multiplayer: the room this player hosts or joins, the start of the room's level on every player
/// (OnRPCNetworkLoadedLevel), this player's part in the game, and the binding of the fight's network
/// objects to their views. Until a room's level starts the game is single player.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// The HUD has a place for two players, and the enemy tables are for one or two.
	/// </summary>
	const int MAX_PLAYERS = 2;

	public bool _isServer = false;
	public GameObject _networkComponentPrefab;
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

	void Start()
	{
		GameManager.Instance.EventOnEnterState += OnEnterState;
	}

	/// <summary>
	/// Gives a new network object its views: a copy of the network component, bound to three new
	/// view ids, goes under the object.
	/// </summary>
	public void BindNetworkComponent(GameObject go, string prefabName, Vector3 pos, Quaternion rot)
	{
		GameObject instance = Instantiate(_networkComponentPrefab, pos, rot) as GameObject;
		NetworkComponentController component = instance.GetComponent<NetworkComponentController>();
		component.BindNetworkViewByPhoton(go.GetComponent<IObjectEW>(), PhotonNetwork.AllocateViewID(), PhotonNetwork.AllocateViewID(), PhotonNetwork.AllocateViewID());
		Logger.log(LOG_TYPE.Normal, "Network: " + prefabName + " bound to view " + component.strViewID);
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

	/// <summary>
	/// The name shown for a player's or a room's short name: the word for player before it.
	/// </summary>
	public string GetPlayerNameFull(string nickName)
	{
		return LanguageTextManager.GetString("IDS_PLAYER") + nickName;
	}

	/// <summary>
	/// Hosts a room for the selected floor: a random number for its name, a place for each player,
	/// and the floor and the transport in the room's properties.
	/// </summary>
	public void LaunchServer()
	{
		Hashtable properties = new Hashtable();
		properties[RoomCustomPropertiesType.LevelID.ToString()] = GameManager.Instance.SelectedStageId;
		properties[RoomCustomPropertiesType.PHOTON_FLG.ToString()] = IsPhotonEnabled.ToString();
		_isServer = PhotonNetwork.CreateRoom(Random.Range(1000, 10000).ToString(), true, true, MAX_PLAYERS, properties);
	}

	/// <summary>
	/// The keys of a room's properties, by their names.
	/// </summary>
	public enum RoomCustomPropertiesType
	{
		LevelID,
		GUID,
		PHOTON_FLG,
		CONNECT_STATUS,
	}

	/// <summary>
	/// Rooms go through Photon; the engine's own networking is the other transport the game knows.
	/// </summary>
	public bool IsPhotonEnabled
	{
		get { return true; }
	}

	public PhotonView PhotonView
	{
		get { return GetComponent<PhotonView>(); }
	}

	public void LeaveRoom()
	{
		PhotonNetwork.LeaveRoom();
		_isServer = false;
		_isMultiplayerEnabled = false;
	}

	/// <summary>
	/// Joins a listed room. The guid names the host's own server for the engine's networking; a
	/// room through Photon is found by its name.
	/// </summary>
	public void JoinRoom(string room, string guid)
	{
		_isServer = false;
		PhotonNetwork.JoinRoom(room);
	}

	/// <summary>
	/// The room's owner started its level: every player takes the floor and the random seed, and the
	/// multiplayer fight loads with the room's players.
	/// </summary>
	void OnRPCNetworkLoadedLevel(string stageId, float seed)
	{
		CombatController.BULLET_RANDOM_SEED = seed;
		_isMultiplayerEnabled = true;
		_playerCountStartLevel = PhotonNetwork.playerList.Length;
		GameManager.Instance.SelectedGameMode = GameManager.GameMode.Multiplay;
		GameManager.Instance.SelectedStageId = stageId;
		GameManager.Instance.GotoState(GameManager.State.COMBAT);
	}

	/// <summary>
	/// In a multiplayer fight the player is bound to its views; back home, the room is left.
	/// </summary>
	void OnEnterState(GameManager.State state)
	{
		if (!_isMultiplayerEnabled)
		{
			return;
		}
		if (state == GameManager.State.COMBAT)
		{
			GameObject player = CombatController.Instance.Player;
			BindNetworkComponent(player, player.name, player.transform.position, player.transform.rotation);
		}
		else
		{
			LeaveRoom();
		}
	}

	/// <summary>
	/// Whether a lost connection is told to the player; a single-player fight has none to tell.
	/// </summary>
	public bool IsShowDisconnectMsg = false;
}
