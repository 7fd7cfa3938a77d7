/*
 * Fills one entry of a room list from a Photon RoomInfo and joins that room on request.
 * SetupRoomCard reads the room's custom properties and returns false if the Photon flag differs
 * from the local one, if the level cannot be resolved, or if its tower or level is locked.
 * Otherwise it shows the level, stage and member count and returns true. OnJoin uses the room name
 * and GUID that setup stored, so it depends on an earlier setup.
 */
using UnityEngine;

public class RoomCardBoxController : MonoBehaviour 
{
    public bool IsLocked
    {
        get { return _isLocked; }
        set { _isLocked = value; }
    }
    private bool _isLocked = false;

    /// <summary>
    /// Holds the room name, which OnJoin passes as the room to join.
    /// </summary>
    private string _roomID;

    public SpriteText _roomName;
    public SpriteText _levelName;
    public SpriteText _stageName;
    public SpriteText _membersInfo;
    public UIButton _joinButton;

    private string guid;

    void Awake()
    {
        _joinButton.Text = LanguageTextManager.GetString("IDS_JOIN");
    }

	void Start () 
    {
	    
	}

    void Update()
    {
        
    }

    public bool SetupRoomCard(RoomInfo roomInfo)
    {
        _roomID = roomInfo.name;
        _roomName.Text = NetworkManager.Instance.GetPlayerNameFull(roomInfo.name);

        // keyType only changes when a key matches one of the four names. An unmatched key is
        // handled with the type of the key before it, or as LevelID if it comes first.
        var keyType = NetworkManager.RoomCustomPropertiesType.LevelID;
        string levelId = string.Empty;
        foreach (string key in roomInfo.customProperties.Keys)
        {
            if (key == NetworkManager.RoomCustomPropertiesType.LevelID.ToString())
            {
                keyType = NetworkManager.RoomCustomPropertiesType.LevelID;
            }
            else if (key == NetworkManager.RoomCustomPropertiesType.GUID.ToString())
            {
                keyType = NetworkManager.RoomCustomPropertiesType.GUID;
            }
            else if (key == NetworkManager.RoomCustomPropertiesType.PHOTON_FLG.ToString())
            {
                keyType = NetworkManager.RoomCustomPropertiesType.PHOTON_FLG;
            }
            else if (key == NetworkManager.RoomCustomPropertiesType.CONNECT_STATUS.ToString())
            {
                keyType = NetworkManager.RoomCustomPropertiesType.CONNECT_STATUS;
            }

            string value = roomInfo.customProperties[key].ToString();

            switch (keyType)
            {
                case NetworkManager.RoomCustomPropertiesType.LevelID:
                    levelId = value;
                    break;
                case NetworkManager.RoomCustomPropertiesType.GUID:
                    guid = value;
                    break;
                case NetworkManager.RoomCustomPropertiesType.PHOTON_FLG:
                    // Compares the two texts, so a room stored as "True" while IsPhotonEnabled
                    // prints "False" returns false. By that point _roomID and _roomName are
                    // already set.
                    if (value.CompareTo(NetworkManager.Instance.IsPhotonEnabled.ToString()) != 0)
                    {
                        return false;
                    }
                    break;
                case NetworkManager.RoomCustomPropertiesType.CONNECT_STATUS:
                    
                    break;
                default:
                    break;
            }
        }

        LevelData levelInfo = null;
        // A level that cannot be resolved makes the room unlisted by returning false, and so does
        // a locked tower or level below.
        bool result = GameManager.Instance.ResolveLevelData(levelId, out levelInfo);
        if (!result)
        {
            return false;
        }

        var isTowerUnLocked = GameManager.Instance.PlayerProfile.IsTowerUnLocked(levelInfo._towerId);
        var isLevelUnLocked = GameManager.Instance.PlayerProfile.IsLevelUnLocked(levelInfo._levelId);
        if (!isTowerUnLocked || !isLevelUnLocked)
        {
            return false;
        }

        string level = null;
        string stage = null;
        string difficulty = null;

        // The difficulty is fetched but not shown.
        GameManager.Instance.ResolveLevelInfo(levelId, out level, out stage, out difficulty);

        _levelName.Text = level;
        _stageName.Text = stage;
        // Shows the current and maximum players, so 3 players of 4 appear as "3/4".
        _membersInfo.Text = roomInfo.playerCount + "/"+ roomInfo.maxPlayers;

        return true;
    }

    public void OnJoin()
    {
        // guid keeps its value from an earlier setup if the latest room had no GUID key, and stays
        // null if no setup ever set it.
        NetworkManager.Instance.JoinRoom(_roomID,guid);
        HomeUIController.Instance.GoToRoom();
    }

    void OnEnable()
    {
    }
}
