/*
 * Fills one card in a scrolling list with an item's data, in either inventory or store mode, and
 * keeps its badges current. FillData stores the item's inventory record, data, info and attribute
 * list. It then runs the setup for the mode, and last sets Selected against the inventory
 * controller's current selection. The Refresh methods redraw one part each from that stored state
 * and from the player profile, so FillData must run before any of them. Taps go to the inventory
 * controller, and the detail button calls ShowDetail on this card by method name.
 */
using System;
using UnityEngine;

public class ItemCardBoxController : MonoBehaviour {

	public enum CardMode {
		INVENTORY,
		STORE,
		NONE
	}
	public SpriteText _itemName;
	public SpriteText _itemScore;
	public SpriteText _itemBasicValue;
	public UIButton _detailButton;
	public Transform _itemIconAnchor;

	public SpriteBase _itemBasicValueIconAtt;
	public SpriteBase _itemBasicValueIconDef;

	public SpriteText _sellPrice;
	public SpriteText _sellButtonText;

	public SpriteBase _locked;
	public SpriteBase _attIcon;
	public SpriteBase _defIcon;
	public SpriteText _lockText;
	public SpriteText _itemCount;
	public SpriteText _itemUsageDes;
	public SpriteText _itemAttributesCountText;
	public SpriteBase _highlight;

	public SpriteBase _equippedBar;
	public SpriteText _equippedText;

	public SpriteBase _newBar;
	public SpriteText _newText;


	public Animation _hightLightAnimation;

	private ItemInventory _itemInventory;
	private ItemData _itemData;
	private ItemInfo _itemInfo;
	private StoreData _storeData;
	private EquipAttList _attList;
	/// <summary>
	/// Chooses which setup SetupItemCard runs; NONE runs neither, leaving the card as it was.
	/// </summary>
	private ItemCardBoxController.CardMode _mode;
	private bool _equipted;
	/// <summary>
	/// Written only by SetupInventory, for the four handled item types; the count, attribute-count
	/// and basic-value refreshes branch on it.
	/// </summary>
	private ItemData.ItemType _itemType;
	private bool _selected;
	private bool _isLocked;
	private bool _isNew;
	private UIListItemContainer _container;
	/// <summary>
	/// Indexed by an item's rare color minus one, so rare color 1 uses element 0.
	/// </summary>
	public Color[] _rareColors;
	public Color _itemNameDefaultColor;

	/// <summary>
	/// Goes between the "@ " prefix and the formatted number in every sell-price text.
	/// </summary>
	public string _priceColorTag = "[#FF0000]";

	/// <summary>
	/// Setting this hides or shows the highlight sprite and plays or stops its animation, through
	/// RefreshHighlight.
	/// </summary>
	public bool Selected 
	{
		get
		{
			return _selected;
		}
		set
		{
			_selected = value;
			RefreshHighlight();
		}
	}

	public bool IsLocked 
	{
		get
		{
			return _isLocked;
		}
		set
		{
			_isLocked = value;
			RefreshLockedInfo();
		}
	}

	/// <summary>
	/// The setter redraws the new bar and text on the card only; the flag on the inventory record
	/// is separate.
	/// </summary>
	public bool IsNew 
	{
		get
		{
			return _isNew;
		}
		set
		{
			_isNew = value;
			RefreshNewInfo();
		}
	}

	public void RefreshNewInfo()
	{
		if (_isNew)
		{
			_newBar.Hide(false);
			_newText.Text = LanguageTextManager.GetString("IDS_NEW");
		}
		else
		{
			_newBar.Hide(true);
			_newText.Text = String.Empty;
		}
	}

	public ItemInventory ItemInventory 
	{
		get 
		{
			return _itemInventory;
		}
	}
	
	public ItemData ItemData 
	{
		get 
		{
			return _itemData;
		}
	}
	
	public ItemInfo ItemInfo 
	{
		get 
		{
			return _itemInfo;
		}
	}
	
	public EquipAttList AttList
	{
		get 
		{
			return _attList;
		}
	}

	public void RefreshLockedInfo()
	{
		if(_isLocked)
		{
			_locked.Hide(false);
			_lockText.Hide(false);
		}
		else
		{
			_locked.Hide(true);
			_lockText.Hide(true);
		}
	}

	public void RefreshHighlight()
	{
		_highlight.Hide(!_selected);
		if (_selected)
		{
            _hightLightAnimation.Play();
		}
		else
		{
            _hightLightAnimation.Stop();
		}
	}

	/// <summary>
	/// Once the item is equipped, the new badge is hidden and the inventory record's IsNew is
	/// cleared, so equipping also clears "new". The basic value is redrawn last, because its up or
	/// down mark depends on which item is equipped.
	/// </summary>
	public void RefreshEquipInfo()
	{
		if(_itemInfo.IsEquiped)
		{
			_equippedBar.Hide(false);
			_equippedText.Text = LanguageTextManager.GetString("IDS_EQUIPPED");
			
			_newBar.Hide(true);
			_newText.Text = String.Empty;

			ItemInventory itemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo);
			itemInventory.IsNew = false;
		}
		else
		{
			_equippedBar.Hide(true);
			_equippedText.Text = String.Empty;
		}
		SetBasicValueText();
	}

	/// <summary>
	/// Uses an "x" prefix, such as "x3", unlike the localized own-string prefix that SetupInventory
	/// writes; other item types keep their current count text.
	/// </summary>
	public void RefreshCountInfo()
	{
		if (_itemType == ItemData.ItemType.Drug ||
		    _itemType == ItemData.ItemType.Element)
		{
			ItemInventory itemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo);
			_itemCount.Text = "x" + itemInventory.Amount.ToString();
		}
	}

	/// <summary>
	/// Only armor and weapons read the attribute list here, but every branch leaves the
	/// attribute-count text empty.
	/// </summary>
	private void SetAttributeCount()
	{
		if (_itemType == ItemData.ItemType.Armor ||
		    _itemType == ItemData.ItemType.Weapon)
		{
			string countString = LanguageTextManager.GetString("IDS_ATTRIBUTE_COUNT");
			int attCount = _attList.GetAttCount();
			if (attCount > 0)
			{
				_itemAttributesCountText.Text = String.Empty;
			}
			else
			{
				_itemAttributesCountText.Text = String.Empty;
			}
		}
		else
		{
			_itemAttributesCountText.Text = String.Empty;
		}
	}

	public void RefreshBasicValueText()
	{
		SetBasicValueText();
	}

	/// <summary>
	/// Compares this item's score with the score of the equipped item of the same class. With 100
	/// equipped, a score of 120 shows "120 U" in green, 80 shows "80 D" in red, and 100 shows "100"
	/// in tan (213, 197, 153). An equipped item compares with itself, so it always shows the tan
	/// form. Other item types leave the text unchanged.
	/// </summary>
	private void SetBasicValueText()
	{
		if (_itemType == ItemData.ItemType.Armor ||
		    _itemType == ItemData.ItemType.Weapon)
		{
			ItemInfo equipedItem = GameManager.Instance.PlayerProfile.GetEquippedItemInfo(_itemData._class);
			ItemInventory equipedItemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(equipedItem);
			int equipedItemScore = equipedItemInventory.GetScore();

			int score = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo).GetScore();
			if (score > equipedItemScore)
			{
				_itemBasicValue.Text = score.ToString() + " U";
                _itemBasicValue.Color = Color.green;
			}
			else if (score == equipedItemScore)
			{
				_itemBasicValue.Text = score.ToString();
                _itemBasicValue.Color = new Color(213f / 255f, 197f / 255f, 153f / 255f);
			}
			else
			{
				_itemBasicValue.Text = score.ToString() + " D";
                _itemBasicValue.Color = Color.red;
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Re-applies the highlight sprite's current color every frame while the card is selected.
	/// </summary>
	void Update()
	{
		if (_selected)
		{
			_highlight.SetColor(_highlight.color);
		}
	}

	/// <summary>
	/// The store data is needed only in STORE mode. Without it an error is logged but the call goes
	/// on, and SetupStore then changes nothing.
	/// </summary>
	public void FillData (ItemCardBoxController.CardMode mode, ItemInventory item, StoreData storeData)
	{
		_container = gameObject.GetComponent<UIListItemContainer>();

		_mode = mode;

		_itemInventory = item;

		_itemData = item.ItemData;

		_storeData = storeData;

		_itemInfo = item.ItemInfo;

		_attList = item.EquipAttList;

		if (_mode == ItemCardBoxController.CardMode.STORE && _storeData == null)
		{
			Logger.logError (LOG_TYPE.ItemCardController,"miss the storeData");
		}

		SetupItemCard();

		// Reference comparison: the card is highlighted only when it holds the very record the
		// inventory controller has selected.
		if (item == InventoryController.Instance.SelectItemInventory)
		{
			Selected = true;
		}
		else
		{
			Selected = false;
		}
	}

	private void SetupItemCard()
	{
		switch (_mode)
		{
		case ItemCardBoxController.CardMode.INVENTORY:
				SetupInventory();
				break;
		case ItemCardBoxController.CardMode.STORE:
				SetupStore();
				break;
		default:
				break;
			}
	}

	/// <summary>
	/// Needs at least one entry in the attribute list, because its first entry's HitValues, cast to
	/// int, becomes the basic value text.
	/// </summary>
	public void RefreshAtt()
	{
		_itemBasicValue.Text = ((int)_attList._equipAttributes[0].HitValues).ToString();
		int itemLevel = _itemData._level;

		string attString = StringUtils.GetEquipmentForgeStr(itemLevel, _attList);
		_itemUsageDes.Hide(false);
		_itemUsageDes.Text = attString;

		SetAttributeCount();
	}

	public void RefreshScore()
	{
		int score = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo).GetScore();
		_itemScore.Text = score.ToString();
        _itemScore.Text = String.Empty;

		// The sell price is the item's score times the item data's sell price, cast to int.
		int sellPrice = (int)(score * _itemData._sellPrice);
		_sellPrice.Text = "@ " + _priceColorTag + StringUtils.GetSplitNumberString(sellPrice);
	}

	/// <summary>
	/// Resets the shared visuals first, because list cards are refilled with different items, and
	/// then builds per-type visuals for weapons, armor, drugs and elements. Other types get only
	/// the reset and the icon.
	/// </summary>
	private void SetupInventory()
	{
		if (null != _itemData)
		{
#region clean icon
			_itemName.Text = LanguageTextManager.GetString(_itemData._displayName);
			_itemName.Color = _itemNameDefaultColor;
			_highlight.Hide(true);

			_locked.Hide(true);
			_lockText.Hide(true);
			_itemScore.Hide(true);

			_equippedBar.Hide(true);
			_equippedText.Text = String.Empty;

			IsNew = false;
			
			
			// The old children are detached before Destroy because Unity destroys at the end of
			// the frame; otherwise a later Find("icon") or Find("mask") could still return the old
			// object.
			Transform originalItemIcon = _itemIconAnchor.Find("icon");
			if (null != originalItemIcon)
			{
				originalItemIcon.parent = null;
				UnityEngine.Object.Destroy(originalItemIcon.gameObject);
			}
			
			Transform originalItemMask = _itemIconAnchor.Find("mask");
			if (null != originalItemMask)
			{
				originalItemMask.parent = null;
				UnityEngine.Object.Destroy(originalItemMask.gameObject);
			}
#endregion
			if (null != _itemData.PicPrefab)
			{
				GameObject itemPic = UnityEngine.Object.Instantiate(_itemData.PicPrefab) as GameObject;
				itemPic.name = "icon";
				itemPic.transform.parent = _itemIconAnchor;
				// The icon sits at z -1 under the anchor; masks go to -1.1, just in front of it
				// along z.
				itemPic.transform.localPosition = new Vector3(0f, 0f, -1f);
			}
			
			
			
			ItemData.ItemType eItemType = ItemData.GetItemType(_itemData);
			switch (eItemType)
			{
			//weapon
			case ItemData.ItemType.Weapon:
				// Weapons and armor need a MaskPrefab; it is tinted with the item's mask color.
				GameObject mask = UnityEngine.Object.Instantiate(_itemData.MaskPrefab) as GameObject;
				mask.name = "mask";
				mask.transform.parent = _itemIconAnchor;
				mask.transform.localPosition = new Vector3(0f, 0f, -1.1f);
				PackedSprite maskPic = mask.GetComponent<PackedSprite>();
				maskPic.Color = _itemData._maskColor;


					_itemScore.Hide(false);
					int score = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo).GetScore();
					_itemScore.Text = score.ToString();
					
					_itemScore.Text = String.Empty;
					

				WeaponData weaponData = (WeaponData)_itemData;
				int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
				// The card unlocks when the player level reaches the weapon's enable level. For
				// example, with an enable level of 10 a level-8 player sees the lock and the
				// level-limit text formatted with 10.
				if ( playerLevel>= weaponData._enableLevel)
				{
					IsLocked = false;
				}
				else
				{
					IsLocked = true;
					string lockTextString = LanguageTextManager.GetString("IDS_LEVEL_LIMIT");
					_lockText.Text = string.Format(lockTextString,weaponData._enableLevel);
				}

				_itemName.Color = _rareColors[weaponData._rareColor-1];
				_itemType = ItemData.ItemType.Weapon;
				_attIcon.Hide(false);
				_defIcon.Hide(true);

				if(_itemInfo.IsEquiped)
				{
					_equippedBar.Hide(false);
					_equippedText.Text = LanguageTextManager.GetString("IDS_EQUIPPED");
				}
				else
				{
					_equippedBar.Hide(true);
					_equippedText.Text = String.Empty;
				}
				
				_sellButtonText.Hide(false);
				_sellPrice.Hide(false);
				int price = (int)(score * _itemData._sellPrice);
				_sellPrice.Text = "@ "  + _priceColorTag + StringUtils.GetSplitNumberString(price);
				_sellPrice.UpdateMesh();

				_detailButton.Hide(false);
				// The button invokes ShowDetail on this card by name, so renaming that method
				// breaks the button.
				_detailButton.scriptWithMethodToInvoke = this;
				_detailButton.methodToInvoke= "ShowDetail";

				_itemCount.Hide(true);
				_itemBasicValue.Hide(false);
				SetBasicValueText();

				int level = _itemData._level;

				string attString = StringUtils.GetEquipmentForgeStr(level, _attList);
				_itemUsageDes.Hide(false);
				_itemUsageDes.Text = attString;

				ItemInventory itemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo);
				// IsNew was reset to false above, so only a record flagged new turns the badge
				// back on.
				if(itemInventory.IsNew == true)
				{
					IsNew = true;
				}
				break;
			//armor
			case ItemData.ItemType.Armor:
				GameObject armormask = UnityEngine.Object.Instantiate(_itemData.MaskPrefab) as GameObject;
				armormask.transform.parent = _itemIconAnchor;
				armormask.name = "mask";
				armormask.transform.localPosition = new Vector3(0f, 0f, -1.1f);
				PackedSprite armormaskPic = armormask.GetComponent<PackedSprite>();
				armormaskPic.Color = _itemData._maskColor;

				ArmorData armorData = (ArmorData)_itemData;
				int armorPlayerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
				if ( armorPlayerLevel>= armorData._enableLevel)
				{
					IsLocked = false;
				}
				else
				{
					IsLocked = true;
					string lockTextString = LanguageTextManager.GetString("IDS_LEVEL_LIMIT");
					_lockText.Text = string.Format(lockTextString,armorData._enableLevel);
				}
				
				// A rare color of 0 or one above the array's length indexes outside _rareColors
				// and throws.
				_itemName.Color = _rareColors[armorData._rareColor-1];
				_itemType = ItemData.ItemType.Armor;
				_attIcon.Hide(true);
				_defIcon.Hide(false);
				
				if(_itemInfo.IsEquiped)
				{
					_equippedBar.Hide(false);
					_equippedText.Text = LanguageTextManager.GetString("IDS_EQUIPPED");
				}
				else
				{
					_equippedBar.Hide(true);
					_equippedText.Text = String.Empty;
				}

				_sellButtonText.Hide(false);
				_sellPrice.Hide(false);
				int armorscore = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo).GetScore();
				int armorprice = (int)(armorscore * _itemData._sellPrice);
				_sellPrice.Text = "@ " + _priceColorTag + StringUtils.GetSplitNumberString(armorprice);

				_detailButton.Hide(false);
				_detailButton.scriptWithMethodToInvoke = this;
				_detailButton.methodToInvoke= "ShowDetail";

				_itemCount.Hide(true);
				_itemBasicValue.Hide(false);
				this.SetBasicValueText();

				_itemUsageDes.Hide(false);
				_itemUsageDes.Text = StringUtils.GetArmorAttributeStr(_attList);

				ItemInventory armorInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo);
				if(armorInventory.IsNew == true)
				{
					IsNew = true;
				}
				break;
			// Drugs and elements have no sell price, detail button or basic value; they show the
			// localized own-string followed by the amount held.
			case ItemData.ItemType.Drug:
				_itemType = ItemData.ItemType.Drug;

				_attIcon.Hide(true);
				_defIcon.Hide(true);
				_sellButtonText.Hide(true);
				_sellPrice.Hide(true);
				_sellPrice.Text = string.Empty ;
				_detailButton.Hide(true);

				_itemCount.Hide(false);
				ItemInventory drugInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo);
				string ownStrDrug = LanguageTextManager.GetString("IDS_OWN");
				_itemCount.Text = ownStrDrug + drugInventory.Amount.ToString();

				_itemBasicValue.Hide(true);
				_itemBasicValue.Text = string.Empty;
				_itemUsageDes.Hide(false);
				_itemUsageDes.Text = string.Empty;
				break;
			case ItemData.ItemType.Element:
				_itemType = ItemData.ItemType.Element;

				_attIcon.Hide(true);
				_defIcon.Hide(true);
				_sellButtonText.Hide(true);
				_sellPrice.Hide(true);
				_sellPrice.Text = string.Empty ;
				_detailButton.Hide(true);

				_itemCount.Hide(false);
				ItemInventory elementInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemInfo);
				string ownStrElement = LanguageTextManager.GetString("IDS_OWN");
				_itemCount.Text = ownStrElement + elementInventory.Amount.ToString();

				_itemBasicValue.Hide(true);
				_itemBasicValue.Text = string.Empty;
				_itemUsageDes.Hide(false);
				_itemUsageDes.Text = string.Empty;
				break;

			default:
				break;
			}
			SetAttributeCount();
		}
	}

	/// <summary>
	/// The icon comes from the store's own icon when one is set, otherwise from the picture of its
	/// only item. Entries with several items and no icon log an error and get no new icon, but the
	/// old one is still removed.
	/// </summary>
	private void SetupStore()
	{
		if (_storeData != null)
		{
			_itemName.Text = _storeData._displayName;
			_highlight.Hide(true);
			
			GameObject picPrefab = null;
			
			if (_storeData._storeIcon)
			{
				picPrefab = _storeData.StoreIcon;
			}
			else if (_storeData.Items.Length == 1)
			{
				string itemID = _storeData.Items[0].ItemID;
				ItemData itemData = GameManager.Instance.ItemDatabase[itemID];
				picPrefab = itemData.PicPrefab;
			}
			else
			{
				Logger.logError (LOG_TYPE.ItemCardController,"Store Data Error");
			}
			
			// The old icon is detached and destroyed as in SetupInventory, and the new one is named
			// "icon" and placed after parenting, so the offset is relative to the anchor.
			Transform originalItemIcon = _itemIconAnchor.Find("icon");
			if (null != originalItemIcon)
			{
				originalItemIcon.parent = null;
				UnityEngine.Object.Destroy(originalItemIcon.gameObject);
			}
			if (null != picPrefab)
			{
				GameObject itemPic = UnityEngine.Object.Instantiate(picPrefab) as GameObject;
				itemPic.name = "icon";
				itemPic.transform.parent = _itemIconAnchor;
				itemPic.transform.localPosition = new Vector3(0f, 0f, -1f);
			}
		}
	}

	/// <summary>
	/// Ignored while the plugin manager's open check returns true; otherwise the card and its
	/// record go to the inventory controller.
	/// </summary>
	public void OnTap()
	{
		if(PluginManager.Instance.IsTapJoyOpen())
		{
			return;
		}
		if (null != InventoryController.Instance)
		{
			InventoryController.Instance.OnItemSelected(this,this.ItemInventory);
		}
	}

	/// <summary>
	/// Restarts the highlight animation when a selected card is enabled again, so reactivated list
	/// cards show it running.
	/// </summary>
	void OnEnable()
	{
		if (_selected)
		{
			_hightLightAnimation.Play();
		}
	}

	/// <summary>
	/// Blocked while the plugin manager's open check is true, or while tutorial UI is active and
	/// not finished. Otherwise it opens the detail view for this item and then calls ShowAd with
	/// false.
	/// </summary>
	public void ShowDetail()
	{
		if(PluginManager.Instance.IsTapJoyOpen())
		{
			return;
		}
		if (!TutorialManager.Instance.IsTutorialUIFInish  && TutorialManager.Instance.IsTutorialUI)
		{
			return;
		}
		ItemDetailController.Instance.ShowDetail(_itemData, _itemInfo);
		PluginManager.Instance.ShowAd(false);
	}
}
