/*
 * Shows a comparison panel between a candidate item and the item the player has equipped in the
 * same `_class`, then lets the player equip it or buy and equip it. The candidate is either an
 * owned inventory item or a store offer. Each `ShowDetail` overload stores the item in fields,
 * wires `_actionButton` by method name to `Equip` or `BuyAndEquip`, fills the "current" and
 * "equipped" columns and brings the panel in. Those two actions read the stored fields, so they
 * only act after a `ShowDetail` call. Both finish in `Hide`, which clears the fields, dismisses
 * the panel and sets ad visibility from the tutorial state.
 */
using UnityEngine;

public class ItemDetailController : MonoBehaviour 
{
    public UIPanelBase _panel;
	public SpriteText _currentName;
	public SpriteText _currentForgeDesc;
	public SpriteText _currentLevel;
	public SpriteText _currentSellPrice;
	public SpriteText _currentBaseValue;
	public SpriteText _currentScore;
	public SpriteText[] _currentAttributeText;
	public PackedSprite _currentAttackIcon;
	public PackedSprite _currentDefenceIcon;
	public SpriteText _currentAttributeTitle;
	public Transform _currentIconAnchor;
	public UIButton _actionButton;

	public SpriteText _equippedName;
	public SpriteText _equippedForgeDesc;
	public SpriteText _equippedLevel;
	public SpriteText _equippedSellPrice;
	public SpriteText _equippedBaseValue;
	public SpriteText _equippedScore;
	public SpriteText[] _equippedAttributeText;
	public PackedSprite _equippedAttackIcon;
	public PackedSprite _equippedDefenceIcon;
	public SpriteText _equippedAttributeTitle;
	public SpriteText _equippedTagText;
	public Transform _equippedIconAnchor;

	public SpriteText _infoText;
	public SpriteText _titleText;

	private StoreData _storeData;
	private ItemData _itemData;
	private ItemInfo _itemInfo;

	public Color _valueAdvanceColor;
	public Color _valueLowColor;
	public Color _natureAttColor;
	public Color _forgeAttColor;

	private bool _isWeapon;

	private static ItemDetailController _instance = null;
	/// <summary>
	/// The `!_instance` test uses Unity's overloaded bool, which also catches a destroyed
	/// controller that still compares non-null in plain C#. In that case the scene is searched
	/// again and the result is cached.
	/// </summary>
	public static ItemDetailController Instance { get {
			if((_instance == null) || !_instance) {
				_instance = FindObjectOfType(typeof(ItemDetailController)) as ItemDetailController;
			}
			return _instance;
		}
	}
        
	void Start ()
	{
		this._infoText.Text = LanguageTextManager.GetString("IDS_TAP_TO_EXIT");
		this._titleText.Text = LanguageTextManager.GetString("IDS_COMPARE");
		this._equippedTagText.Text = LanguageTextManager.GetString("IDS_EQUIPPED");
	}
        
	void OnDestroy ()
	{
		// Clearing the cache on destroy makes the next `Instance` access search the scene instead
		// of returning the destroyed object.
		_instance = null;
	}
        
	/// <summary>
	/// Inventory path: compares the owned item identified by `info` with the equipped item of the
	/// same class. Unlike the store path, it keeps `info` so `Equip` can pass it on.
	/// </summary>
	public void ShowDetail (ItemData data, ItemInfo info)
	{
        HomeUIController.Instance.isShowingCompre = true;
		this._itemData = data;
		this._itemInfo = info;
		// `_isWeapon` must be set before `SetItemInfo`, because both column fillers and
		// `FillAttList` choose icons and attribute name tables from it.
		if(ItemData.GetItemType(data) == ItemData.ItemType.Weapon) {
			this._isWeapon = true;
		} else {
			this._isWeapon = false;
		}

        // The button calls its target by method name, so renaming `Equip` requires changing this
        // string too.
        this._actionButton.scriptWithMethodToInvoke = this;
        this._actionButton.methodToInvoke = "Equip";
		this._actionButton.Text = LanguageTextManager.GetString("IDS_BUTTON_EQUIP");
        int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;

        int itemLevel = 0;
        // Any item that is not a weapon is cast to `ArmorData`, so the cast throws for an item of
        // any other data type.
        if (_isWeapon)
            itemLevel = ((WeaponData)data)._enableLevel;
        else
            itemLevel = ((ArmorData)data)._enableLevel;

        // The button is disabled only when the player is below the item's `_enableLevel`; for
        // example, level 9 against 10 disables it, and equal levels enable it.
        if (playerLevel < itemLevel)
            _actionButton.controlIsEnabled = false;
        else
            _actionButton.controlIsEnabled = true;
		this.SetItemInfo(data, info);
		SoundManager.Instance.PlaySoundEffect("ui_button_info");
        _panel.BringIn();
	}

	/// <summary>
	/// Store path: the candidate has no inventory entry yet, so its attribute list and score come
	/// from the caller. The button is always enabled here, with no level check.
	/// </summary>
	public void ShowDetail (StoreData storeData, ItemData data, EquipAttList currentItemAttList, int currentScore)
	{
        HomeUIController.Instance.isShowingCompre = true;
		this._storeData = storeData;
		this._itemData = data;

		this._actionButton.scriptWithMethodToInvoke = this;
		this._actionButton.methodToInvoke = "BuyAndEquip";
		this._actionButton.Text = LanguageTextManager.GetString("IDS_BUTTON_BUY_EQUIP");
		this._actionButton.controlIsEnabled = true;

        if (ItemData.GetItemType(data) == ItemData.ItemType.Weapon)
        {
			this._isWeapon = true;
		} else {
			this._isWeapon = false;
		}

		// The equipped item of the candidate's `_class` supplies both the score used for the
		// up/down mark and the whole right-hand column.
		ItemInfo equippedInfo = GameManager.Instance.PlayerProfile.GetEquippedItemInfo(data._class);
		ItemInventory equippedItemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(equippedInfo);
		SetCurrentItemInfo(data, currentItemAttList, equippedItemInventory.EquipAttList, currentScore, equippedItemInventory.GetScore());
		SetEquippedItemInfo(equippedItemInventory.ItemData, equippedInfo);
		SoundManager.Instance.PlaySoundEffect("ui_button_info");
        _panel.BringIn();
	}

	/// <summary>
	/// Looks up the equipped item first because the current column needs its score for comparison.
	/// It then fills the current column from the owned item's inventory entry.
	/// </summary>
	private void SetItemInfo (ItemData data, ItemInfo info)
	{
		ItemInfo equippedInfo = GameManager.Instance.PlayerProfile.GetEquippedItemInfo(data._class);
		ItemInventory equippedItemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(equippedInfo);
		this.SetCurrentItemInfo(data, info, equippedItemInventory.EquipAttList, equippedItemInventory.GetScore());
		this.SetEquippedItemInfo(equippedItemInventory.ItemData, equippedInfo);
	}

	/// <summary>
	/// Store variant of the current column. Its price line shows the store buy cost rather than a
	/// sell price, so `_storeData` must already be set.
	/// </summary>
	private void SetCurrentItemInfo (ItemData data, EquipAttList currentItemAttList, EquipAttList equipedItemAttList, int currentScore, int equippedScore)
	{
		this._currentName.Text = LanguageTextManager.GetString(data._displayName);
        EquipAttList attList = currentItemAttList;

        this._currentForgeDesc.Text = GenerateForgeText(attList, data._level);
		this._currentLevel.Text = string.Empty;
		int sellPrice = (int)((currentScore * data._sellPrice));
		// A nonzero hard-currency cost takes precedence and is shown with "# "; otherwise the
		// soft-currency cost is shown with "@ ".
		if (_storeData.BuyCost.HardCurrency > 0)
			this._currentSellPrice.Text = "# " + _storeData.BuyCost.HardCurrency.ToString();
		else
			this._currentSellPrice.Text = "@ " + _storeData.BuyCost.SoftCurrency.ToString();
        // Entry 0 of `_equipAttributes` is the base value, physical damage or resist as
        // `GetAttList` builds it. An empty list would throw here.
        this._currentBaseValue.Text = ((int)attList._equipAttributes[0].HitValues).ToString();
        this._currentScore.Text = currentScore.ToString();
        FillAttList(_currentAttributeText, attList);
		SetIcon(_currentIconAnchor, data);

		// A score of 120 against an equipped 100 shows "120U" in the advance color, and 80 shows
		// "80D" in the low color. Equal scores get no suffix and a fixed tan color.
		if(currentScore > equippedScore) {
			this._currentScore.Text += "U";
			this._currentScore.Color = _valueAdvanceColor;
		} else if (currentScore < equippedScore) {
			this._currentScore.Text += "D";
			this._currentScore.Color = _valueLowColor;
		} else {
			this._currentScore.Color = new Color(213.0f/255.0f, 197.0f/255.0f, 153.0f/255.0f);
		}

		if(_isWeapon) {
			this._currentAttackIcon.Hide(false);
			this._currentDefenceIcon.Hide(true);
		} else {
            // For armor, the forge text set above is replaced by the armor attribute string.
            this._currentForgeDesc.Text = StringUtils.GetArmorAttributeStr(attList);
            this._currentAttackIcon.Hide(true);
			this._currentDefenceIcon.Hide(false);
		}

        // The attribute title appears only when there is at least one entry beyond the base value.
        if (attList._equipAttributes.Length > 1)
            this._currentAttributeTitle.Text = LanguageTextManager.GetString("IDS_ATTRIBUTE_TITLE");
		else
			this._currentAttributeTitle.Text = string.Empty;
	}

	/// <summary>
	/// Inventory variant: everything is read from the owned item's inventory entry. Its sell price
	/// is score times `_sellPrice`, cast to int; for example, a score of 50 and `_sellPrice` 2 give
	/// "@ 100".
	/// </summary>
	private void SetCurrentItemInfo (ItemData data, ItemInfo info, EquipAttList equipedItemAttList, int equippedScore)
	{
		this._currentName.Text = LanguageTextManager.GetString(data._displayName);
		ItemInventory currentItemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(info);
        EquipAttList attList = currentItemInventory.EquipAttList;

        this._currentForgeDesc.Text = GenerateForgeText(attList, data._level);
		this._currentLevel.Text = string.Empty;
		int sellPrice = (int)((currentItemInventory.GetScore() * data._sellPrice));
		this._currentSellPrice.Text = "@ " + sellPrice.ToString();
		int currentScore = currentItemInventory.GetScore();
        this._currentBaseValue.Text = ((int)attList._equipAttributes[0].HitValues).ToString();
        this._currentScore.Text = currentScore.ToString();
        FillAttList(_currentAttributeText, attList);
		SetIcon(_currentIconAnchor, data);

		if(currentScore > equippedScore) {
			this._currentScore.Text += "U";
			this._currentScore.Color = _valueAdvanceColor;
		} else if (currentScore < equippedScore) {
			this._currentScore.Text += "D";
			this._currentScore.Color = _valueLowColor;
		} else {
			this._currentScore.Color = new Color(213.0f/255.0f, 197.0f/255.0f, 153.0f/255.0f);
		}

		if(_isWeapon) {
			this._currentAttackIcon.Hide(false);
			this._currentDefenceIcon.Hide(true);
		} else {
            this._currentForgeDesc.Text = StringUtils.GetArmorAttributeStr(attList);
            this._currentAttackIcon.Hide(true);
			this._currentDefenceIcon.Hide(false);
		}

        if (attList._equipAttributes.Length > 1)
            this._currentAttributeTitle.Text = LanguageTextManager.GetString("IDS_ATTRIBUTE_TITLE");
		else
			this._currentAttributeTitle.Text = string.Empty;
	}

	/// <summary>
	/// Fills the equipped column the same way but without comparison coloring. Its icon choice
	/// follows the candidate's `_isWeapon`, not a type read from this item.
	/// </summary>
	private void SetEquippedItemInfo (ItemData data, ItemInfo info)
	{
		this._equippedName.Text = LanguageTextManager.GetString(data._displayName);
		ItemInventory equippedItemInventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(info);
        EquipAttList attList = equippedItemInventory.EquipAttList;

        this._equippedForgeDesc.Text = GenerateForgeText(attList, data._level);
		this._equippedLevel.Text = string.Empty;
		int sellPrice = (int)((equippedItemInventory.GetScore() * data._sellPrice));
		this._equippedSellPrice.Text = "@ " + sellPrice.ToString();
        this._equippedBaseValue.Text = ((int)attList._equipAttributes[0].HitValues).ToString();
        this._equippedScore.Text = equippedItemInventory.GetScore().ToString();
        FillAttList(_equippedAttributeText, attList);
		SetIcon(_equippedIconAnchor, data);

		if(_isWeapon) {
			this._equippedAttackIcon.Hide(false);
			this._equippedDefenceIcon.Hide(true);
		} else {
            this._equippedForgeDesc.Text = StringUtils.GetArmorAttributeStr(attList);
			this._equippedAttackIcon.Hide(true);
			this._equippedDefenceIcon.Hide(false);
		}

        if (attList._equipAttributes.Length > 1)
            this._equippedAttributeTitle.Text = LanguageTextManager.GetString("IDS_ATTRIBUTE_TITLE");
		else
			this._equippedAttributeTitle.Text = string.Empty;
	}

	/// <summary>
	/// Index 0 is skipped because the base value is shown separately, so attribute i lands in slot
	/// i-1. Values of zero or less are skipped, but the index still advances, which leaves their
	/// slot blank. For example, [base, 0, 5] leaves slot 0 empty and fills slot 1. `des` needs at
	/// least as many slots as the attribute count minus one.
	/// </summary>
	private void FillAttList (SpriteText[] des, EquipAttList res)
	{
	        this.ClearAttList(des);
	        int index = 0;
	        foreach (EquipAttributes attr in res._equipAttributes) {
	                if (index != 0) {
	                        if ((int)attr.HitValues <= 0)
	                                continue;
	                        string attrType = CraftManager.ReverseParseAttribute(attr.HitParames);
	                        string attrNameId = string.Empty;
	                        if (_isWeapon) {
	                                attrNameId = CraftManager.GetWeaponAttName(attrType);
	                        } else {
	                                attrNameId = CraftManager.GetArmorAttName(attrType);
	                        }
	                        
	                        // The localized string is a format pattern that receives the truncated
	                        // integer value.
	                        des[index - 1].Text = string.Format (LanguageTextManager.GetString(attrNameId),
	                                                             (int)attr.HitValues);
                            // Nature attributes and forged attributes get different colors, so the
                            // player can tell them apart.
                            if (attr.IsNature)
                            {
                                des[index - 1].Color = _natureAttColor;
	                        }
	                        else
	                        {
                                des[index - 1].Color = _forgeAttColor;
	                        }
	                }

	                index++;
	        }
	}

	private string GenerateForgeText (EquipAttList list, int itemLevel)
	{
		return StringUtils.GetEquipmentForgeStr(itemLevel, list);
	}

	/// <summary>
	/// Every slot is blanked first so lines from a previously shown item do not linger in slots
	/// this item leaves empty.
	/// </summary>
	private void ClearAttList (SpriteText[] list)
	{
		foreach (SpriteText des in list) {
			des.Text = string.Empty;
		}
	}

	/// <summary>
	/// Clearing the fields makes a later `Equip` skip the equip call and makes `BuyAndEquip` return
	/// at once, until `ShowDetail` runs again.
	/// </summary>
	public void Hide ()
	{
		_storeData = null;
		this._itemData = null;
		_itemInfo = null;
        _panel.Dismiss();
        // Ads are turned off while a tutorial UI is active and turned back on otherwise.
        if (TutorialManager.Instance.IsTutorialUI)
        {
            PluginManager.Instance.ShowAd(false);
        }
        else
        {
            PluginManager.Instance.ShowAd(true);
        }
	}

	/// <summary>
	/// Replaces the anchor's icon and mask children. The names "icon" and "mask" are how the next
	/// call finds what to remove.
	/// </summary>
	private void SetIcon (Transform anchor, ItemData data)
	{
		if(null != anchor.FindChild("icon")) {
			// `Destroy` is deferred to the end of the frame, so the old and new children briefly
			// coexist under the anchor.
			GameObject.Destroy(anchor.FindChild ("icon").gameObject);
		}

		if(null != anchor.FindChild("mask")) {
			GameObject.Destroy(anchor.FindChild ("mask").gameObject);
		}
		
		GameObject prefab = data.PicPrefab;
		GameObject icon = Instantiate(prefab) as GameObject;
		icon.transform.parent = anchor;
        icon.name = "icon";
		
		//reset for item model's position
		icon.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);

		GameObject maskprefab = data.MaskPrefab;
		GameObject mask = Instantiate(maskprefab) as GameObject;
		mask.transform.parent = anchor;
        mask.name = "mask";
		
		//reset for item model's position
		mask.transform.localPosition = new Vector3(0.0f,0.0f, -0.1f);
		mask.GetComponent<PackedSprite>().Color = data._maskColor;

	}

    /// <summary>
    /// Sums each attribute's `HitValues` times the per-attribute weight from `CraftManager` at the
    /// item's level, then truncates. For example, values 10 and 3 with weights 2 and 5 give 35.
    /// Types other than armor and weapon score 0.
    /// </summary>
    private int GetStoreItemScore(EquipAttList attList, ItemData data)
    {
        float score = 0;
        if (ItemData.GetItemType(data) == ItemData.ItemType.Armor)
        {
            foreach (EquipAttributes attr in attList._equipAttributes)
            {
                score += attr.HitValues * CraftManager.GetArmorAttValue(attr.HitParames, data._level);
            }
        }
        else if (ItemData.GetItemType(data) == ItemData.ItemType.Weapon)
        {
            foreach (EquipAttributes attr in attList._equipAttributes)
            {
                score += attr.HitValues * CraftManager.GetWeaponAttValue(attr.HitParames, data._level);
            }
        }
        return (int)score;
    }

	/// <summary>
	/// The equip call happens only when an item is stored. The player preview, store values and
	/// inventory views are refreshed and the panel hidden either way.
	/// </summary>
	public void Equip ()
	{
		if(null != _itemData) {
			ItemData.ItemType type = ItemData.GetItemType(_itemData);
			switch (type) {
				case ItemData.ItemType.Weapon:
				GameManager.Instance.PlayerProfile.EquipItem(_itemData, _itemInfo);
				break;
				case ItemData.ItemType.Armor:
                GameManager.Instance.PlayerProfile.EquipItem(_itemData, _itemInfo);
				break;
			}
            SoundManager.Instance.PlaySoundEffect("ui_equip");
		}

        /// update palyerlimple equiplist
        PlayerSimple.Instance.UpdateEquips();
        StoreUIController.Instance.RefreshBasicValue();
        InventoryController.Instance.RefreshEquipInfo();
        InventoryController.Instance.RefreshButtons();
		Hide();
	}

	/// <summary>
	/// `TryApplyCost` charges the store cost. On success a new item is created with a fresh
	/// `ItemInfo`, added with count 1, equipped, and reported as an analytics event. On failure the
	/// popup matches the currency, using the same hard-currency check as the price label. The panel
	/// is hidden in both cases.
	/// </summary>
	public void BuyAndEquip()
	{
        if (_storeData == null) return;
        if (GameManager.Instance.PlayerProfile.TryApplyCost(
                    _storeData.BuyCost,
                    "Equip " + _currentName.PlainText,
                    "DEBIT_IN_APP_PURCHASE",
                    "Equip " + _currentName.PlainText))
        {
            // The compare flag is cleared only on a successful purchase; `HomeUIController` sets
            // it when the panel opens.
            HomeUIController.Instance.isShowingCompre = false;

			//add item to inventory
            ItemData data = GameManager.Instance.ItemDatabase[_storeData._items[0].ItemID];
            ItemInfo info = GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
			// The granted item gets its minimum attribute values from `GetAttList`, not the
			// attribute list that was passed to `ShowDetail` for display.
			EquipAttList list = GetAttList(data);
            GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(data, info, list, 1);

			if(null != data) {
				ItemData.ItemType type = ItemData.GetItemType(data);
				switch (type) {
					case ItemData.ItemType.Weapon:
						GameManager.Instance.PlayerProfile.EquipItem(data, info);
					break;
					case ItemData.ItemType.Armor:
						GameManager.Instance.PlayerProfile.EquipItem(data, info);
					break;
				}
                SoundManager.Instance.PlaySoundEffect("ui_equip");
			}

            /// update palyerlimple equiplist
            PlayerSimple.Instance.UpdateEquips();
            StoreUIController.Instance.RefreshBasicValue();

            int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
            FlurryManager.Instance.SendEvent_SendEvent_HcConsumeBuyRecommendWeapon(
                playerLevel,
                data._nameId);
        }
        else
        {
            if (_storeData.BuyCost.HardCurrency > 0)
                PopupManager.Instance.ShowHcNotEnough();
            else
                PopupManager.Instance.ShowScNotEnough();
        }
		Hide ();
	}

	/// <summary>
	/// Builds the attribute list in the order the display relies on. The base entry comes first:
	/// the minimum attack for weapons or the minimum defense for armor. Up to three extra
	/// attributes follow, each at its minimum value.
	/// </summary>
	private EquipAttList GetAttList(ItemData data)
	{
		EquipAttList result = ScriptableObject.CreateInstance<EquipAttList>();
		switch (ItemData.GetItemType(data)) {
			case ItemData.ItemType.Weapon:
				WeaponData weapon = data as WeaponData;
				int damage = weapon._basicAttMin;
                result.AddParam(EW_HIT_PARAMS.PHYSICAL_DAMAGE, (float)damage, true);

				// An id that is null or "0" marks an empty attribute slot, and that slot is not
				// added.
				if(null != weapon._attrId1 && "0" != weapon._attrId1) {
					EW_HIT_PARAMS tmpPara = CraftManager.ParseAttribute(weapon._attrId1);
                    result.AddParam(tmpPara, (float)weapon._attrMin1, true);
				}

				if(null != weapon._attrId2 && "0" != weapon._attrId2) {
					EW_HIT_PARAMS tmpPara = CraftManager.ParseAttribute(weapon._attrId2);
                    result.AddParam(tmpPara, (float)weapon._attrMin2, true);
				}

				if(null != weapon._attrId3 && "0" != weapon._attrId3) {
					EW_HIT_PARAMS tmpPara = CraftManager.ParseAttribute(weapon._attrId3);
                    result.AddParam(tmpPara, (float)weapon._attrMin3, true);
				}
				break;
			case ItemData.ItemType.Armor:
				ArmorData armor = data as ArmorData;
				int def = armor._basicDefMin;
                result.AddParam(EW_HIT_PARAMS.PHYSICAL_RESIST, (float)def, true);
				
				if(null != armor._attrId1 && "0" != armor._attrId1) {
					EW_HIT_PARAMS tmpPara = CraftManager.ParseAttribute(armor._attrId1);
                    result.AddParam(tmpPara, (float)armor._attrMin1, true);
				}

				if(null != armor._attrId2 && "0" != armor._attrId2) {
					EW_HIT_PARAMS tmpPara = CraftManager.ParseAttribute(armor._attrId2);
                    result.AddParam(tmpPara, (float)armor._attrMin2, true);
				}

				if(null != armor._attrId3 && "0" != armor._attrId3) {
					EW_HIT_PARAMS tmpPara = CraftManager.ParseAttribute(armor._attrId3);
                    result.AddParam(tmpPara, (float)armor._attrMin3, true);
				}
				break;
		}
		// For any type other than weapon or armor, the list comes back empty.
		return result;
	}
}
