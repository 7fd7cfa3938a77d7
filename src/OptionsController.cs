/*
 * Drives the options screen. On Start it wires the sound, server and about tabs and the buttons to
 * methods on this component, which they call back by name, and it fills their labels from
 * LanguageTextManager. It also sets the music and sound toggles from SoundManager. Tapping a
 * toggle writes its state back to SoundManager. Tapping the about tab starts an auto-scroll that
 * Update advances each frame while _inAbout is set; the other tabs and the back button clear it.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour
{
	public UIPanelTab _soundTab;
	public UIPanelTab _serverTab;
	public UIPanelTab _aboutTab;
	
	public UIPanelTab _iCloudTab;	
	
	public UIButton _backButton;
	public UIButton _moreGame;
	public UIButton _saveGame;
	public UIButton _loadGame;
	
	public UIStateToggleBtn _musicButton;
	public UIStateToggleBtn _soundButton;
	
	public SpriteText _aboutText;
	public SpriteText _soundText1;
	public SpriteText _soundText2;
	
	public GameObject _itemCardPrefab;
	public UIScrollList _aboutList;
	
	/// <summary>
	/// True while the about tab is shown. It gates the auto-scroll in Update and inverts
	/// IsSoundSetting.
	/// </summary>
	private bool _inAbout;
	/// <summary>
	/// Scroll position passed to ScrollListTo. Update moves it from 0 towards 1.2 and then wraps it
	/// to -0.05.
	/// </summary>
	private float _scrollPos=0f;
	
	private UIPanelManager _uiPanelManager;
	
	private ServerCfgController _serverCfgController;
	
	static private OptionsController _instance = null;
	public bool IsSoundSetting{
		get { return !_inAbout;}
	}

	static public OptionsController Instance
	{
		get
		{
			return _instance;
		}
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
    
    void Awake()
    {
        // Awake only records the instance and the panel manager; the tab setup waits for Start.
        _instance = this;
        _uiPanelManager = gameObject.GetComponentInChildren<UIPanelManager>();
    }

	void SetupTabs()
	{
		// The server controller is found here, and Refresh turns on the toggle for the server
		// stored in the profile.
		_serverCfgController = gameObject.GetComponentInChildren<ServerCfgController>();
		_serverCfgController.Refresh();
		
		// The callbacks are given by name, so these strings must match the public method names
		// below exactly.
		_soundTab.scriptWithMethodToInvoke = this;
		_soundTab.methodToInvoke = "SoundTabTapped";
		_serverTab.scriptWithMethodToInvoke = this;
		_serverTab.methodToInvoke = "ServerTabTapped";
		
		_aboutTab.scriptWithMethodToInvoke = this;
		_aboutTab.methodToInvoke = "AboutTabTapped";

		_soundTab.Text = LanguageTextManager.GetString("IDS_SOUND_OPTIONS");
		_serverTab.Text = LanguageTextManager.GetString("IDS_SERVER");
		_aboutTab.Text = LanguageTextManager.GetString("IDS_ABOUT");
		
		_soundText1.Text = LanguageTextManager.GetString("IDS_SOUND");
		_soundText2.Text = LanguageTextManager.GetString("IDS_MUSIC");
		
		_backButton.scriptWithMethodToInvoke = this;
		_backButton.methodToInvoke = "BackButtonTapped";
		_musicButton.scriptWithMethodToInvoke = this;
		_musicButton.methodToInvoke = "MusicButtonTapped";
		_soundButton.scriptWithMethodToInvoke = this;
		_soundButton.methodToInvoke = "SoundButtonTapped";
		
		_moreGame.Text = LanguageTextManager.GetString("IDS_MORE_GAME");
		_moreGame.scriptWithMethodToInvoke = this;
		_moreGame.methodToInvoke = "MoreGameButtonTapped";
		// The more-game button is labelled and wired, then hidden together with its children.
		_moreGame.gameObject.SetActiveRecursively(false);
		
		// Index 0 of each toggle's labels is the ON state and index 1 is OFF, matching the integer
		// values of TOGGLE_STATE.
		_musicButton.stateLabels[0] = LanguageTextManager.GetString("IDS_ON");
		_musicButton.stateLabels[1] = LanguageTextManager.GetString("IDS_OFF");
		_soundButton.stateLabels[0] = LanguageTextManager.GetString("IDS_ON");
		_soundButton.stateLabels[1] = LanguageTextManager.GetString("IDS_OFF");
		
		if (SoundManager.Instance.EnableBGM)
			_musicButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.ON);
		else
            _musicButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.OFF);

		if (SoundManager.Instance.EnableSFX)
			_soundButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.ON);
		else
            _soundButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.OFF);
		
		_aboutList.AddItem(_itemCardPrefab);
		// The version name fills the localized format string. Literal backslash-n sequences become
		// real newlines, and the build tag follows after a blank line.
		string aboutContent=string.Format(LanguageTextManager.GetString("IDS_ABOUT_CONTENT_ANDROID"), AJavaTools.GetVersionName());
		_aboutText.Text = aboutContent.Replace("\\n", "\n");
		_aboutText.Text = _aboutText.Text+"\n\n"+AJavaTools.GetBuildTag();
	
		RefreshICloud();
	}
	
	/// <summary>
	/// Always hides and disables the iCloud tab. It runs again each time the application resumes
	/// from pause.
	/// </summary>
	void RefreshICloud(){
		_iCloudTab.Hide(true);
		_iCloudTab.controlIsEnabled = false;
	}
	
	public void OnApplicationPause(bool pause){
		if(!pause)
			RefreshICloud();
	}
	
	public void ICloudTabTapped(){
	}

	public void MusicButtonTapped()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
        // The toggle's current state decides the new EnableBGM value.
        if (_musicButton.ToggleState() == (int)ServerCfgController.TOGGLE_STATE.ON)
        {
            _musicButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.ON);
            SoundManager.Instance.EnableBGM = true;
        }
        else
        {
            _musicButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.OFF);
            SoundManager.Instance.EnableBGM = false;
        }
	}

	public void EnableSound(){ // for first time click bgm button , set "Value" true
		_soundTab.Value = true;
	}

	public void EnableICloud(){ // true for iCloud
		_iCloudTab.Value = true;
	}
	
	public void SoundButtonTapped()
	{
        if (_soundButton.ToggleState() == (int)ServerCfgController.TOGGLE_STATE.ON)
        {
            _soundButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.ON);
            // Sound effects are turned on first so that the click sound on the next line can play.
            SoundManager.Instance.EnableSFX = true;
			SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
        }
        else
        {
            _soundButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.OFF);
			// The click sound plays while sound effects are still on, just before they are turned
			// off.
			SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
            SoundManager.Instance.EnableSFX = false;
        }
	}

	public void SoundTabTapped()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		_inAbout = false;
		
		// The toggles are re-read from SoundManager so they match settings that were changed
		// elsewhere.
		if (SoundManager.Instance.EnableBGM)
			_musicButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.ON);
		else
            _musicButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.OFF);

		if (SoundManager.Instance.EnableSFX)
			_soundButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.ON);
		else
            _soundButton.SetToggleState((int)ServerCfgController.TOGGLE_STATE.OFF);
	}
	
	public void ServerTabTapped()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		_inAbout = false;
		_serverCfgController.Refresh();
	}
	
	public void AboutTabTapped()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		// Only entering the about tab resets the scroll to the top. A repeat tap leaves the
		// running scroll alone.
		if(!_inAbout){
			_inAbout = true;
			_scrollPos = 0f;
			_aboutList.ScrollListTo(_scrollPos);
		}
	}

	public void MoreGameButtonTapped(){
	}

	public void BackButtonTapped()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		// Clearing the flag stops the auto-scroll in Update.
		_inAbout = false;
		HomeUIController.Instance.GoToHome(false);
		HomeUIController.Instance.isShowingOptions = false;
	}
	
	void Start(){
		SetupTabs();
	}
	
	void Update (){
		if(_inAbout){
			// At 0.03 per second, going from 0 to 1.2 takes 40 seconds. For example, 1.19 plus a
			// 0.5 second frame gives 1.205, which passes 1.2 and wraps to -0.05, so scrolling
			// restarts just above the top.
			if(_scrollPos < 1.2f){
				_scrollPos += 0.03f * Time.deltaTime;
				if(_scrollPos > 1.2f){
					_scrollPos = -0.05f;
				}
				_aboutList.ScrollListTo(_scrollPos);
			}
		}
	}
}
