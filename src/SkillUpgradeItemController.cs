/*
 * Shows one upgrade slot. FillData stores a table row, works out the slot's state from the
 * profile's skill level and the player level, and shows or hides sprites to match. The screen
 * controller reads State and Data, drives selection and the upgrade and unlock effects, and is
 * told about taps through ItemTapped.
 */
using UnityEngine;

public class SkillUpgradeItemController : MonoBehaviour
{
	/// <summary>
	/// STATE_NULL means the slot has no data, and LOCKED means an earlier index of the attribute
	/// has not been bought yet.
	/// </summary>
	public	enum	SKILL_UPGRADE_ITEM_STATE{
		STATE_UPGRADED = 0,
		STATE_READY_TO_UPGRADE_LEVEL_LIMIT,
		STATE_READY_TO_UPGRADE,
		STATE_LOCKED,
		STATE_NULL,
	}
	
	public SpriteBase		_bgUnUpgraded;
	public SpriteBase		_bgUpgraded;
	public SpriteBase		_flashEffect;
	
	public SpriteBase		_newIcon;
	public SpriteBase		_upgradeHintIcon;
	public SpriteBase		_levelLimitBg;
	public SpriteText		_levelLimitText;
	public Color			_levelEnoughColor;
	public Color			_levelNotEnoughColor;
	public SpriteBase		_lockIcon;
	
	public ParticleSystem	_upgradeFlashEffect;
	
	// button hit
	public UIButton		_touchButton;
	
	
	bool					_selected;	
	
	SkillUpgradeData		_data;
	
	
	/// <summary>
	/// Stays STATE_NULL until FillData runs.
	/// </summary>
	SKILL_UPGRADE_ITEM_STATE	_state = SKILL_UPGRADE_ITEM_STATE.STATE_NULL;
	
	
	/// <summary>
	/// The flash sprite serves as the selection highlight and is shown only while the slot is
	/// selected.
	/// </summary>
	public	bool	Selected{
		get{ return _selected; }
		set{ 
			_selected = value;
			
			if( _selected ){
				_flashEffect.Hide (false);
			}else{
				_flashEffect.Hide (true);
			}
		}
	}	
	
	
	public	SkillUpgradeData	Data{
		get{ return _data; }
	}
	
	public	SKILL_UPGRADE_ITEM_STATE	State{
		get{ return _state; }
	}
	
	public	void	Hide( bool hide ){
		
	}
	
	public	void	FillData(SkillUpgradeData data){
		_data = data;
		
		Setup ();
	}
	
	
	/// <summary>
	/// State is computed first because both the sprites and the level text depend on it; every
	/// refill also clears Selected.
	/// </summary>
	void	Setup(){
		_state = GetState();
		SetState (_state);
		
		Selected = false;
		
		SetLevelText ();
		
	}
	
	
	/// <summary>
	/// Uses the enough colour once the player level reaches _levelLock; for example a lock of 12 at
	/// level 12 shows _levelEnoughColor.
	/// </summary>
	void	SetLevelText(){
		if (null == Data || _state == SKILL_UPGRADE_ITEM_STATE.STATE_UPGRADED) {
			_levelLimitText.Text = string.Empty;
			return;
		}
		
		_levelLimitText.Text = Data._levelLock.ToString();
		
		int level = GameManager.Instance.PlayerProfile.CurrentLevel;
		if (level >= Data._levelLock) {
			_levelLimitText.Color = _levelEnoughColor;
		}else{
			_levelLimitText.Color = _levelNotEnoughColor;
		}
	}
	
	/// <summary>
	/// Example with skill level 2 and player level 10: index 2 gives UPGRADED, index 3 with lock 15
	/// gives READY_TO_UPGRADE_LEVEL_LIMIT, index 3 with lock 8 gives READY_TO_UPGRADE, and index 5
	/// gives LOCKED.
	/// </summary>
	public	SKILL_UPGRADE_ITEM_STATE	GetState(){
		if (null == _data) {
			return SKILL_UPGRADE_ITEM_STATE.STATE_NULL;
		}
		
		int currentLevel = GameManager.Instance.PlayerProfile.GetSkillUpgradLevel (_data._attributeId);
		int currentPlayerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
		
		if (currentLevel >= _data._index) {
			return SKILL_UPGRADE_ITEM_STATE.STATE_UPGRADED;
		}
		
		if (((currentLevel + 1) == _data._index) && (currentPlayerLevel < _data._levelLock)) {
			return SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT;
		}
		
		if (((currentLevel + 1) == _data._index) && (currentPlayerLevel >= _data._levelLock)) {
			return SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE;
		}
		
		return SKILL_UPGRADE_ITEM_STATE.STATE_LOCKED;
	}
	
	void Start ()
	{
		_touchButton.scriptWithMethodToInvoke = this;
		_touchButton.methodToInvoke = "ItemTapped";
	}
	
	void Update ()
	{
	
	}
	
	public	void	SetState(SKILL_UPGRADE_ITEM_STATE state){
		switch (state) {
		case SKILL_UPGRADE_ITEM_STATE.STATE_UPGRADED:
			_levelLimitBg.Hide(true);
			_bgUnUpgraded.Hide(true);
			_bgUpgraded.Hide(false);
			_newIcon.Hide(true);
			_upgradeHintIcon.Hide(true);
			_lockIcon.Hide(true);
			break;
		case SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT:
			_levelLimitBg.Hide(false);
			_bgUnUpgraded.Hide(false);
			_bgUpgraded.Hide(true);
			_newIcon.Hide(true);
			_upgradeHintIcon.Hide(false);
			_lockIcon.Hide(true);
			break;
		case SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE:
			_levelLimitBg.Hide(false);
			_bgUnUpgraded.Hide(false);
			_bgUpgraded.Hide(true);
			_newIcon.Hide(false);
			_upgradeHintIcon.Hide(false);
			_lockIcon.Hide(true);
			break;
		case SKILL_UPGRADE_ITEM_STATE.STATE_LOCKED:
			_levelLimitBg.Hide(false);
			_bgUnUpgraded.Hide(false);
			_bgUpgraded.Hide(true);
			_newIcon.Hide(true);
			_upgradeHintIcon.Hide(true);
			_lockIcon.Hide(false);
			break;
		case SKILL_UPGRADE_ITEM_STATE.STATE_NULL:
			_levelLimitBg.Hide(true);
			_bgUnUpgraded.Hide(true);
			_bgUpgraded.Hide(true);
			_newIcon.Hide(true);
			_upgradeHintIcon.Hide(true);
			_lockIcon.Hide(true);
			break;
		default:
			break;
		}
	}
	
	public void	ItemTapped(){
		// Empty slots ignore taps. Locked and upgraded slots can still be selected, so their
		// description shows.
		if (_state != SKILL_UPGRADE_ITEM_STATE.STATE_NULL) {
			SkillUpgradeController.Instance.OnItemSelected(this);
			SoundManager.Instance.PlaySoundEffect("ui_inventory_click");
		}
	}
	
	public	void	PlayUpgradeEffect(){
		_upgradeFlashEffect.Play();
	}
	
	/// <summary>
	/// Called between the flash and the data refill, so the slot looks upgraded as soon as the
	/// flash ends.
	/// </summary>
	public	void	SetUpgraded(){
		SetState (SKILL_UPGRADE_ITEM_STATE.STATE_UPGRADED);
		
		_levelLimitText.Text = string.Empty;
	}
	
	public	void	PlayUnlockAnimation(){
		_lockIcon.PlayAnim (0);
	}
	
	public	void	StopUnlockAnimation(){
		_lockIcon.StopAnim ();
	}
	
}
