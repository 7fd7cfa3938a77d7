/*
 * Pause menu whose four buttons resume play, ask to leave for the main menu, and toggle music and
 * sound effects. Start wires each button to a method on this component by name, loads localized
 * labels, and parks the window off screen. Show and MoveOut swap between the saved position and
 * one with negated z, which IsShowing reads. isShowingAnyPopUp tracks the exit confirmation so
 * Escape can close it once the tutorial UI is finished.
 */
using UnityEngine;

public class PauseWindow : MonoBehaviour {
    public SpriteText _title;
	public UIButton _button1;
    public SpriteText _button1Text;
	public UIButton _button2;
    public SpriteText _button2Text;
	public UIButton _button3;
    public SpriteText _button3Text;
	public UIButton _button4;
    public SpriteText _button4Text;

    private Vector3 _oldPos;
	
	private string soundOn = string.Empty;
	private string soundOff = string.Empty;
	private string musicOn = string.Empty;
	private string musicOff = string.Empty;
	
	void Start () {
		// The scene position must have positive z, because MoveIn restores it and IsShowing treats
		// z > 0 as visible.
		_oldPos = transform.position;
		
		_button1.scriptWithMethodToInvoke = this;
		// Buttons call their targets by method name, so renaming OnResume, ShowExitConfirm,
		// ChangeMusic, ChangeSound, OnMainMenu or OnSelectNo leaves these strings pointing at
		// nothing, even though OnResume is private.
		_button1.methodToInvoke = "OnResume";

		_button2.scriptWithMethodToInvoke = this;
		_button2.methodToInvoke = "ShowExitConfirm";
		
		_button3.scriptWithMethodToInvoke = this;
		_button3.methodToInvoke = "ChangeMusic";
		
		_button4.scriptWithMethodToInvoke = this;
		_button4.methodToInvoke = "ChangeSound";

        _title.Text = LanguageTextManager.GetString("IDS_PAUSE_TITLE");
        _button1Text.Text = LanguageTextManager.GetString("IDS_PAUSE_BUTTON_RESUME");
        _button2Text.Text = LanguageTextManager.GetString("IDS_PAUSE_BUTTON_MAIN_MENU");

        // The on/off labels are built once here, so UpdateMusicAndSoundText only swaps between
        // finished strings.
        soundOn = LanguageTextManager.GetString("IDS_SOUND") + " " + LanguageTextManager.GetString("IDS_ON");
        soundOff = LanguageTextManager.GetString("IDS_SOUND") + " " + LanguageTextManager.GetString("IDS_OFF");
        musicOn = LanguageTextManager.GetString("IDS_MUSIC") + " " + LanguageTextManager.GetString("IDS_ON");
        musicOff = LanguageTextManager.GetString("IDS_MUSIC") + " " + LanguageTextManager.GetString("IDS_OFF");

        UpdateMusicAndSoundText();
		
		MoveOut();
	}
	
	public bool isShowingAnyPopUp = false;
	private void updateInput() {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			// Escape closes only the exit confirmation, not the pause window, and is ignored while
			// the resurge window shows; it calls Pause again before closing the popup.
			if(!CombatController.Instance.isShowingResurgeWindow && isShowingAnyPopUp) {
				isShowingAnyPopUp = false;
				CombatController.Instance.Pause();
				PopupManager.Instance.Close();
			}
		}
	}

    void Update () {
		
		if(TutorialManager.Instance.IsTutorialUIFInish){
			updateInput ();
		}
	}
	
	private void UpdateMusicAndSoundText() {
		if(SoundManager.Instance.EnableBGM) {
			_button3Text.Text = musicOn;
		} else {
			_button3Text.Text = musicOff;
		}
		
		if(SoundManager.Instance.EnableSFX) {
			_button4Text.Text = soundOn;
		} else {
			_button4Text.Text = soundOff;
		}
	}
	
	
	public void ChangeMusic() {
		SoundManager.Instance.EnableBGM = !SoundManager.Instance.EnableBGM;
		
		UpdateMusicAndSoundText();

        // The click plays only when music was just turned on.
        if (SoundManager.Instance.EnableBGM) {
            SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
        }
	}
	
	public void ChangeSound() {
		SoundManager.Instance.EnableSFX = !SoundManager.Instance.EnableSFX;
		
		UpdateMusicAndSoundText();
        if (SoundManager.Instance.EnableSFX) {
            SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
        }
	}
	
	public void ShowExitConfirm() {
        SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		// Closes any open popup first so the confirmation replaces it.
		PopupManager.Instance.Close();
		isShowingAnyPopUp = true;
		
		ButtonConfig btn1 = new ButtonConfig();
		btn1._text = LanguageTextManager.GetString("IDS_BUTTON_YES");
		btn1.script = this;
        btn1._method = "OnMainMenu";
		ButtonConfig btn2 = new ButtonConfig();
		btn2._text = LanguageTextManager.GetString("IDS_BUTTON_NO");
		btn2.script = this;
        btn2._method = "OnSelectNo";

		PopupManager.Instance.ShowPopup(string.Empty, LanguageTextManager.GetString("IDS_POPUP_MAINMENU"), string.Empty, string.Empty, null, btn1, null, btn2, null);
	}
	
    public void OnSelectNo() {
		isShowingAnyPopUp = false;
        PopupManager.Instance.Close();
    }
	
    public void OnMainMenu() {
		// Resumes play before leaving, then reports the wave event and the multiplayer end before
		// BackHome.
		CombatController.Instance.Resume();
		
		CombatController.Instance.CheckSendWaveEvent("menu");
        
        NetworkManager.Instance.IsShowDisconnectMsg = false;
         
        if (GameManager.Instance.SelectedGameMode == GameManager.GameMode.Multiplay) 
            FlurryManager.Instance.SendEvent_MultiplayerEnd(GameManager.Instance.SelectedStageId, "pause");
        
		
		CombatController.Instance.BackHome();
    }
	
	private void OnResume() {
		CombatController.Instance.Resume();
        SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
	}
	
	public void Show(){
		MoveIn();
	}
	
	public  bool IsShowing(){
		if( transform.position.z  > 0 ){
			return true;
		}else{
			return false;
		}
	}
	
	public void MoveOut() {
		// Parks at x=0, y=0 with negated z; a saved z of 10 becomes -10, which IsShowing reports
		// as hidden.
		transform.position = new Vector3(0, 0, -_oldPos.z);	
	}
	
	public void MoveIn() {
		transform.position = _oldPos;
	}
	
}
