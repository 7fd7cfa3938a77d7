/*
 * Builds the server choice panel. Awake creates one toggle button for each entry of
 * PHOTON_SERVER_ADDRESS, labels it from PHOTON_SERVER_NAME_IDS, spaces the buttons across the list
 * width and hooks their input. Refresh turns on only the toggle for the profile's stored
 * ServerAreaId, falling back to the first server. A tap writes that server's address into Photon's
 * settings and records its index; OK marks the choice as made and opens the lobby.
 */
using UnityEngine;

public class ServerCfgController : MonoBehaviour
{
	/// <summary>
	/// ON is 0 and OFF is 1. Other screens also cast these values to toggle state indices.
	/// </summary>
	public enum TOGGLE_STATE
    {
        ON,
        OFF
    }

	public SpriteText _message;
	public SpriteText _title;
	
	private UIStateToggleBtn[] _serverBtn;
	public UIButton _okButton;
	private UIScrollList _serverBtnlist;
	public GameObject _serverBtnPrefab;
	
    public string CurrentServerText
    {
        get
        {
            int serverId = GameManager.Instance.PlayerProfile.ServerAreaId;
            // ServerAreaId indexes _serverBtn directly. Refresh resets it to 0 when it is out of
            // range.
            return _serverBtn[serverId].Text;
        }
    }
    
    void Awake(){
    	_serverBtnlist = gameObject.GetComponentInChildren<UIScrollList>();
    	
    	if(_okButton != null){
    		_okButton.Text = LanguageTextManager.GetString("IDS_BUTTON_OK");
    		_okButton.scriptWithMethodToInvoke = this;
        	_okButton.methodToInvoke = "OnOK";
    	}
    	
    	float list_width = _serverBtnlist.viewableArea.x;
    	
    	_serverBtnlist.ClearList(true);
    	
    	// PHOTON_SERVER_NAME_IDS is read with the same index, so it needs at least as many
    	// entries.
    	int serverNum = GameManager.Instance.LateGameConst.PHOTON_SERVER_ADDRESS.Length;
	   	_serverBtn = new UIStateToggleBtn[serverNum];
	   	float w=0;
	   	for(int i=0; i<serverNum; i++)
    	{
    		GameObject newButton = Instantiate(_serverBtnPrefab) as GameObject;
    		_serverBtn[i] = newButton.GetComponentInChildren<UIStateToggleBtn>();    		
    		string name = GameManager.Instance.LateGameConst.PHOTON_SERVER_NAME_IDS[i];
    		_serverBtn[i].Text = LanguageTextManager.GetString(name);
    		w = _serverBtn[i].width;
    		if(serverNum>1)
    			_serverBtnlist.itemSpacing = (list_width-serverNum*w) / (serverNum-1);
    		
    		_serverBtnlist.AddItem(newButton);
    	}
    	_serverBtnlist.SetupCameraAndSizes();
    	
    	for(int i=0; i<_serverBtn.Length; i++)
		{
			_serverBtn[i].AddInputDelegate(OnSelectServer);
		}

		_title.Text = LanguageTextManager.GetString("IDS_SERVER_SELECT");
		_message.Text = LanguageTextManager.GetString("IDS_SERVER_SELECT_TIPS");
		
		// Refresh needs _serverBtn filled, so it runs only after the loops.
		Refresh();
    }

    void OnDestroy()
	{
		_serverBtnlist = null;
		_serverBtn = null;
	}
	
    public void Refresh()
    {
        for(int i=0; i<_serverBtn.Length; i++)
		{
			_serverBtn[i].SetToggleState((int)TOGGLE_STATE.OFF);
		}

        // With no choice made yet, server 0 is turned on and stored.
        if (!GameManager.Instance.PlayerProfile.ServerAreaHaveSelected)
		{
			_serverBtn[0].SetToggleState((int)TOGGLE_STATE.ON);
			GameManager.Instance.PlayerProfile.ServerAreaId = 0;
		}
		else
		{
			int serverId = GameManager.Instance.PlayerProfile.ServerAreaId;
			if(serverId < _serverBtn.Length){
				_serverBtn[serverId].SetToggleState((int)TOGGLE_STATE.ON);
			}else{
			_serverBtn[0].SetToggleState((int)TOGGLE_STATE.ON);
			GameManager.Instance.PlayerProfile.ServerAreaId = 0;
			}
		}
    }

    public void Hide()
    {
    }
	
	/// <summary>
	/// Called by name through the OK button wired in Awake.
	/// </summary>
	private void OnOK(){
		GameManager.Instance.PlayerProfile.ServerAreaHaveSelected = true;
    	HomeUIController.Instance.GoToLobby();
	}

    void GoToCreateRoom()
    {
 		Hide();
		RoomController.Instance.Clear();
    }

	public void OnSelectServer(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			UIStateToggleBtn btn = (UIStateToggleBtn)ptr.targetObj;
			btn.SetToggleState((int)TOGGLE_STATE.OFF);
			
			for(int i=0; i<_serverBtn.Length; i++)
			{
				if(_serverBtn[i] != btn)
				{
					_serverBtn[i].SetToggleState((int)TOGGLE_STATE.OFF);
				}else{
					SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
					// The button's index picks the address from the same table that built the
					// buttons.
					PhotonNetwork.PhotonServerSettings.ServerAddress = GameManager.Instance.LateGameConst.PHOTON_SERVER_ADDRESS[i];
					if(ConsoleManager.Instance){
		        		ConsoleManager.Instance.OutputToConsole("Switch ServerAddress to [" + PhotonNetwork.PhotonServerSettings.ServerAddress +"]", EW_OUTPUT_TYPE.NETWORK);
		        	}
		        	GameManager.Instance.PlayerProfile.ServerAreaId = i;
		        	GameManager.Instance.PlayerProfile.ServerAreaHaveSelected = true;
				}
			}
		}
	}
}
