/*
 * Drives the skill upgrade screen: three tabs choose a skill, and for that skill three route
 * columns of item controllers are filled from the upgrade tables by matching a skill-and-route
 * key. Selecting an item shows its description and lays out two purchase buttons, one paid in soft
 * currency and one in hard currency, from that item's state. A purchase spends currency, saves the
 * new level in the player profile, flashes the item and plays an unlock animation on the next
 * index of the same attribute, then refills every column and reselects. _selectedSkillName and
 * _itemSelected are the shared state, so columns must be refilled after the skill changes and
 * before a default item is picked. A tutorial path limits which buttons respond and steps through
 * tutorial UI stages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SkillUpgradeController : MonoBehaviour
{
	private static SkillUpgradeController _instance = null;
	/// <summary>
	/// Both null checks go through Unity's overloaded null test, so a destroyed instance causes a
	/// fresh FindObjectOfType search; the result is null when no such object is in the scene.
	/// </summary>
	public	static SkillUpgradeController	Instance{ 
		get{ 
			if (_instance == null || !_instance) {
				_instance = (SkillUpgradeController)FindObjectOfType (typeof(SkillUpgradeController));
			}
			return _instance;
		} 
	}
	
	void  OnDestroy()
	{
		// Clearing the cache makes the next Instance access search the scene again rather than
		// hand out the destroyed object.
		_instance = null;
	}

	/// <summary>
	/// The defense and charge tabs accept input and show their icons only when the profile's
	/// SkillUnlock map holds the matching key; the dash tab is left as SetupTabs made it.
	/// </summary>
	public void CheckSkillState(){
		if (!GameManager.Instance.PlayerProfile.SkillUnlock.ContainsKey ("IDS_SKILL_DEFENSE")) {
			_defenseTab.controlIsEnabled = false;
			_defenseIcon.Hide(true);
		}else{
			_defenseTab.controlIsEnabled = true;
			_defenseIcon.Hide(false);
		}
		if (!GameManager.Instance.PlayerProfile.SkillUnlock.ContainsKey ("IDS_SKILL_CHARGE")) {
			_chargeTab.controlIsEnabled = false;
			_chargeIcon.Hide(true);
		}else{
			_chargeTab.controlIsEnabled = true;
			_chargeIcon.Hide(false);
		}
	}
	public PackedSprite	_dashIcon;
	public PackedSprite	_defenseIcon;
	public PackedSprite	_chargeIcon;
	public SpriteText	_skillUpgradeTitle;
	public UIPanelTab	_dashTab;
	public UIPanelTab	_defenseTab;
	public UIPanelTab	_chargeTab;
	public SpriteBase	_dashNewIcon;
	public SpriteBase	_defenseNewIcon;
	public SpriteBase	_chargeNewIcon;


	public SpriteText	_damageRouteText;
	public SpriteText	_rageRouteText;
	public SpriteText	_specialRouteText;

	public SpriteText	_upgradeDescription;
	public UIPanel 		_descPanel;

	public UIButton		_upgradeButtonSc;
	public SpriteText	_upgradeButtonScUpgradeText;
	public SpriteText	_upgradeButtonScPriceText;
	public SpriteBase	_upgradeButtonScLevelLockBg;
	public SpriteText	_upgradeButtonScLevelLockText;
	public PackedSprite _updateButtonScTip;

	public UIButton		_upgradeButtonHc;
	public SpriteText	_upgradeButtonHcUpgradeText;
	public SpriteText	_upgradeButtonHcPriceText;
	public PackedSprite _upgradeButtonHcTip;

	public UIButton		_backButton;

	public SkillUpgradeItemController[]	_itemDamageControllers;
	public SkillUpgradeItemController[]	_itemRageControllers;
	public SkillUpgradeItemController[]	_itemSpecialControllers;

	public SkillUpgradeDataBase[]	_skillUpgradeDataBase;

	Dictionary<string, SkillUpgradeData>	_skillUpgradeDataDictionary;

	
	/// <summary>
	/// Seconds the flash runs before the bought item switches to its upgraded sprites;
	/// _timeAfterUnlock is the matching wait for the next item's lock animation.
	/// </summary>
	public float		_timeAfterFlash;
	public float		_timeAfterUnlock;
	
	
	/// <summary>
	/// Set for five frames after each selection or purchase tap; OnItemSelected, ScButtonTapped and
	/// HcButtonTapped return at once while it is set, which drops repeated taps.
	/// </summary>
	bool	_blockInput = false;
	/// <summary>
	/// While the tutorial runs, only the soft-currency button responds; the hard-currency button,
	/// back button, every item touch button and the home bar's buy button stay disabled until
	/// FinishTutorialSkill turns them back on.
	/// </summary>
	public void	StartTutorialSkill(){
		_dontActiveHcButton = false;
		_upgradeButtonSc.controlIsEnabled = true;
		_upgradeButtonHc.controlIsEnabled = false;
		_backButton.controlIsEnabled = false;
		SetButtonState (false);
		HomeStatesBarController.Instance.DisableBuyButton ();
	}
	public void	FinishTutorialSkill(){
		_dontActiveHcButton = false;
		_upgradeButtonHc.controlIsEnabled = true;
		_backButton.controlIsEnabled = true;
		SetButtonState (true);
		HomeStatesBarController.Instance.EnableBuyButton ();
	}
	/// <summary>
	/// Start calls this last, so the tutorial's button settings are not overwritten by the
	/// refreshes that run before it.
	/// </summary>
	public void CheckTutorialSkill(){
		if (!TutorialManager.Instance.IsTutorialSkillFinish && TutorialManager.Instance.IsTutorialSkill) {
			StartTutorialSkill ();
			TutorialManager.Instance.EnterTutorialUI ("skill_10");
		}
	}
	
	SkillUpgradeItemController	_itemSelected;
	
	/// <summary>
	/// Tab handlers change this and must then refill the columns, because every key lookup is built
	/// from it.
	/// </summary>
	string		_selectedSkillName = EW_CONST.SKILL_UPGRADE_TYPE_DASH;
	
	public BoxCollider	_animationInputBlocker;
	/// <summary>
	/// Set by TutorialSkill3 so that later EnableUpgradeHcButton calls keep the hard-currency
	/// button from accepting input while the tutorial flag is on.
	/// </summary>
	private bool _dontActiveHcButton = false;
	
	/// <summary>
	/// Frame-count debounce; the BlockInput(bool) overload below is a separate mechanism that
	/// toggles the blocking collider.
	/// </summary>
	IEnumerator	BlockInput(){
		_blockInput = true;
		
		for (int i = 0; i < 5; ++i){
			yield return null;
		}
		
		_blockInput = false;
	}

	/// <summary>
	/// Each new marker is shown only when the matching GameManager check returns true.
	/// </summary>
	public void RefreshNewIcons(){
		if (GameManager.Instance.IsNewDashSkillUpgradeTip()) {
			_dashNewIcon.Hide(false);
		}else{
			_dashNewIcon.Hide(true);
		}
		if (GameManager.Instance.IsNewBlockSkillUpgradeTip()) {
			_defenseNewIcon.Hide(false);
		}else{
			_defenseNewIcon.Hide(true);
		}
		if (GameManager.Instance.IsNewChargeSkillUpgradeTip()) {
			_chargeNewIcon.Hide(false);
		}else{
			_chargeNewIcon.Hide(true);
		}
	}

	/// <summary>
	/// Items are filled before the buttons and the default selection, because FillData computes
	/// each item's State, which FindDefaultSelectedItem and RefreshUpgradeButtons both read.
	/// </summary>
	void Start()
	{
		_skillUpgradeTitle.Text = LanguageTextManager.GetString ("IDS_SKILL");
		
		SetupTabs ();
		
		SetupRouteText ();
		
		SetupUpgradeButtons ();
		
		RefreshItems ();
		
		RefreshUpgradeButtons ();
		
		_backButton.scriptWithMethodToInvoke = this;
		_backButton.methodToInvoke = "BackButtonTapped";

		FindDefaultSelectedItem ();

		CheckSkillState ();
		
		CheckTutorialSkill ();
	}
	
	void Update () {

	}
	
	void	SetupRouteText(){
		_damageRouteText.Text = LanguageTextManager.GetString ("IDS_SKILL_DAMAGE");
		_rageRouteText.Text = LanguageTextManager.GetString ("IDS_SKILL_RAGE");
		_specialRouteText.Text = LanguageTextManager.GetString ("IDS_SKILL_SPECIAL");
	}
	
	void	SetupTabs(){
		_dashTab.scriptWithMethodToInvoke = this;
		_dashTab.methodToInvoke = "DashTabTapped";
		
		_defenseTab.scriptWithMethodToInvoke = this;
		_defenseTab.methodToInvoke = "DefenseTabTapped";
		
		_chargeTab.scriptWithMethodToInvoke = this;
		_chargeTab.methodToInvoke = "ChargeTabTapped";
		
		_dashTab.Text = LanguageTextManager.GetString ("IDS_SKILL_DASH");
		_defenseTab.Text = LanguageTextManager.GetString ("IDS_SKILL_DEFENSE");
		_chargeTab.Text = LanguageTextManager.GetString ("IDS_SKILL_CHARGE");
	}
	
	void	SetupUpgradeButtons(){
		_upgradeButtonSc.scriptWithMethodToInvoke = this;
		_upgradeButtonSc.methodToInvoke = "ScButtonTapped";
		_upgradeButtonScUpgradeText.Text = LanguageTextManager.GetString ("IDS_BUTTON_UPGRADE");
		
		_upgradeButtonHc.scriptWithMethodToInvoke = this;
		_upgradeButtonHc.methodToInvoke = "HcButtonTapped";
		_upgradeButtonHcUpgradeText.Text = LanguageTextManager.GetString ("IDS_BUTTON_UPGRADE");
	}
	
	/// <summary>
	/// FillData clears every item's Selected flag, so callers have to reselect an item after this.
	/// </summary>
	public	void	RefreshItems(){
		RefreshDamageItems ();
		RefreshRageItems ();
		RefreshSpecialItems ();
		
		RefreshNewIcons ();
	
	}

	public	void	RefreshDamageItems(){

		// A table row belongs to this column when its _attributeId equals the skill-and-route key.
		string upgradeKey = GetSkillUpgradeKey (_selectedSkillName, EW_CONST.SKILL_UPGRADE_ROUTE_DAMAGE);
		
		System.Collections.Generic.List<SkillUpgradeData> datas = new System.Collections.Generic.List<SkillUpgradeData> ();
		
		// Rows are gathered across all tables in array order, and that order decides which slot
		// each row fills.
		foreach (SkillUpgradeDataBase database in _skillUpgradeDataBase) {
			foreach(SkillUpgradeData data in database._dataTable){
				if(data._attributeId.Equals(upgradeKey)){
					datas.Add (data);
				}
			}
		}

		for (int i = 0; i < datas.Count; ++i) {
			_itemDamageControllers[i].FillData(datas[i]);
		}
		// Leftover slots get null data, which puts them in STATE_NULL with every sprite hidden;
		// for example 3 matches and 5 slots leave slots 3 and 4 empty.
		for (int i = datas.Count; i < _itemDamageControllers.Length; ++i) {
			_itemDamageControllers[i].FillData(null);
		}
	}
	
	
	public	void	RefreshRageItems(){
		
		string upgradeKey = GetSkillUpgradeKey (_selectedSkillName, EW_CONST.SKILL_UPGRADE_ROUTE_RAGE);
		
		System.Collections.Generic.List<SkillUpgradeData> datas = new System.Collections.Generic.List<SkillUpgradeData> ();
		
		foreach (SkillUpgradeDataBase database in _skillUpgradeDataBase) {
			foreach(SkillUpgradeData data in database._dataTable){
				if(data._attributeId.Equals(upgradeKey)){
					datas.Add (data);
				}
			}
		}
		
		for (int i = 0; i < datas.Count; ++i) {
			_itemRageControllers[i].FillData(datas[i]);
		}
		for (int i = datas.Count; i < _itemRageControllers.Length; ++i) {
			_itemRageControllers[i].FillData(null);
		}
	}
	
	public	void	RefreshSpecialItems(){
		
		string upgradeKey = GetSkillUpgradeKey (_selectedSkillName, EW_CONST.SKILL_UPGRADE_ROUTE_SPECIAL);
		
		System.Collections.Generic.List<SkillUpgradeData> datas = new System.Collections.Generic.List<SkillUpgradeData> ();
		
		foreach (SkillUpgradeDataBase database in _skillUpgradeDataBase) {
			foreach(SkillUpgradeData data in database._dataTable){
				if(data._attributeId.Equals(upgradeKey)){
					datas.Add (data);
				}
			}
		}
		
		for (int i = 0; i < datas.Count; ++i) {
			_itemSpecialControllers[i].FillData(datas[i]);
		}
		for (int i = datas.Count; i < _itemSpecialControllers.Length; ++i) {
			_itemSpecialControllers[i].FillData(null);
		}
	}
	/// <summary>
	/// Sets the touch button on every item in all three columns; the tutorial uses this to stop
	/// item taps.
	/// </summary>
	public void SetButtonState(bool active){
		foreach(SkillUpgradeItemController itemSpecialController in _itemSpecialControllers){
			itemSpecialController._touchButton.controlIsEnabled = active;
		}
		foreach(SkillUpgradeItemController itemDamageController in _itemDamageControllers){
			itemDamageController._touchButton.controlIsEnabled = active;
		}
		foreach(SkillUpgradeItemController itemRageController in _itemRageControllers){
			itemRageController._touchButton.controlIsEnabled = active;
		}
	}
	/// <summary>
	/// Picks the first item that can be bought now, checking special, then damage, then rage, each
	/// in slot order. READY_TO_UPGRADE_LEVEL_LIMIT counts because the hard-currency button can
	/// still buy it.
	/// </summary>
	public	void	FindDefaultSelectedItem(){
		SkillUpgradeItemController controller = null;
		
		// special first
		foreach (SkillUpgradeItemController specialItem in _itemSpecialControllers) {
			if (specialItem.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE ||
				specialItem.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT) {
				controller = specialItem;
				
				OnItemSelected(controller);
				return;
			}
		}
		
		// damage
		foreach (SkillUpgradeItemController damageItem in _itemDamageControllers) {
			if (damageItem.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE ||
				damageItem.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT) {
				controller = damageItem;
				
				OnItemSelected(controller);
				return;
			}
		}
		
		// rage
		foreach (SkillUpgradeItemController rageItems in _itemRageControllers) {
			if (rageItems.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE ||
				rageItems.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT) {
				controller = rageItems;
				
				OnItemSelected(controller);
				return;
			}
		}
		
		// if no item is ready to upgrade, select the first special item
		controller = _itemSpecialControllers [0];
		// Runs when nothing is buyable, for example when every item is upgraded or locked.
		OnItemSelected (controller);
	}
	
	/// <summary>
	/// Example: skill "X" and route "Y" give the key "X_Y".
	/// </summary>
	public string	GetSkillUpgradeKey(string skillName, string upgradeRoute){
		return skillName + "_" + upgradeRoute;
	}
	
	/// <summary>
	/// Moves the highlight to controller, shows its localized description and rebuilds the purchase
	/// buttons from its state. Nothing happens within five frames of the last selection or purchase
	/// tap. The description comes from Data, and ItemTapped passes only items that have data.
	/// </summary>
	public	void	OnItemSelected(SkillUpgradeItemController controller){
		
		if (_blockInput) {
			return;
		}
		
		StartCoroutine (BlockInput ());
		
		if (null != _itemSelected) {
			_itemSelected.Selected = false;
		}
		
		_itemSelected = controller;
		_itemSelected.Selected = true;
		
		string description = LanguageTextManager.GetString (_itemSelected.Data._descriptionStrId);
		_upgradeDescription.Text = description;
		
		// Dismissing before BringIn replays the panel's entry transition even when the panel is
		// already showing.
		_descPanel.Dismiss ();
		_descPanel.BringIn ();
		
		RefreshUpgradeButtons ();
	}
	
	/// <summary>
	/// When there is nothing to buy, both buttons are hidden. READY shows both with normal prices.
	/// LEVEL_LIMIT shows the soft button under a level-lock overlay with input off, and prices the
	/// hard button with _costSpecialHc.
	/// </summary>
	public	void	RefreshUpgradeButtons(){
		if (null == _itemSelected ||
			_itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_LOCKED ||
		    _itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_NULL ||
		    _itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_UPGRADED) {
			
			EnableUpgradeScButton(false);
			EnableUpgradeHcButton(false);
			
			_upgradeButtonScLevelLockBg.Hide(true);
			_upgradeButtonScLevelLockText.Hide(true);
		}else if (_itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE) {
			
			EnableUpgradeScButton(true);
			EnableUpgradeHcButton(true);
			
			// The price text is a prefix character followed by the cost; for example a _costSc of
			// 250 shows "@250".
			_upgradeButtonScPriceText.Text = "@" + _itemSelected.Data._costSc.ToString();
			_upgradeButtonHcPriceText.Text = "#" + _itemSelected.Data._costHc.ToString();
			
			_upgradeButtonScLevelLockBg.Hide(true);
			_upgradeButtonScLevelLockText.Hide(true);
		}else if (_itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT) {
			
			// cannot use sc to upgrade
			EnableUpgradeScButton(true);
			// The call above unhides the button and its texts. This line then turns input off, so
			// the soft price stays visible but cannot be tapped.
			_upgradeButtonSc.controlIsEnabled = false;
			_upgradeButtonScLevelLockBg.Hide(false);
			_upgradeButtonScLevelLockText.Hide(false);
			// The overlay shows the player level this item needs.
			_upgradeButtonScLevelLockText.Text = _itemSelected.Data._levelLock.ToString();
			_upgradeButtonScPriceText.Text = "@" + _itemSelected.Data._costSc.ToString();
			
			EnableUpgradeHcButton(true);
			_upgradeButtonHcPriceText.Text = "#" + _itemSelected.Data._costSpecialHc.ToString();
		}
	}
	
	/// <summary>
	/// Shows or hides the soft-currency button together with its price, label and tip, and sets its
	/// input to match.
	/// </summary>
	public	void	EnableUpgradeScButton(bool enable){
		_upgradeButtonSc.controlIsEnabled = enable;
		_upgradeButtonSc.Hide (!enable);
		
		_upgradeButtonScPriceText.Hide (!enable);
		_upgradeButtonScUpgradeText.Hide (!enable);
		_updateButtonScTip.Hide (!enable);
	}
	
	public	void	EnableUpgradeHcButton(bool enable){
		// While the tutorial holds the button off, enable still shows or hides it, but the button
		// never accepts input.
		if (TutorialManager.Instance.IsTutorialSkill && _dontActiveHcButton) {
			_upgradeButtonHc.controlIsEnabled = false;
		}else{
			_upgradeButtonHc.controlIsEnabled = enable;
		}
		
		_upgradeButtonHc.Hide (!enable);
		
		
		_upgradeButtonHcPriceText.Hide (!enable);
		_upgradeButtonHcUpgradeText.Hide (!enable);
		_upgradeButtonHcTip.Hide (!enable);
	}
	
	/// <summary>
	/// The skill is switched first, then the columns are refilled, then a default is picked;
	/// FindDefaultSelectedItem reads the states that RefreshItems has just set.
	/// </summary>
	public void DashTabTapped ()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		
		_selectedSkillName = EW_CONST.SKILL_UPGRADE_TYPE_DASH;
		
		RefreshItems ();
		
		FindDefaultSelectedItem ();

		HomeUI.UpdateSkillUpdate_select (_dashTab, 0, 0);
	}

	/// <summary>
	/// Follows the same sequence as DashTabTapped, for the defense skill.
	/// </summary>
	public void DefenseTabTapped ()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		
		_selectedSkillName = EW_CONST.SKILL_UPGRADE_TYPE_DEFENSE;
		
		RefreshItems ();
		
		FindDefaultSelectedItem ();
		HomeUI.UpdateSkillUpdate_select (_defenseTab, 0, 0);
	}

	public void ChargeTabTapped ()
	{
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		
		_selectedSkillName = EW_CONST.SKILL_UPGRADE_TYPE_CHARGE;
		
		RefreshItems ();
		
		FindDefaultSelectedItem ();
		HomeUI.UpdateSkillUpdate_select (_chargeTab, 0, 0);
	}
	/// <summary>
	/// Runs time seconds after the tutorial purchase. It advances the tutorial stage, re-enables
	/// back so the player can leave, and keeps both purchase buttons off through
	/// _dontActiveHcButton.
	/// </summary>
	IEnumerator TutorialSkill3(float time){
		yield return new WaitForSeconds(time);
		TutorialManager.Instance.ExitTutorialUI ("skill_20");
		TutorialManager.Instance.EnterTutorialUI ("skill_30");
		_backButton.controlIsEnabled = true;
		_upgradeButtonHc.controlIsEnabled = false;
		_upgradeButtonSc.controlIsEnabled = false;
		_dontActiveHcButton = true;
	}
	/// <summary>
	/// Spends soft currency only in READY_TO_UPGRADE; in other states nothing is bought. When funds
	/// are short, the popup path returns before the tutorial step below.
	/// </summary>
	public	void	ScButtonTapped(){
		if (_blockInput) {
			return;
		}
		
		StartCoroutine(BlockInput());
		
		if (null != _itemSelected) {
			if (_itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE) {
				int usedCurrency = _itemSelected.Data._costSc;
				int totalCurrency = GameManager.Instance.PlayerProfile.CurrentSoftCurrency;
				
				// Equal amounts pass: a cost of 100 with 100 held spends it all and leaves 0.
				if (usedCurrency > totalCurrency){
					PopupManager.Instance.ShowScNotEnough();
					
					return;
				}
				
				SoundManager.Instance.PlaySoundEffect ("ui_upgrade_skill_s");

				// Currency is deducted by adding a negative amount, before the level is saved.
				GameManager.Instance.PlayerProfile.AddSoftCurrency(- usedCurrency);
				
				// send event track
				int level = GameManager.Instance.PlayerProfile.CurrentLevel;
				int index = _itemSelected.Data._index;
				// The event attribute is the attribute id, an underscore and the item index; for
				// example "A" and 3 give "A_3".
				string attribute = _itemSelected.Data._attributeId + "_" + index.ToString();
				FlurryManager.Instance.SendEvent_SkillUpgrade_sc(level, attribute);
								
				UpgradeSelectedSkill();
				GameManager.Instance.PlayerProfile.UpgradeSkillTimes++;
			}
		}
		// This step runs whenever the tutorial flag is set and no popup returned early, whether or
		// not a purchase happened. Both buttons stay off until TutorialSkill3 fires 2.5 seconds
		// later.
		if (TutorialManager.Instance.IsTutorialSkill) {
			TutorialManager.Instance.ExitTutorialUI ("skill_10");
			TutorialManager.Instance.EnterTutorialUI ("skill_20");
			_upgradeButtonSc.controlIsEnabled = false;
			_upgradeButtonHc.controlIsEnabled = false;
			StartCoroutine(TutorialSkill3(2.5f));
		}
		
	}
	
	/// <summary>
	/// READY items cost _costHc, and LEVEL_LIMIT items cost _costSpecialHc, which buys past the
	/// level requirement. The balance is read once, before the branch.
	/// </summary>
	public	void	HcButtonTapped(){
		if (_blockInput) {
			return;
		}
		
		StartCoroutine(BlockInput());
		
		if (null != _itemSelected) {
			int totalCurrency = GameManager.Instance.PlayerProfile.CurrentHardCurrency;
			
			if (_itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE) {
				int usedCurrency = _itemSelected.Data._costHc;
				
				if (usedCurrency > totalCurrency){
					PopupManager.Instance.ShowHcNotEnough();
					
					return;
				}
				
				SoundManager.Instance.PlaySoundEffect ("ui_upgrade_skill_s");

				GameManager.Instance.PlayerProfile.AddHardCurrency(- usedCurrency);
				
				// send event track
				int level = GameManager.Instance.PlayerProfile.CurrentLevel;
				int index = _itemSelected.Data._index;
				string attribute = _itemSelected.Data._attributeId + "_" + index.ToString();
				FlurryManager.Instance.SendEvent_SkillUpgrade_hc(level, attribute);
				
				UpgradeSelectedSkill();
				GameManager.Instance.PlayerProfile.UpgradeSkillTimes+=1;
			}else if (_itemSelected.State == SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT) {
				// check special upgrade price
				int usedCurrency = _itemSelected.Data._costSpecialHc;
				
				if (usedCurrency > totalCurrency){
					PopupManager.Instance.ShowHcNotEnough();
					
					return;
				}
				
				SoundManager.Instance.PlaySoundEffect ("ui_upgrade_skill_s");

				GameManager.Instance.PlayerProfile.AddHardCurrency(- usedCurrency);
				
				// send event track
				int level = GameManager.Instance.PlayerProfile.CurrentLevel;
				int index = _itemSelected.Data._index;
				string attribute = _itemSelected.Data._attributeId + "_" + index.ToString();
				FlurryManager.Instance.SendEvent_SkillUpgrade_hc(level, attribute);
				
				UpgradeSelectedSkill();
				GameManager.Instance.PlayerProfile.UpgradeSkillTimes+=1;
			}
		}
	}
	
	/// <summary>
	/// Saves the item's index as the attribute's level. GetState treats every index at or below
	/// that level as upgraded, so buying index 3 makes index 4 the next one that can be bought.
	/// </summary>
	public	void	UpgradeSelectedSkill(){
		int level = _itemSelected.Data._index;
		string attribute = _itemSelected.Data._attributeId;
		
		// set player skill attribute
		GameManager.Instance.PlayerProfile.SetSkillUpgradeLevel(attribute, level);
		
		// flash effect
		StartCoroutine (DoUpgradeAnimation());
	}
	/// <summary>
	/// Taps are blocked with the collider and the bought item flashes. If the same attribute has an
	/// index one higher, _itemSelected is moved to that item and its unlock animation plays.
	/// Finally the columns are refilled and _itemSelected is reselected so the buttons match the
	/// new states.
	/// </summary>
	IEnumerator	DoUpgradeAnimation(){
		BlockInput (true);
		
		// do animation
		yield return StartCoroutine(PlayUpgradeFlashEffect());
		
		// check if has next item
		SkillUpgradeItemController itemNext = FindNextItem ();
		if (null != itemNext) {
			_itemSelected = itemNext;
			HomeUI.UpdateSkillUpdate_selectNext();
			// unlock next item animation
			yield return StartCoroutine(PlayUnlockAnimation());
		}
		
		// refresh the upgrade state
		RefreshItems ();
		// OnItemSelected returns early while the five-frame _blockInput flag is set, so the waits
		// above have to outlast it for this reselect to take effect.
		OnItemSelected (_itemSelected);
		
		BlockInput (false);
	}
	
	
	/// <summary>
	/// The item keeps its old look for _timeAfterFlash and only then switches to its upgraded
	/// sprites.
	/// </summary>
	IEnumerator	PlayUpgradeFlashEffect(){
		_itemSelected.PlayUpgradeEffect();
		
		yield return new WaitForSeconds(_timeAfterFlash);
		
		_itemSelected.SetUpgraded();
	}
	IEnumerator	PlayUnlockAnimation(){
		_itemSelected.PlayUnlockAnimation();
		SoundManager.Instance.PlaySoundEffect ("ui_upgrade_skill_lock");
		
		yield return new WaitForSeconds(_timeAfterUnlock);
		
		_itemSelected.StopUnlockAnimation();
	}
		
	/// <summary>
	/// Finishes the tutorial if it is running, then goes to level select or home according to
	/// GameManager flags, clearing each flag once it has been used.
	/// </summary>
	public void	 BackButtonTapped ()
	{
		if (!TutorialManager.Instance.IsTutorialSkillFinish && TutorialManager.Instance.IsTutorialSkill) {
			TutorialManager.Instance.ExitTutorialUI ("skill_30");
			FinishTutorialSkill ();
			TutorialManager.Instance.IsTutorialSkillFinish = true ;
			TutorialManager.Instance.IsTutorialSkill = false;
		}
		
		if (GameManager.Instance.BackToLevelSelect) {
			GameManager.Instance.BackToLevelSelect = false;

			if(GameManager.Instance.FromMultiPlayer){
				HomeUIController.Instance.GoToHome ();
				GameManager.Instance.FromMultiPlayer = false;
			}else{
				HomeUIController.Instance.GoToLevelSelect();
			}
		}else{
			HomeUIController.Instance.isShowingSkills = false;
			HomeUIController.Instance.GoToHome ();
		}
	}
	
	/// <summary>
	/// Searches damage, rage, then special for the item with the selected item's attribute id and
	/// an index one higher. Returns null when the selected item is the last of its attribute or
	/// that slot is empty.
	/// </summary>
	SkillUpgradeItemController	FindNextItem(){
		SkillUpgradeItemController itemNext = null;
		
		foreach (SkillUpgradeItemController itemDamage in _itemDamageControllers) {
			if(null != itemDamage.Data
			   &&
			   _itemSelected.Data._attributeId.Equals(itemDamage.Data._attributeId)
			   && 
			   (_itemSelected.Data._index + 1) == itemDamage.Data._index){
				return itemDamage;
			}
		}
		foreach (SkillUpgradeItemController itemRage in _itemRageControllers) {
			if(null != itemRage.Data
			   &&
			   _itemSelected.Data._attributeId.Equals(itemRage.Data._attributeId)
			   && 
			   (_itemSelected.Data._index + 1) == itemRage.Data._index){
				return itemRage;
			}
		}
		foreach (SkillUpgradeItemController itemSpecial in _itemSpecialControllers) {
			if(null != itemSpecial.Data
			   &&
			   _itemSelected.Data._attributeId.Equals(itemSpecial.Data._attributeId)
			   && 
			   (_itemSelected.Data._index + 1) == itemSpecial.Data._index){
				return itemSpecial;
			}
		}
		
		return itemNext;
	}

	
	/// <summary>
	/// Enables the collider that catches input during the upgrade animations.
	/// </summary>
	public	void	BlockInput(bool block){
		_animationInputBlocker.enabled = block;
	}
	
}
