/*
 * Drives the level-select screen for the tower chosen in GameManager, plus its recommended-weapon
 * and potion shop bars. Start only wires the buttons; the screen is filled when Setup runs. Setup
 * walks the tower's sorted level list, filling the parallel button, icon, rank and dungeon-text
 * arrays. It also decides which recommended weapon to show and where the flash effect plays, then
 * refreshes the weapon and both potion bars. The buy handlers charge the player profile, add items
 * to the inventory and redraw counts, while GoToLevel starts single play or opens a networked
 * room.
 */
using UnityEngine;
using System.Collections.Generic;


public partial class LevelSelectController : MonoBehaviour {
	/// <summary>
	/// Store ids looked up through StoreUIController.GetStoreData the first time each potion bar is
	/// set up.
	/// </summary>
	private const string _hpPotionStoreId 	= "potion_hp";
	private const string _ragePotionStoreId 	= "potion_rage";
	
	
	//---- UI -----
	public SpriteText		_towerName;
	
	public UIButton			_backButton;
	
	public UIPanel			_panel;
	
	/// <summary>
	/// Indexed in step with the sorted level list: index i shows level i. The icon, rank and
	/// dungeon-text arrays are indexed the same way and must be at least as long as this array, and
	/// the tower must not have more levels than buttons.
	/// </summary>
	public UIButton[]		_levelSelectButtons; 
	/// <summary>
	/// Set by Setup to the index of the last unlocked level, or 0 when no flash is shown.
	/// </summary>
	public int				_nextLevelIndex;
	
	public SpriteBase[]		_levelFinishedIcon;
	public SpriteText[]		_levelRankText;
	
	public SpriteText[]		_dungeonTexts;
	
	//
	// Recommond
	//
	public SpriteText		_recommendWeaponTitle;
	public SpriteText		_weaponScore;			// the number on the top blue title
	public SpriteText		_weaponPrice;
	public SpriteText		_weaponForgeDesc;
	/// <summary>
	/// Its target method is chosen by name in SetupRecommondWeapon: buy-and-equip by default, or
	/// equip when the weapon is already owned.
	/// </summary>
	public UIButton			_buyAndEquipButton;
	public SpriteBase[]		_weaponBg;				// the background based on quality
	public Transform		_weaponIconAnchor;
	/// <summary>
	/// Recommendation of the last unlocked level, left over from the latest Setup; null hides
	/// nothing but skips the whole weapon bar refresh.
	/// </summary>
	private StoreData		_weaponStoreData;
	
	
	public Transform	_hpPotionIconAnchor;
	public SpriteText	_hpPotionOwnText;
	public UIButton		_hpBuyButton;
	public SpriteText	_hpBuyText;
	public SpriteText	_hpPrice;
	/// <summary>
	/// Cached after the first successful lookup, so the potion icon is instantiated only once per
	/// controller.
	/// </summary>
	private StoreData	_hpPotionStoreData;
	
	public Transform	_ragePotionIconAnchor;
	public SpriteText	_ragePotionOwnText;
	public UIButton		_rageBuyButton;
	public SpriteText	_rageBuyText;
	public SpriteText	_ragePrice;
	private StoreData	_ragePotionStoreData;
	
	public SpriteText _selectText; 
	
	/// <summary>
	/// Moved onto the newest unlocked level button by Setup; stopped when the tower's last level
	/// already has a rank.
	/// </summary>
	public ParticleSystem  _flashEffect;
	
	public UIButton			_storeButton;
}


// singleton
public partial class LevelSelectController : MonoBehaviour {
	private static LevelSelectController _instance = null;
	/// <summary>
	/// Looks the controller up again when none is cached or the cached one has been destroyed;
	/// Unity's overloaded comparison treats a destroyed object as null.
	/// </summary>
	public static LevelSelectController Instance {
		get {
			if(_instance == null || !_instance) {
				_instance = (LevelSelectController) Object.FindObjectOfType(typeof(LevelSelectController));
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Clearing the cache lets the next Instance access find a fresh controller instead of
	/// returning a destroyed one.
	/// </summary>
	void OnDestroy() {
		_instance = null;
	}
	
}

// setup
public partial class LevelSelectController : MonoBehaviour {
	
	/// <summary>
	/// Only wiring happens here; level data is not read until Setup is called.
	/// </summary>
	void Start () {
		InitButtons();
		
	}
	
	
	private void InitButtons() {
		foreach(UIButton btn in _levelSelectButtons) {
			// Level buttons report raw pointer input; the handler filters for taps and for buttons
			// that carry a level id.
			btn.AddInputDelegate(OnLevelSelectButtonInput);
		}
		
		// EZ GUI invokes these targets by method name, so renaming BackToTowerSelect or GoToStore
		// silently breaks the buttons.
		_backButton.scriptWithMethodToInvoke = this;
		_backButton.methodToInvoke = "BackToTowerSelect";
		
		_storeButton.scriptWithMethodToInvoke = this;
		_storeButton.methodToInvoke = "GoToStore";
		_storeButton.Text = LanguageTextManager.GetString("IDS_BUTTON_SHOP");
	}
	
	public void GoToInventory() {
		HomeUIController.Instance.DoGoToInventory();
	}
	
	public void GoToStore() {
		HomeUIController.Instance.DoGoToStore();
	}
	
	
	/// <summary>
	/// Does nothing when GameManager has no instance. The level list must hold at least one level,
	/// because index 0 is read without a check.
	/// </summary>
	public void Setup() {
		if (null != GameManager.Instance) {
			Transform lastTrsf = null;
			_nextLevelIndex = -1;
    		string	towerId = GameManager.Instance.SelectedTowerId;
			
			
			_towerName.Text = GameManager.Instance.GetTowerName(towerId);
			TowerData towerData = GameManager.Instance.GetTowerData(towerId);
			bool isDungeon = towerData._isDungeon;
			
			LevelManager	lvlMgr = GameManager.Instance.LevelManager;
			Dictionary<string,int> lvlUnlocked = GameManager.Instance.PlayerProfile.LevelUnlocked;
			
			List<LevelData> levelList = lvlMgr.GetSortedLevelList(towerId);
			
			
			// The first level is always enabled, whether or not it appears in the unlocked
			// dictionary.
			_levelSelectButtons[0].controlIsEnabled = true;
			
			if (isDungeon) {
				_selectText.Text = LanguageTextManager.GetString("IDS_SELECT_ONSLAUGHT");
				_levelSelectButtons[0].Text = string.Empty;
				_dungeonTexts[0].Text = levelList[0]._floor_Id.ToString();
			} else {
				_selectText.Text = LanguageTextManager.GetString("IDS_SELECT_LEVEL");
				_levelSelectButtons[0].Text = levelList[0]._floor_Id.ToString();
				_dungeonTexts[0].Text = string.Empty;
			}
			
			// The level id stored in Data is what OnLevelSelectButtonInput hands to GoToLevel;
			// null Data means the button ignores taps.
			_levelSelectButtons[0].Data = levelList[0]._levelId;
			
			string rank = GameManager.Instance.PlayerProfile.GetLevelRank(levelList[0]._levelId);
			if (string.Empty == rank) {
				_levelFinishedIcon[0].Hide(true);
			} else {
				_levelFinishedIcon[0].Hide(false);
			}
			
			_levelRankText[0].Text = rank;
			
			
			// this is for the recommond weapon bar
			_weaponStoreData = StoreUIController.Instance.GetStoreData( levelList[0].recommendWeaponStoreId );
			// first button
			lastTrsf = _levelSelectButtons[0].transform;
			
			// Each unlocked level found later overwrites the index, the flash target and the
			// recommended weapon. For example, with five levels of which the first three are
			// unlocked, all three end up pointing at index 2.
			_nextLevelIndex = 0;
			// we have one more level to be set
			for(int i = 1; i < levelList.Count; ++i) {
				_levelSelectButtons[i].Hide(false);
				
				// A level counts as unlocked only when its id is a key in the profile's
				// LevelUnlocked dictionary; the stored int value is not read here.
				if (lvlUnlocked.ContainsKey(levelList[i]._levelId)) {
					_levelSelectButtons[i].controlIsEnabled = true;
					
					_levelSelectButtons[i].Data = levelList[i]._levelId;
			
					if (isDungeon) {
						_levelSelectButtons[i].Text = string.Empty;
						
						// In dungeon mode a floor id of 10 is displayed as "0"; any other floor id
						// is shown as its own number.
						if ( levelList[i]._floor_Id == 10 ) {
							_dungeonTexts[i].Text = "0";
						} else {
							_dungeonTexts[i].Text = levelList[i]._floor_Id.ToString();	
						}	
						
					} else {
						_levelSelectButtons[i].Text = levelList[i]._floor_Id.ToString();
						_dungeonTexts[i].Text = string.Empty;
					}
					
					// this is for the recommond weapon bar
					_weaponStoreData = StoreUIController.Instance.GetStoreData( levelList[i].recommendWeaponStoreId );
					lastTrsf = _levelSelectButtons[i].transform;
					_nextLevelIndex = i;
					
				} else {
					// Locked levels stay visible but disabled, and their null Data makes the tap
					// handler ignore them.
					_levelSelectButtons[i].controlIsEnabled = false;
					
					_levelSelectButtons[i].Text = string.Empty;
					
					_levelSelectButtons[i].Data = null;
					
					_dungeonTexts[i].Text = string.Empty;
				}
				
				string leveRank = GameManager.Instance.PlayerProfile.GetLevelRank(levelList[i]._levelId);
				if (string.Empty == leveRank) {
					_levelFinishedIcon[i].Hide(true);
				} else {
					_levelFinishedIcon[i].Hide(false);
					
					// no flash once the last level is finished
					if (i == levelList.Count-1)	{
						// Once the tower's last level has a rank, no flash is shown. With a
						// single-level tower this loop never runs, so the flash stays on the first
						// button.
						lastTrsf = null;	
					}
				}
				
				_levelRankText[i].Text = leveRank;
			}
			
			
			// hide the unused level buttons
			for(int i = levelList.Count; i < _levelSelectButtons.Length; ++i) {
				// Buttons beyond the level count are hidden and cleared so stale data from a
				// previously viewed tower cannot be tapped.
				_levelSelectButtons[i].Hide(true);
				
				_levelSelectButtons[i].controlIsEnabled = false;
				
				_levelSelectButtons[i].Data = null;
				
				_levelSelectButtons[i].Text = string.Empty;
				
				_levelFinishedIcon[i].Hide(true);
				
				_levelRankText[i].Text = string.Empty;
				
				_dungeonTexts[i].Text = string.Empty;
			}
			
			if (null != lastTrsf) {
				// Only x and y follow the button; the effect keeps its own z depth.
				_flashEffect.transform.position = new Vector3(lastTrsf.position.x, lastTrsf.position.y, _flashEffect.transform.position.z);
				_flashEffect.Play();	
			} else {
				_nextLevelIndex = 0;	
				_flashEffect.Stop();	
			}
			
			
			// These run after the loop because the weapon bar reads the _weaponStoreData chosen
			// there.
			SetupRecommondWeapon();
			
			SetupPotionHp();
			
			SetupPotionRage();
			
		}
		
	}
	
	private void SetupRecommondWeapon() {
		// Skipped entirely when the chosen level has no recommended weapon in the store.
		if (null != _weaponStoreData) {
			
			_recommendWeaponTitle.Text = LanguageTextManager.GetString("IDS_RECOMMEND_WEAPON");
			
			_buyAndEquipButton.Text = LanguageTextManager.GetString("IDS_BUTTON_BUY_EQUIP");
			
			// Only the first item of the store entry is shown and bought.
			string itemId = _weaponStoreData.Items[0].ItemID;
			WeaponData data = (WeaponData)GameManager.Instance.ItemDatabase[itemId];
			
			bool isOwned = false;
			if (GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory( data ) != null) {
				isOwned = true;
			}
			
			
			// attach weapon icon
			Transform icon = _weaponIconAnchor.FindChild("icon");
			// Each child is detached before Destroy because Destroy is deferred to the end of the
			// frame; detaching keeps FindChild from finding the stale child when the bar is
			// rebuilt in the same frame.
			if (null != icon) {
				icon.parent = null;
				Destroy(icon.gameObject);
			}
			Transform mask = _weaponIconAnchor.FindChild("mask");
			if (null != mask) {
				mask.parent = null;
				Destroy(mask.gameObject);
			}
			
			
			// The new children are named "icon" and "mask" so the next refresh can find and
			// replace them.
			GameObject go = (GameObject)GameObject.Instantiate (_weaponStoreData.StoreIcon);
			go.name = "icon";
			go.transform.parent = _weaponIconAnchor;
			go.transform.localPosition = new Vector3(0, -1f);
			go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			
			
			// attach mask
			GameObject goMask = (GameObject)GameObject.Instantiate (data.MaskPrefab);
			goMask.name = "mask";
			goMask.transform.parent = _weaponIconAnchor;
			goMask.transform.localPosition = new Vector3(0, 0, -1.1f);
			goMask.GetComponent<PackedSprite>().Color = data._maskColor;
			goMask.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			
			
			// A positive hard-currency cost is shown with "#"; otherwise the soft-currency amount
			// is shown with "@".
			if (_weaponStoreData.BuyCost.HardCurrency > 0) {
				_weaponPrice.Text = "#" + _weaponStoreData.BuyCost.HardCurrency;
			} else {
				_weaponPrice.Text = "@" + _weaponStoreData.BuyCost.SoftCurrency;
			}
			
			foreach(SpriteBase sp in _weaponBg) {
				sp.Hide(true);
			}
			// _rareColor is 1-based: a value of 1 reveals _weaponBg[0], and every other background
			// stays hidden.
			_weaponBg[data._rareColor-1].Hide(false);
			
			
			_buyAndEquipButton.scriptWithMethodToInvoke = this;
			_buyAndEquipButton.methodToInvoke = "BuyAndEquipRecommendWeapon";
			// When the weapon is owned, the button equips it instead of buying and its label
			// changes to the equipped text.
			if (isOwned == true) {
				_buyAndEquipButton.methodToInvoke = "EquipRecommendWeapon";
				_buyAndEquipButton.Text = LanguageTextManager.GetString("IDS_EQUIPPED");	
			}
			
			
			// GetAttList builds a fresh list on each call, so the forge text and the score each
			// get their own list built from the weapon's minimum values.
			_weaponForgeDesc.Text = StringUtils.GetEquipmentForgeStr(data._level, GetAttList(data));
			_weaponScore.Text = GetStoreItemScore(GetAttList(data), data).ToString();
			
		}
	}
	
	
	/// <summary>
	/// Decides at tap time, so a weapon bought since the last refresh is equipped rather than
	/// bought again.
	/// </summary>
	public void RecommandButtonTapped() {
		if (null != _weaponStoreData) {
			string itemId = _weaponStoreData.Items[0].ItemID;
			WeaponData data = (WeaponData)GameManager.Instance.ItemDatabase[itemId];
			
			if (GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory( data ) != null) {
				EquipRecommendWeapon();
			} else {
				BuyAndEquipRecommendWeapon();
			}
		}
	}
	
	
	private void SetupPotionHp() {
		// The store lookup and icon creation happen only while nothing is cached; later calls only
		// refresh the count, price and button.
		if (_hpPotionStoreData == null) {
			_hpPotionStoreData = StoreUIController.Instance.GetStoreData( _hpPotionStoreId );
			
			if (null != _hpPotionStoreData) {
				GameObject icon = (GameObject)GameObject.Instantiate (_hpPotionStoreData.StoreIcon);
				icon.transform.parent = _hpPotionIconAnchor;
				icon.transform.localPosition = new Vector3(0, -1f);
				icon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			}
		}
		
		if (null != _hpPotionStoreData) {
			ItemData	itemData	= GameManager.Instance.ItemDatabase[ _hpPotionStoreData._items[0].ItemID ];
			ItemInventory itemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory( itemData );
			
			_hpPotionOwnText.Text = LanguageTextManager.GetString("IDS_OWN") + itemInventory.Amount;
			int level = GameManager.Instance.PlayerProfile.CurrentLevel;
			// The HP potion price comes from PotionManager for the player's current level, not
			// from the store entry's cost.
			_hpPrice.Text = "@ " + PotionManager.Instance.GetHpPotionPrice(level);
			
			_hpBuyText.Text = LanguageTextManager.GetString("IDS_BUTTON_BUY");
			
			// At or above the late-game maximum the buy button is disabled; below it the button is
			// re-enabled and re-targeted on every setup.
			if (itemInventory.Amount >= GameManager.Instance.LateGameConst.MAX_HP_POTION_COUNT ) {
				_hpBuyButton.controlIsEnabled = false;
			} else {
				_hpBuyButton.controlIsEnabled = true;
				_hpBuyButton.scriptWithMethodToInvoke = this;
				_hpBuyButton.methodToInvoke = "BuyPotionHp";
			}
			
		}
	}
	
	private void SetupPotionRage() {
		if (_ragePotionStoreData == null) {
			_ragePotionStoreData = StoreUIController.Instance.GetStoreData( _ragePotionStoreId );
			
			if (null != _ragePotionStoreData) {
				GameObject icon = (GameObject)GameObject.Instantiate (_ragePotionStoreData.StoreIcon);
				icon.transform.parent = _ragePotionIconAnchor;
				icon.transform.localPosition = new Vector3(0, -1f);
				icon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			}
		}
		
		if (null != _ragePotionStoreData) {
			ItemData	itemData	= GameManager.Instance.ItemDatabase[ _ragePotionStoreData._items[0].ItemID ];
			ItemInventory itemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory( itemData );
			
			_ragePotionOwnText.Text = LanguageTextManager.GetString("IDS_OWN") + itemInventory.Amount;
			
			// Same currency rule as the weapon price, but with a space after the symbol.
			if (_ragePotionStoreData.BuyCost.HardCurrency > 0) {
				_ragePrice.Text = "# " + _ragePotionStoreData.BuyCost.HardCurrency;
			} else {
				_ragePrice.Text = "@ " + _ragePotionStoreData.BuyCost.SoftCurrency;
			}
			
			
			_rageBuyText.Text = LanguageTextManager.GetString("IDS_BUTTON_BUY");
			_rageBuyButton.scriptWithMethodToInvoke = this;
			_rageBuyButton.methodToInvoke = "BuyPotionRage";
		}
	}
	
	
	
	
	//
	// ---- For the PopUp in Dungeon
	//
	public void TransitionComplete(UIPanelBase panel, EZTransition transition) {
		// Shows a one-button popup whose OK button calls ClosePopup by name.
		string content = LanguageTextManager.GetString("IDS_POPUP_UNLOCK_DUNHEON");
		string okStr = LanguageTextManager.GetString("IDS_BUTTON_OK");
		
		PopupManager.Instance.ShowGeneralPopup(content, okStr, this, "ClosePopup");
		
	} 
	
	public void ClosePopup() {
		PopupManager.Instance.Close();
	}
	
	
}

// button input
public partial class LevelSelectController : MonoBehaviour {
	
	public void OnLevelSelectButtonInput(ref POINTER_INFO ptr) {
        // Acts only on taps, and only when the tapped control carries a level id, so locked or
        // hidden buttons do nothing.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && ((ptr.targetObj as IEZDragDrop).Data != null) )
        {
            GoToLevel((string)((ptr.targetObj as IEZDragDrop).Data));
        }
		
	}
	
	
	/// <summary>
	/// Updates HomeUIController's flags so it records that the tower select is showing instead of
	/// the stage select.
	/// </summary>
	public void BackToTowerSelect() {
		HomeUIController.Instance.GoToStageSelect();
		SoundManager.Instance.PlaySoundEffect("ui_button_back");
		HomeUIController.Instance.isShowingStageSelect = false;
		HomeUIController.Instance.isShowingTowerSelect = true;
		
	}
	
	/// <summary>
	/// Equips the owned copy of the recommended item; weapons and armor take the same EquipItem
	/// call.
	/// </summary>
	public void EquipRecommendWeapon() {
		ItemData	itemData  = GameManager.Instance.ItemDatabase[ _weaponStoreData._items[0].ItemID ];
		
		ItemInfo itemInfo = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory( itemData ).ItemInfo;
		
		if (null != itemData) {
			ItemData.ItemType itemType = ItemData.GetItemType(itemData);
			
			// for weapon
			if (itemType == ItemData.ItemType.Weapon) {
				GameManager.Instance.PlayerProfile.EquipItem(itemData, itemInfo);
			} else if (itemType == ItemData.ItemType.Armor) {
				GameManager.Instance.PlayerProfile.EquipItem(itemData, itemInfo);
			}
			
			SoundManager.Instance.PlaySoundEffect("ui_equip");
		}
		
		PlayerSimple.Instance.UpdateEquips();
		StoreUIController.Instance.RefreshBasicValue();
	}
	
	
	public void BuyAndEquipRecommendWeapon() {
		
		// TryApplyCost returns true when the profile could pay and has been charged; the strings
		// go along with the charge as descriptions.
		if (GameManager.Instance.PlayerProfile.TryApplyCost( _weaponStoreData.BuyCost, "EquipRecommendWeapon "+_weaponStoreData._displayName, "DEBIT_IN_APP_PURCHASE", "EquipRecommendWeapon "+_weaponStoreData._displayName )) {
			
			SoundManager.Instance.PlaySoundEffect("ui_equip");
			
			ItemData itemData	= GameManager.Instance.ItemDatabase[_weaponStoreData._items[0].ItemID];
			ItemInfo itemInfo 	= GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
			
			EquipAttList att = GetAttList(itemData);
			
			GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(itemData, itemInfo, att, 1);
			
			if (null != itemData) {
				ItemData.ItemType itemType = ItemData.GetItemType(itemData);
				
				// for weapon
				if (itemType == ItemData.ItemType.Weapon) {
					GameManager.Instance.PlayerProfile.EquipItem(itemData, itemInfo);
				} else if (itemType == ItemData.ItemType.Armor) {
					GameManager.Instance.PlayerProfile.EquipItem(itemData, itemInfo);
				}
				
				SoundManager.Instance.PlaySoundEffect("ui_equip");
			}
			
			PlayerSimple.Instance.UpdateEquips();
			StoreUIController.Instance.RefreshBasicValue();
			
			// Re-running the setup finds the weapon in the inventory and switches the button to
			// equip mode.
			SetupRecommondWeapon();
			
			int level = GameManager.Instance.PlayerProfile.CurrentLevel;
			// Reports the player's level and the item's name id to the analytics service after a
			// successful purchase.
			FlurryManager.Instance.SendEvent_SendEvent_HcConsumeBuyRecommendWeapon(level, itemData._nameId);
			
		} else {
			SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
			// The failure popup matches the currency the weapon costs, using the same
			// hard-currency test as the price label.
			if (_weaponStoreData.BuyCost.HardCurrency > 0) {
				PopupManager.Instance.ShowHcNotEnough();
			} else {
				PopupManager.Instance.ShowScNotEnough();	
			}
		}
		
	}
	
	public void BuyPotionHp() {
		// A disabled button only shows its disabled state, so no purchase happens past the potion
		// limit.
		if (_hpBuyButton.controlIsEnabled == true) {} else {
			_hpBuyButton.SetState((int)UIButton.CONTROL_STATE.DISABLED);
			return;	
		}
		
		ItemData itemData	= GameManager.Instance.ItemDatabase[ _hpPotionStoreData._items[0].ItemID ];
		
		Cost cost = new Cost();
		cost.HardCurrency = 0;
		int level = GameManager.Instance.PlayerProfile.CurrentLevel;
		// Recomputed at purchase time so the charge matches the level-based price, with hard
		// currency forced to zero.
		cost.SoftCurrency = PotionManager.Instance.GetHpPotionPrice(level);
		
		if (GameManager.Instance.PlayerProfile.TryApplyCost( cost, "BuyPotionHp "+ _hpPotionOwnText.PlainText, "DEBIT_IN_APP_PURCHASE", "BuyPotionHp "+ _hpPotionOwnText.PlainText )) {
			ItemInfo itemInfo = GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
			
			GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(itemData, itemInfo, 1);
			
			// Redraws the count and may disable the button if this purchase reached the limit.
			RefreshHpPotionCount();
			
			SoundManager.Instance.PlaySoundEffect("ui_buy_sc");
		} else {
			SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
			PopupManager.Instance.ShowScNotEnough();
		}
	}
	
	public void BuyPotionRage() {
		// Rage potions are charged the store entry's cost and have no count limit here.
		if ( GameManager.Instance.PlayerProfile.TryApplyCost( _ragePotionStoreData.BuyCost, "BuyPotionRage "+ _ragePotionOwnText.PlainText, "DEBIT_IN_APP_PURCHASE", "BuyPotionRage "+ _ragePotionOwnText.PlainText )) {
			
			ItemData itemData	= GameManager.Instance.ItemDatabase[ _ragePotionStoreData._items[0].ItemID ];
			ItemInfo itemInfo = GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
			
			GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(itemData, itemInfo, 1);
			
			RefreshRagePotionCount();
			
			SoundManager.Instance.PlaySoundEffect("ui_buy_sc");
		} else {
			SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
			if (_ragePotionStoreData.BuyCost.HardCurrency > 0) {
				PopupManager.Instance.ShowHcNotEnough();
			} else {
				PopupManager.Instance.ShowScNotEnough();
			}
		}
		
		
	}
	
	
	
	public void RefreshHpPotionCount() {
		ItemData	itemData	= GameManager.Instance.ItemDatabase[ _hpPotionStoreData._items[0].ItemID ];
		ItemInventory itemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory( itemData );
		
		int count = itemInventory.Amount;
		
		_hpPotionOwnText.Text = LanguageTextManager.GetString("IDS_OWN") + count;
		
		// Only disables; the button is enabled again when SetupPotionHp sees the count below the
		// limit.
		if (count >= GameManager.Instance.LateGameConst.MAX_HP_POTION_COUNT) {
			_hpBuyButton.controlIsEnabled = false;
		}
	}
	
	
	public void RefreshRagePotionCount() {
		ItemData	itemData	= GameManager.Instance.ItemDatabase[ _ragePotionStoreData._items[0].ItemID ];
		ItemInventory itemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory( itemData );
		
		int count = itemInventory.Amount;
		
		_ragePotionOwnText.Text = LanguageTextManager.GetString("IDS_OWN") + count;
	}
	
}

// helper
public partial class LevelSelectController : MonoBehaviour {
	
	
	/// <summary>
	/// Builds a new EquipAttList from the item's minimum base value and up to three extra
	/// attributes; items that are neither weapon nor armor get an empty list.
	/// </summary>
	private EquipAttList GetAttList(ItemData data) {
		EquipAttList att = ScriptableObject.CreateInstance<EquipAttList>();
		
		switch (ItemData.GetItemType(data)) {
		case ItemData.ItemType.Weapon:
			WeaponData weaponData = (WeaponData)data;
			
			int basicAtt	= weaponData._basicAttMin;
			att.AddParam(EW_HIT_PARAMS.PHYSICAL_DAMAGE, basicAtt, true);
				
			// Attribute slots whose id is null or "0" are treated as empty and skipped.
			if (weaponData._attrId1 != null && weaponData._attrId1 != "0") {
				EW_HIT_PARAMS param = CraftManager.ParseAttribute(weaponData._attrId1);
				att.AddParam(param, weaponData._attrMin1, true);
			}
			
			if (weaponData._attrId2 != null && weaponData._attrId2 != "0") {
				EW_HIT_PARAMS param = CraftManager.ParseAttribute(weaponData._attrId2);
				att.AddParam(param, weaponData._attrMin2, true);
			}
			
			if (weaponData._attrId3 != null && weaponData._attrId3 != "0") {
				EW_HIT_PARAMS param = CraftManager.ParseAttribute(weaponData._attrId3);
				att.AddParam(param, weaponData._attrMin3, true);
			}
			
			break;
		case ItemData.ItemType.Armor: {
			ArmorData armorData = (ArmorData)data;
			
			int basicDef = armorData._basicDefMin;
			att.AddParam(EW_HIT_PARAMS.PHYSICAL_RESIST, basicDef, true);
				
			if (armorData._attrId1 != null && armorData._attrId1 != "0") {
				EW_HIT_PARAMS param = CraftManager.ParseAttribute(armorData._attrId1);
				att.AddParam(param, armorData._attrMin1, true);
			}
			
			if (armorData._attrId2 != null && armorData._attrId2 != "0") {
				EW_HIT_PARAMS param = CraftManager.ParseAttribute(armorData._attrId2);
				att.AddParam(param, armorData._attrMin2, true);
			}
			
			if (armorData._attrId3 != null && armorData._attrId3 != "0") {
				EW_HIT_PARAMS param = CraftManager.ParseAttribute(armorData._attrId3);
				att.AddParam(param, armorData._attrMin3, true);	
			}

			} break;
		default:
			break;
		}
		
		
		return att;
	}
	
	/// <summary>
	/// Sums each attribute value times a per-level weight from CraftManager. For example, weights
	/// of 1.5 and 2 on values 20 and 5 give 30 + 10 = 40; other item types score 0.
	/// </summary>
	private int GetStoreItemScore(EquipAttList attList, ItemData data) {
		
		float score = 0;
		if (ItemData.GetItemType(data) == ItemData.ItemType.Armor) {
			foreach(EquipAttributes param in attList._equipAttributes) {
				score += (param.HitValues * CraftManager.GetArmorAttValue(param.HitParames, data._level));
			}
		} else if (ItemData.GetItemType(data) == ItemData.ItemType.Weapon) {
			foreach(EquipAttributes param in attList._equipAttributes) {
				score += (param.HitValues * CraftManager.GetWeaponAttValue(param.HitParames, data._level));
			}
		}
		
		// The float total is truncated toward zero, so 40.9 shows as 40.
		return (int)score;
	}
	
	/// <summary>
	/// Stores the level id as the selected stage before either path reads it.
	/// </summary>
	public void GoToLevel(string strLevel) {
		GameManager.Instance.SelectedStageId = strLevel;
		
		// Any mode other than single play starts a server and opens a room instead of entering combat
		// directly.
		if (GameManager.Instance.SelectedGameMode == GameManager.GameMode.SinglePlay) {
			SoundManager.Instance.PlaySoundEffect("ui_button_fight");
			GameManager.Instance.GotoState(GameManager.State.COMBAT);
		} else {
			SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
			NetworkManager.Instance.LaunchServer();
			HomeUIController.Instance.GoToRoom();
		}
	}
	
	
	
	
	
}
