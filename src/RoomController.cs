/*
 * Fills the room screen from the Photon room the player is in. Show names the room, reads its
 * LevelID custom property, resolves level and stage names through GameManager and tells non-host
 * players to wait; Clear blanks those texts. StartLevel closes and hides the room, then sends a
 * buffered RPC carrying the selected stage and a bullet seed to all clients, over Photon or Unity
 * networking.
 */
using UnityEngine;

public class RoomController : MonoBehaviour
{
	static private RoomController _instance = null;

	static public RoomController Instance
	{
		get
		{
			// The second test catches a destroyed Unity object whose C# reference is still set,
			// and the scene is then searched again.
			if(_instance == null || !_instance)
			{
				_instance = FindObjectOfType(typeof(RoomController)) as RoomController;
			}
			return _instance;
		}
	}
	
	public PlayerCardListController _playerListController = null;

	public SpriteText _roomNameText = null;
	public SpriteText _levelNameText = null;
	public SpriteText _stageNameText = null;
	
	public GameObject _startButton = null;
	public SpriteText _startButtonText = null;
	
	public SpriteText _waitingText = null;

	void OnDestroy(){
		_instance = null;
	}
	
	void Start(){
		_startButtonText.Text = LanguageTextManager.GetString("IDS_START");
		_waitingText.Text = string.Empty;
	}
	
	public void Clear(){
		_roomNameText.Text = string.Empty;
		_levelNameText.Text = string.Empty;
		_stageNameText.Text = string.Empty;
		_waitingText.Text = string.Empty;
		_playerListController.ResetData();
	}

	public void Show(){
		_playerListController.Show();
		RoomInfo room = PhotonNetwork.room;
		_roomNameText.Text = NetworkManager.Instance.GetPlayerNameFull(room.name) + LanguageTextManager.GetString("IDS_ROOM");
		NetworkManager.RoomCustomPropertiesType levelIDKey = NetworkManager.RoomCustomPropertiesType.LevelID;
		// Stays empty when the room has no LevelID property.
		string levelIDValue = string.Empty;
		
		// Only the LevelID property is read; the room's other properties are passed over.
		foreach (string propKey in room.customProperties.Keys)
		{
			if (propKey == NetworkManager.RoomCustomPropertiesType.LevelID.ToString())
				levelIDKey = NetworkManager.RoomCustomPropertiesType.LevelID;
			else continue;
			
			string valueStr = room.customProperties[propKey].ToString();
			
			switch (levelIDKey)
			{
			case NetworkManager.RoomCustomPropertiesType.LevelID:
				levelIDValue = valueStr;
				break;
			}
		}
		
		string difficulty;
		string levelName;
		string stageName;
		bool validLevelName = GameManager.Instance.ResolveLevelInfo(levelIDValue, out levelName, out stageName, out difficulty);
		// On an unknown level the player leaves the room for the lobby, yet the texts below are
		// still set from the out values.
		if(validLevelName == false){
			Logger.logError(LOG_TYPE.Normal, "Dont have that level = " + levelIDValue);
			BackToLobby();
		}
		
		_levelNameText.Text = levelName;
		_stageNameText.Text = stageName;
		// Only non-host clients get the waiting text. The host's text stays empty from Start or
		// Clear.
		if(NetworkManager.Instance._isServer == false)
		{
			_waitingText.Text = LanguageTextManager.GetString("IDS_MULTI_WAIT_HOST");
		}
	}

	public void Hide(){
		_playerListController.Hide();
	}
	
	private void BackToLobby(){
		PopupManager.Instance.Close();
		NetworkManager.Instance.LeaveRoom();
		HomeUIController.Instance.DoGoToLobby();
	}

	private void StartLevel(){
		SoundManager.Instance.PlaySoundEffect("ui_button_fight");
		
		// The room is closed and hidden first so that no new player can find or join it once the
		// level starts.
		PhotonNetwork.room.open = false;
		PhotonNetwork.room.visible = false;
		
		// The host's time since startup becomes the shared seed, and the RPC sends it so every
		// client uses the same value.
		CombatController.BULLET_RANDOM_SEED = Time.realtimeSinceStartup;
		
		// AllBuffered also delivers the call to clients that join later.
		if(NetworkManager.Instance.IsPhotonEnabled == true)
			NetworkManager.Instance.PhotonView.RPC("OnRPCNetworkLoadedLevel", PhotonTargets.AllBuffered, GameManager.Instance.SelectedStageId, CombatController.BULLET_RANDOM_SEED);
		else
			NetworkManager.Instance.networkView.RPC("OnRPCNetworkLoadedLevel", RPCMode.AllBuffered, GameManager.Instance.SelectedStageId, CombatController.BULLET_RANDOM_SEED);
	}
}
