/*
 * Renders one store card for a StoreData entry and carries out its purchase. FillData stores the
 * entry, sorts it into weapon, armor, element, drug, pack or bank (in-app purchase), and looks up
 * the first item's ItemData and attribute list. SetupStoreCard then fills the shared widgets, the
 * type-specific widgets, the score comparison, the sale pricing and the time-limit banner, in that
 * order. Sale and visibility windows are kept in fields that two coroutines, started by name,
 * count down once a second, and OnEnable restarts them. Buy, ShowDetail, OnTap and OnSelect all
 * read the state FillData leaves, so FillData must run before any of them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoreCardBoxController : MonoBehaviour 
{
    public SpriteText _itemName;
    public SpriteText _itemScore;
    public SpriteText _itemBasicValue;
    public UIButton _detailButton;
    public SpriteText _sellPrice;
    public Transform _itemIconAnchor;
    public SpriteBase _locked;
    public SpriteText _lockText;
    public SpriteBase _attIcon;
    public SpriteBase _defIcon;
    public SpriteText _itemCount;
    public SpriteText _itemUsageDes;	
    public SpriteBase _featuredBar;
    public SpriteText _featuredText;
    public UIButton _buyButton;
	/// <summary>
	/// Shows the localized own label followed by _ownCount. SetupCommon clears it on every fill,
	/// and only the drug and element setups fill it again.
	/// </summary>
	public SpriteText _ownCountText;
	public SpriteText _attributeCountText;
	
	
	/// <summary>
	/// Shown by SetupTimeLimit while a sale window or a visibility window applies.
	/// _timeLimitTextTime holds the remaining time, and the countdown coroutines rewrite it each
	/// second.
	/// </summary>
	public SpriteBase _timeLimitBg;
	public SpriteText _timeLimitTextLimit;
	public SpriteText _timeLimitTextTime;	
	
	public SpriteBase _onSaleBg;	
	public SpriteText _onSaleNumberText;
	public SpriteText _onSaleText;
	public SpriteText _onSaleOldPriceText;
	
	public SpriteBase _newBg;
	public SpriteText _newText;
	
	/// <summary>
	/// Anchors for up to three pack icons. SetupCommon searches them for children named
	/// bundleIcon1, bundleMark, bundleIcon2 and bundleIcon3, so SetupPack must keep creating
	/// objects under exactly those names or old icons will pile up.
	/// </summary>
	public Transform _itemPackIconAnchorOne;
	public Transform _itemPackIconAnchorTwo;
	public Transform _itemPackIconAnchorThree;
	
	/// <summary>
	/// Uniform scales SetupPack applies to the pack icons on each anchor. The first scale also
	/// sizes the weapon mask placed under the first icon.
	/// </summary>
	public float _itemPackOneScale = 0.7f;
	public float _itemPackTwoScale = 0.6f;
	public float _itemPackThreeScale = 0.6f;
	
	public SpriteText _itemPackCountTextOne;
	public SpriteText _itemPackCountTextTwo;
	public SpriteText _itemPackCountTextThree;
	
	/// <summary>
	/// Amount granted by a bank card, built with string.Format from a localized template.
	/// SetupCommon empties it, so non-bank cards show nothing here.
	/// </summary>
	public SpriteText _iapCountText;
	
	/// <summary>
	/// Markup strings placed before the number in price texts. The regular price, the struck old
	/// price and the discounted price each use their own tag. Where a currency marker is used, the
	/// tag comes after it.
	/// </summary>
	public string _priceColorTag;
	public string _oldPriceColorTag;
	public string _onSalePriceColorTag;
	
	/// <summary>
	/// Indexed by the weapon or armor _rareColor minus one. Rare colour 1 therefore picks element
	/// 0, and every rare colour in the data must fall between 1 and the array length.
	/// </summary>
	public Color[] _rareColors;
	
	/// <summary>
	/// SetupCommon restores this colour on each fill, so a reused card does not keep the rarity
	/// colour of the item it showed before.
	/// </summary>
	public Color _itemNameDefaultColor;
	
	public Animation _hightLightAnimation;
	public SpriteBase _highlight;
	
	/// <summary>
	/// Backing flag for Selected, which Update and RefreshHighlight read directly. Set the property
	/// instead of this field so the highlight sprite and its animation stay in step.
	/// </summary>
	private bool _selected = false;
    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            RefreshHighlight();
        }
    }

	/// <summary>
	/// Entry last passed to FillData. It is null until then, and every setup path, Buy and
	/// ShowDetail read it.
	/// </summary>
	private StoreData _storeData;
	public StoreData StoreData
	{
		get { return _storeData; }
	}
	
	/// <summary>
	/// ItemData of the first entry in _storeData.Items. For a pack this is the first bundled item,
	/// and SetupPack uses its mask prefab and mask colour.
	/// </summary>
	private ItemData _itemData;

    /// <summary>
    /// Built by GetAttList for _itemData. It is an empty list for anything other than a weapon or
    /// armor, and it feeds the score, the attribute text and the detail view.
    /// </summary>
    private EquipAttList _attList;
	
	
	/// <summary>
	/// Category chosen by GetStoreItemType. It picks the setup branch, the pricing branch in
	/// SetupSaleInfo and the purchase path in Buy.
	/// </summary>
	private EW_STORE_ITEM_TYPE _type;
	
	/// <summary>
	/// Amount of this item the player holds, set by SetupDrug, SetupElement and RefreshOwnCount.
	/// Buy checks it against the hp potion cap, so it only holds a current value on drug and
	/// element cards.
	/// </summary>
	private int _ownCount;
	
	
	private bool _isNew;
	
	/// <summary>
	/// _isSaleOff is true when SetupSaleInfo found the sale in effect, and Buy reads it to charge
	/// the sale cost. _isSaleOffLimit additionally means the sale has a start and end time that
	/// CountDownSaleOffLimit tracks.
	/// </summary>
	private bool _isSaleOff;
	private bool _isSaleOffLimit;
	private DateTime _saleStartTime;
	private DateTime _saleEndTime;
	
	
	/// <summary>
	/// SetupCommon sets this when the entry's visible start time is not the string "0". While it is
	/// set, OnEnable restarts CountDownVisibleLimit and SetupTimeLimit keeps the banner shown.
	/// </summary>
	private bool _isVisibleLimit;
	private DateTime _visibleStartTime;
	private DateTime _visibleEndTime;
	
	
	/// <summary>
	/// Goes through the Selected property, not the field, so the highlight starts hidden and its
	/// animation stopped.
	/// </summary>
	void Start()
	{
		_buyButton.Text = LanguageTextManager.GetString("IDS_BUTTON_BUY");
        Selected = false;
	}
	
	/// <summary>
	/// Unity does not keep coroutines running on an inactive object. Stopping them here and
	/// checking the limit flags in OnEnable lets a card that is turned off and on again resume its
	/// countdowns.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
	}
	
	
	void OnEnable()
	{
		if (_isVisibleLimit)
		{
			StartCoroutine("CountDownVisibleLimit");
		}
		
		if (_isSaleOffLimit)
		{
			// Coroutines started with a string name can only be stopped by that same name.
			// Stopping first keeps a single sale countdown running.
			StopCoroutine("CountDownSaleOffLimit");
			StartCoroutine("CountDownSaleOffLimit");
		}
	}
	
	/// <summary>
	/// Order matters here. _storeData must be set before GetStoreItemType runs, because that method
	/// reads the field rather than its parameter for the item lookup. Items needs at least one
	/// entry, and its ItemID must be a key in the item database.
	/// </summary>
	public void FillData(StoreData data)
	{
		// general info
		_storeData = data;
		_type = GetStoreItemType(data);
		_itemData = GameManager.Instance.ItemDatabase[_storeData.Items[0].ItemID];
		_attList = GetAttList(_itemData);
		
		SetupStoreCard();
	}
	
	private void SetAttributeCount()
	{
	    if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_WEAPON || _type == EW_STORE_ITEM_TYPE.STORE_ITEM_ARMOR)
	    {
	        string attribute = LanguageTextManager.GetString("IDS_ATTRIBUTE_COUNT");
	        int attCount = _attList.GetAttCount();
	        if (attCount > 0)
	        {
	            // Weapons and armor with at least one attribute get "# ". Every other case,
	            // including every non-equipment type, gets an empty text.
	            _attributeCountText.Text = "# ";
	        }
	        else
	        {
	            _attributeCountText.Text = string.Empty;
	        }
	    }
	    else _attributeCountText.Text = string.Empty;
	}
	
	/// <summary>
	/// Writes the remaining visible time once a second until the current time passes
	/// _visibleEndTime, then asks StoreUIController to remove this card. If the end time has
	/// already passed, the loop never runs and removal happens inside the StartCoroutine call
	/// itself, which is during FillData. The start time is not checked.
	/// </summary>
	IEnumerator CountDownVisibleLimit()
	{
	    while (DateTime.Now.CompareTo(_visibleEndTime) <= 0)
	    {		
		    TimeSpan span = _visibleEndTime.Subtract(DateTime.Now);
		    _timeLimitTextTime.Text = TimeUtils.GetTimeString(span);
		    yield return new WaitForSeconds(1);
	    }
	    StoreUIController.Instance.RemoveItem(this);
	}

	
	/// <summary>
	/// Loops only while the sampled time lies inside the sale window, writing the remaining time
	/// each tick.
	/// </summary>
	IEnumerator CountDownSaleOffLimit()
	{	    
	    DateTime dtNow = DateTime.Now;
	    
	    while (dtNow.CompareTo(_saleEndTime) <= 0 && dtNow.CompareTo(_saleStartTime) >= 0)
	    {
		    dtNow = DateTime.Now;
		    TimeSpan span = _saleEndTime.Subtract(dtNow);
		    _timeLimitTextTime.Text = TimeUtils.GetTimeString(span);
		    yield return new WaitForSeconds(1);
	    }	
	    
	    // After the window closes, SetupSaleInfo finds the sale no longer active and restores
	    // regular pricing. SetupTimeLimit then hides the banner unless a visibility limit still
	    // applies.
	    SetupSaleInfo();
	    SetupTimeLimit();
	}

    /// <summary>
    /// Each step overwrites parts of the one before, so the order is needed. SetupCommon writes the
    /// default price and resets shared widgets. The type branch fills type fields. SetBasicValue
    /// replaces the score text set by SetupWeapon or SetupArmor. SetupSaleInfo replaces the price.
    /// SetupTimeLimit comes last because it reads the limit flags set by SetupCommon and
    /// SetupSaleInfo.
    /// </summary>
    void SetupStoreCard()
    {
		SetupCommon();

        // A type left as STORE_ITEM_NONE matches no case, so only the common, score, sale and
        // time-limit steps run.
        switch (_type)
        {
            case EW_STORE_ITEM_TYPE.STORE_ITEM_WEAPON:
                SetupWeapon();
                break;
            case EW_STORE_ITEM_TYPE.STORE_ITEM_ARMOR:
                SetupArmor();
                break;
            case EW_STORE_ITEM_TYPE.STORE_ITEM_ELEMENT:
                SetupElement();
                break;
            case EW_STORE_ITEM_TYPE.STORE_ITEM_DRUG:
                SetupDrug();
                break;
            case EW_STORE_ITEM_TYPE.STORE_ITEM_PACK:
				SetupPack();
                break;
            case EW_STORE_ITEM_TYPE.STORE_ITEM_BANK:
				SetupBank();
                break;
        }		
		
		// set basic value
		SetBasicValue();
		
		// sale info
		SetupSaleInfo();
		
		// time limit
		SetupTimeLimit();
    }
	
	
	// sale info
	void SetupSaleInfo()
	{
		DateTime now = DateTime.Now;

		// Cleared on every call. Only a sale inside its window sets it again, which lets
		// SetupTimeLimit hide the banner once the window is over.
		_isSaleOffLimit = false;

		bool onsale = false;
		// A sale needs _saleOff above a tiny epsilon, so a stored zero counts as no sale. It also
		// needs either no window, or the current time inside the parsed window, with both ends
		// included.
		if (_storeData._saleOff >= 0.00001f)
		{
			// If either time string is "0", the window is ignored and the sale runs with no time
			// limit.
			if (_storeData._saleStartTime != "0" && _storeData._saleEndTime != "0")
			{
				_saleStartTime = TimeUtils.ConvertFromStringWithSplit(_storeData._saleStartTime, ",");
				_saleEndTime = TimeUtils.ConvertFromStringWithSplit(_storeData._saleEndTime, ",");
				if (now.CompareTo(_saleStartTime) >= 0 && now.CompareTo(_saleEndTime) <= 0)
				{
				    onsale = true;
					_isSaleOffLimit = true;
				}
			}
			else
			{
				onsale = true;
			}
		}
		
		// start coroutine if there is time limit
		if (_isSaleOffLimit)
		{
			StopCoroutine("CountDownSaleOffLimit");
			StartCoroutine("CountDownSaleOffLimit");
		}
		
		if (onsale)
		{
			// sale status
			_isSaleOff = true;
			_onSaleBg.Hide(false);
			// The small addition protects against float error before truncation. For example,
			// _saleOff 0.3 gives 0.3001 × 100 = 30.01, which becomes "30%" instead of risking 29.
			_onSaleNumberText.Text = ((int)((_storeData._saleOff + 0.0001f) * 100)).ToString() + "%";
			
			if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_BANK)
			{
				_onSaleText.Text = LanguageTextManager.GetString("IDS_IAP_SELL_BONUS");
			}
			else
			{
				_onSaleText.Text = LanguageTextManager.GetString("IDS_SALE_OFF");
			}
			
			// old price
			if (_type != EW_STORE_ITEM_TYPE.STORE_ITEM_BANK)
			{
				// The old price is the regular BuyCost: hard currency (prefix "# ") when any is
				// set, otherwise soft currency (prefix "@ ").
				if (_storeData.BuyCost.HardCurrency > 0)
				{
					_onSaleOldPriceText.Text = "# " + _oldPriceColorTag + StringUtils.GetSplitNumberString(_storeData.BuyCost.HardCurrency);
				}
				else
				{
					_onSaleOldPriceText.Text = "@ " + _oldPriceColorTag + StringUtils.GetSplitNumberString(_storeData.BuyCost.SoftCurrency);
				}
				
				// The hp potion shows its level-based price as the old price, in place of the
				// stored cost.
				if (_itemData != null && _itemData._nameId == "potion_hp")
				{
					int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
					int hpPotionPrice = PotionManager.Instance.GetHpPotionPrice(playerLevel);
					_onSaleOldPriceText.Text = "@ " + _oldPriceColorTag + StringUtils.GetSplitNumberString(hpPotionPrice);					
				}
			}
			else
			{
				_onSaleOldPriceText.Text = string.Empty;
			}
			
			// new price
			Cost saleCost = _storeData._saleOffBuyCost;
			if (_type != EW_STORE_ITEM_TYPE.STORE_ITEM_BANK)
			{
				// Same rule as the regular price. Empty when both parts are zero, hard currency
				// when positive, otherwise soft currency.
				if (saleCost.HardCurrency == 0 && saleCost.SoftCurrency == 0)
				{
					_sellPrice.Text = string.Empty;
				}
				else if (saleCost.HardCurrency > 0)
				{
					_sellPrice.Text = "# " + _onSalePriceColorTag + StringUtils.GetSplitNumberString(saleCost.HardCurrency);
				}
				else if (saleCost.SoftCurrency > 0)
				{
					_sellPrice.Text = "@ " + _onSalePriceColorTag + StringUtils.GetSplitNumberString(saleCost.SoftCurrency);
				}
			}
			else
			{
				// A bank card shows the bonus amount instead of a price. The template comes from
				// the regular IapCost and is filled with the sale IapCost's combined count. When
				// IapCost has no positive count, the template stays empty and so does the text.
				string tag = string.Empty;
				if (_storeData.IapCost._hcCount > 0)
				{
					tag = LanguageTextManager.GetString("IDS_NAME_CREDITS");
				}
				else if (_storeData.IapCost._scCount > 0)
				{
					tag = LanguageTextManager.GetString("IDS_NAME_COINS");
				}
				
				int totalCount = _storeData.SaleOffIapCost._hcCount + _storeData.SaleOffIapCost._scCount;
				string countStr = StringUtils.GetSplitNumberString(totalCount);
				_iapCountText.Text = string.Format(tag, countStr);
								
				// Unlike the regular branch, which leaves SetupBank's store price in place, a bank
				// card on sale shows no price text.
				_sellPrice.Text = string.Empty;
			}
			
			if (_itemData != null && _itemData._nameId == "potion_hp")
			{
				// hack for hp potion
				int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
				int hpPotionPrice = PotionManager.Instance.GetHpPotionPrice(playerLevel);
				// Rounds the discounted potion price to the nearest whole number. A level price of
				// 135 with _saleOff 0.7 gives 94.5 + 0.5 = 95. Buy uses the same formula, so the
				// charge matches this text.
				int newHpPrice = (int)(hpPotionPrice * _storeData._saleOff + 0.5f);
				_sellPrice.Text = "@ " + _onSalePriceColorTag + StringUtils.GetSplitNumberString(newHpPrice);					
			}
		}
		else
		{
			// normal status
			_isSaleOff = false;
			
			_onSaleBg.Hide(true);
			_onSaleNumberText.Text = string.Empty;
			_onSaleText.Text = string.Empty;
			
			_onSaleOldPriceText.Text = string.Empty;
			
			Cost normalCost = _storeData.BuyCost;
			// Bank cards skip the price here, so the store price SetupBank wrote stays in
			// _sellPrice.
			if (_type != EW_STORE_ITEM_TYPE.STORE_ITEM_BANK)
			{
				if (normalCost.HardCurrency == 0 && normalCost.SoftCurrency == 0)
				{
					_sellPrice.Text = string.Empty;
				}
				else if (normalCost.HardCurrency > 0)
				{
					_sellPrice.Text = "# " + _priceColorTag + StringUtils.GetSplitNumberString(normalCost.HardCurrency);
				}
				else if (normalCost.SoftCurrency > 0)
				{
					_sellPrice.Text = "@ " + _priceColorTag + StringUtils.GetSplitNumberString(normalCost.SoftCurrency);
				}
			}
			else
			{
				string tag = string.Empty;
				if (_storeData.IapCost._hcCount > 0)
				{
					tag = LanguageTextManager.GetString("IDS_NAME_CREDITS");
				}
				else if (_storeData.IapCost._scCount > 0)
				{
					tag = LanguageTextManager.GetString("IDS_NAME_COINS");
				}
				
				int totalCount = _storeData.IapCost._hcCount + _storeData.IapCost._scCount;
				string countStr = StringUtils.GetSplitNumberString(totalCount);
				_iapCountText.Text = string.Format(tag, countStr);
			}
		
			// Replaces whatever the cost branch wrote with the potion's price for the player's
			// current level.
			if (_itemData != null && _itemData._nameId == "potion_hp")
			{
				// hack for hp potion
				int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
				int hpPotionPrice = PotionManager.Instance.GetHpPotionPrice(playerLevel);
				_sellPrice.Text = "@ " + _priceColorTag + StringUtils.GetSplitNumberString(hpPotionPrice);					
			}		
		}
	}
	
	
	// time limit
	void SetupTimeLimit()
	{
		// The else branch calls StopAllCoroutines, which ends both countdowns. This happens only
		// when neither limit applies. When reached from CountDownSaleOffLimit, it also ends that
		// coroutine.
		if (_isSaleOffLimit || _isVisibleLimit)
		{
			_timeLimitBg.Hide(false);
			_timeLimitTextLimit.Text = LanguageTextManager.GetString("IDS_LIMIT");
		}
		else
		{
			StopAllCoroutines();
			_timeLimitBg.Hide(true);
			_timeLimitTextLimit.Text = string.Empty;
			_timeLimitTextTime.Text = string.Empty;			
		}
	}
	
	// setup store card info, all type
    void SetupCommon()
    {
		// _displayName is used as a localization key, not as text to show.
		_itemName.Text = LanguageTextManager.GetString(_storeData._displayName);
        _itemName.Color = _itemNameDefaultColor;
		
		_iapCountText.Text = string.Empty;
		
		// Default price with the same hard-then-soft rule. SetupSaleInfo always rewrites it later,
		// and SetupDrug and SetupBank may rewrite it first.
		Cost buycost = _storeData.BuyCost;
		if (buycost.HardCurrency == 0 && buycost.SoftCurrency == 0)
		{
			_sellPrice.Text = string.Empty;
		}
		else if (buycost.HardCurrency > 0)
		{
			_sellPrice.Text = "# " + _priceColorTag + StringUtils.GetSplitNumberString(buycost.HardCurrency);
		}
		else if (buycost.SoftCurrency > 0)
		{
			_sellPrice.Text = "@ " + _priceColorTag + StringUtils.GetSplitNumberString(buycost.SoftCurrency);
		}			
		
		// clear pre pic objects  
		Transform iconTransform = _itemIconAnchor.Find("icon");
		// Each leftover child is detached before Destroy. Destroy takes effect later in the frame,
		// and without detaching, Find could still return the old child.
		if (null != iconTransform)
		{
			iconTransform.parent = null;
			Destroy(iconTransform.gameObject);
		}
			
	    Transform maskTransform = _itemIconAnchor.Find("mask");
		if (null != maskTransform)
		{
			maskTransform.parent = null;
			Destroy(maskTransform.gameObject);			
		}

	    iconTransform = _itemPackIconAnchorOne.Find("bundleIcon1");
		if (null != iconTransform)
		{
			iconTransform.parent = null;
			Destroy(iconTransform.gameObject);
		}
		
	    iconTransform = _itemPackIconAnchorOne.Find("bundleMark");
		if (null != iconTransform)
		{
			iconTransform.parent = null;
			Destroy(iconTransform.gameObject);
		}
		
		iconTransform = _itemPackIconAnchorTwo.Find("bundleIcon2");
		if (null != iconTransform)
		{
			iconTransform.parent = null;
			Destroy(iconTransform.gameObject);
		}
		
		iconTransform = _itemPackIconAnchorThree.Find("bundleIcon3");
		if (null != iconTransform)
		{
			iconTransform.parent = null;
			Destroy(iconTransform.gameObject);			
		}
	    
		
		
		// instantiate item icon prefab		
		GameObject iconObject = Instantiate(_storeData.StoreIcon) as GameObject;
		// Named "icon" so the cleanup above finds and removes it on the next fill. The mask
		// prefabs use depth -1.1 against this -1.0, keeping the two layers apart.
		iconObject.name = "icon";
		iconObject.transform.parent = _itemIconAnchor;
		iconObject.transform.localPosition = new Vector3(0, 0, -1.0f);

		// featured bar
        if (_storeData.SugestedItem)
        {
            // The featured bar follows the entry's SugestedItem flag.
            _featuredBar.Hide(false);
            _featuredText.Text = LanguageTextManager.GetString("IDS_FEATURED");
        }
        else
        {
            _featuredBar.Hide(true);
            _featuredText.Text = string.Empty;
        }

        _locked.Hide(true);
        _lockText.Text = string.Empty;

        // Buy is bound to the button by method name on every fill. controlIsEnabled is always true
        // after this, which is what OnTap and OnSelect check.
        _buyButton.controlIsEnabled = true;
        _buyButton.scriptWithMethodToInvoke = this;
        _buyButton.methodToInvoke = "Buy";
		
		_ownCountText.Text = string.Empty;

		// Needs _type and _attList, which FillData sets before SetupStoreCard runs.
		SetAttributeCount();
		
		// visible limit
		StopCoroutine("CountDownVisibleLimit");
		// Any countdown for a previously shown entry is stopped first. Only the start string is
		// tested, so a start other than "0" needs an end time that TimeUtils can parse too.
		if (_storeData._visibleStartTime != "0")
		{
			_isVisibleLimit = true;
			_visibleStartTime = TimeUtils.ConvertFromStringWithSplit(_storeData._visibleStartTime, ",");
			_visibleEndTime = TimeUtils.ConvertFromStringWithSplit(_storeData._visibleEndTime, ",");
			// If the end time has already passed, this call removes the card right away.
			StartCoroutine("CountDownVisibleLimit");
		}
		else
		{
			_isVisibleLimit = false;
		}
		
		// new
		if (_storeData._isNew)
		{
			_isNew = true;
			_newBg.Hide(false);
			_newText.Text = LanguageTextManager.GetString("IDS_NEW");
		}
		else
		{
			_isNew = false;
			_newBg.Hide(true);
			_newText.Text = string.Empty;
		}
		
		// item pack count
		_itemPackCountTextOne.Text = string.Empty;
		// Pack count labels start empty. SetupPack sets them only for items with a count above
		// one.
		_itemPackCountTextTwo.Text = string.Empty;
		_itemPackCountTextThree.Text = string.Empty;
    }

	// setup weapon store card info
    void SetupWeapon()
    {
		// mask
		GameObject maskObject = Instantiate(_itemData.MaskPrefab) as GameObject;
		// Named "mask" so SetupCommon removes it on the next fill. It is tinted with the item's
		// mask colour.
		maskObject.name = "mask";
		maskObject.transform.parent = _itemIconAnchor;
		maskObject.transform.localPosition = new Vector3(0, 0, -1.1f);
		maskObject.GetComponent<PackedSprite>().Color = _itemData._maskColor;

        // -------- att/def icon -------- 
        _defIcon.Hide(true);
        _attIcon.Hide(false);

        // -------- score -------- 
        _itemBasicValue.Text = GetStoreItemScore(_attList, _itemData).ToString();
        // The score written just above is later replaced by SetBasicValue with a comparison
        // against the equipped item.
        _itemScore.Text = string.Empty;
        
        _detailButton.controlIsEnabled = true;
        _detailButton.Hide(false);
        _detailButton.scriptWithMethodToInvoke = this;
        _detailButton.methodToInvoke = "ShowDetail";

        // -------- count -------- 
        _itemCount.Text = string.Empty;

        // -------- desc -------- 
        _itemUsageDes.Text = StringUtils.GetEquipmentForgeStr(_itemData, _attList);
		
		// -------- name -------- 
		WeaponData weaponData = (WeaponData)_itemData;
		// This branch runs only when GetItemType reported Weapon, which the cast to WeaponData
		// depends on. _rareColor must be at least 1.
		_itemName.Color = _rareColors[weaponData._rareColor - 1];
    }

	// setup armor store card info
    void SetupArmor()
    {
		// mask
		GameObject maskObject = Instantiate(_itemData.MaskPrefab) as GameObject;
		// Same mask handling as weapons. The armor card differs in showing the defence icon and
		// the armor attribute text.
		maskObject.name = "mask";
		maskObject.transform.parent = _itemIconAnchor;
		maskObject.transform.localPosition = new Vector3(0, 0, -1.1f);
		maskObject.GetComponent<PackedSprite>().Color = _itemData._maskColor;

        // -------- att/def icon -------- 
        _defIcon.Hide(false);
        _attIcon.Hide(true);

        // -------- score -------- 
        _itemBasicValue.Text = GetStoreItemScore(_attList, _itemData).ToString();
        _itemScore.Text = string.Empty;

        _detailButton.controlIsEnabled = true;
        _detailButton.Hide(false);
        _detailButton.scriptWithMethodToInvoke = this;
        _detailButton.methodToInvoke = "ShowDetail";

        // -------- count -------- 
        _itemCount.Text = string.Empty;

        // -------- desc -------- 
        _itemUsageDes.Text = StringUtils.GetArmorAttributeStr(_attList);
		
		// -------- name -------- 
		ArmorData armorData = (ArmorData)_itemData;
		// The cast relies on GetItemType having reported Armor. The rarity index is 1-based, as
		// for weapons.
		_itemName.Color = _rareColors[armorData._rareColor - 1];		
    }

	// setup drug store card info
    void SetupDrug()
    {
		// fix sale price for potion hp
		if (_itemData._nameId == "potion_hp")
		{
			// The hp potion's price depends on player level, so it replaces the stored price.
			// SetupSaleInfo rewrites it again afterwards, using the same level lookup.
			int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
			int hpPotionPrice = PotionManager.Instance.GetHpPotionPrice(playerLevel);		
			_sellPrice.Text = "@ " + _priceColorTag + StringUtils.GetSplitNumberString(hpPotionPrice);			
		}
		
        // -------- att/def icon -------- 
        _defIcon.Hide(true);
        _attIcon.Hide(true);

        // -------- score -------- 
        _itemBasicValue.Text = string.Empty;
        _itemScore.Text = string.Empty;

        _detailButton.controlIsEnabled = false;
        _detailButton.Hide(true);

        // -------- count -------- 
        _itemCount.Text = "x" + _storeData.Items[0].Count.ToString();

        // -------- desc -------- 
        _itemUsageDes.Text = string.Empty;
		
		// -------- own -------- 
		ItemInventory inv = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemData);
		// A missing inventory entry means none owned, so the count shows 0.
		if (inv != null)
		{
			_ownCount = inv.Amount;
		}
		else
		{
			_ownCount = 0;
		}
		_ownCountText.Text = LanguageTextManager.GetString("IDS_OWN") + _ownCount.ToString();		
    }

	// setup element store card info
    void SetupElement()
    {
        // -------- att/def icon -------- 
        _defIcon.Hide(true);
        _attIcon.Hide(true);

        // -------- score -------- 
        _itemBasicValue.Text = string.Empty;
        _itemScore.Text = string.Empty;

        _detailButton.controlIsEnabled = false;
        _detailButton.Hide(true);

        // -------- count -------- 
        _itemCount.Text = "x" + _storeData.Items[0].Count.ToString();

        // -------- desc -------- 
        _itemUsageDes.Text = string.Empty;

        // Cleared, then filled with the own count a few lines below.
        _ownCountText.Text = string.Empty;		
		// own
		ItemInventory inv = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemData);
		if (inv != null)
		{
			_ownCount = inv.Amount;
		}
		else
		{
			_ownCount = 0;
		}
		_ownCountText.Text = LanguageTextManager.GetString("IDS_OWN") + _ownCount.ToString();						
    }

	// setup pack store card info
    void SetupPack()
    {
        // -------- att/def icon -------- 
        _defIcon.Hide(true);
        // Pack cards hide the single-item fields and show up to three icons instead.
        _attIcon.Hide(true);

        // -------- score -------- 
		_itemBasicValue.Text = string.Empty;
        _itemCount.Text = string.Empty;
        _itemUsageDes.Text = string.Empty;
        _itemScore.Text = string.Empty;

        // The detail button opens the pack detail view, as chosen in ShowDetail.
        _detailButton.controlIsEnabled = true;
        _detailButton.Hide(false);
        _detailButton.scriptWithMethodToInvoke = this;
        _detailButton.methodToInvoke = "ShowDetail";
		
		GameObject iconPrefab = null;
		GameObject iconGameObject = null;
		
		
		// item pack icon anchor one
		iconPrefab = GameManager.Instance.ItemDatabase[_storeData.Items[0].ItemID].PicPrefab;
		if (iconPrefab != null)
		{			
			ItemData itemData = GameManager.Instance.ItemDatabase[_storeData.Items[0].ItemID];
			ItemData.ItemType itemType = ItemData.GetItemType(itemData);
			if (itemType == ItemData.ItemType.Weapon)
			{
				GameObject maskObject = Instantiate(_itemData.MaskPrefab) as GameObject;
				maskObject.name = "bundleMark";
				maskObject.transform.parent = _itemPackIconAnchorOne;
				maskObject.transform.localPosition = new Vector3(0, 0, -1.1f);
				maskObject.transform.localScale = new Vector3(_itemPackOneScale, _itemPackOneScale, _itemPackOneScale);
				maskObject.GetComponent<PackedSprite>().Color = _itemData._maskColor;
			}			
			
			iconGameObject = Instantiate(iconPrefab) as GameObject;
			iconGameObject.transform.parent = _itemPackIconAnchorOne;
			iconGameObject.transform.localPosition = new Vector3(0, 0, -1.0f);
			iconGameObject.transform.localScale = new Vector3(_itemPackOneScale, _itemPackOneScale, _itemPackOneScale);
			iconGameObject.name = "bundleIcon1";

 			if (_storeData.Items[0].Count > 1)
			{
				_itemPackCountTextOne.Text = "x" + _storeData.Items[0].Count.ToString();
			}	        			
		}

		// item pack icon anchor two
		iconPrefab = GameManager.Instance.ItemDatabase[_storeData.Items[1].ItemID].PicPrefab;
		// The second slot gets no mask, only the icon and the count label.
		if (iconPrefab != null)
		{
			iconGameObject = Instantiate(iconPrefab) as GameObject;
			iconGameObject.transform.parent = _itemPackIconAnchorTwo;
			iconGameObject.transform.localPosition = new Vector3(0, 0, -1.0f);
			iconGameObject.transform.localScale = new Vector3(_itemPackTwoScale, _itemPackTwoScale, _itemPackTwoScale);
			iconGameObject.name = "bundleIcon2";
			
			if (_storeData.Items[1].Count > 1)
			{
				_itemPackCountTextTwo.Text = "x" + _storeData.Items[1].Count.ToString();
			}
		}

		// item pack icon anchor three
		iconPrefab = _storeData.Items.Length > 2 ? GameManager.Instance.ItemDatabase[_storeData.Items[2].ItemID].PicPrefab : null;
		// Filled only when a third item exists and has a picture prefab.
		if (iconPrefab != null)
		{
			iconGameObject = Instantiate(iconPrefab) as GameObject;
			iconGameObject.transform.parent = _itemPackIconAnchorThree;
			iconGameObject.transform.localPosition = new Vector3(0, 0, -1.0f);
			iconGameObject.transform.localScale = new Vector3(_itemPackThreeScale, _itemPackThreeScale, _itemPackThreeScale);
			iconGameObject.name = "bundleIcon3";			

			if (_storeData.Items[2].Count > 1)
			{
				_itemPackCountTextThree.Text = "x" + _storeData.Items[2].Count.ToString();
			}
		}
    }
	
	
	// setup iap store card info
    void SetupBank()
    {
		// Sets the name again from the same localization key SetupCommon used.
		_itemName.Text = LanguageTextManager.GetString(_storeData._displayName);

		
		// The localized template needs a placeholder for the count. The credits template wins when
		// the hard currency count is positive. If neither count is positive, the template stays
		// empty and the text does too.
		string tag = string.Empty;
		if (_storeData.IapCost._hcCount > 0)
		{
			tag = LanguageTextManager.GetString("IDS_NAME_CREDITS");
		}
		else if (_storeData.IapCost._scCount > 0)
		{
			tag = LanguageTextManager.GetString("IDS_NAME_COINS");
		}
		
		int totalCount = _storeData.IapCost._hcCount + _storeData.IapCost._scCount;
		string countStr = StringUtils.GetSplitNumberString(totalCount);
		_iapCountText.Text = string.Format(tag, countStr);
				
		// The price text comes from IAPManager for the product id, not from BuyCost.
		// RefreshIAPPrice rewrites it the same way on request.
		_sellPrice.Text = _priceColorTag + IAPManager.Instance.GetProductPriceStr(_storeData.IapCost.IapId);


        // -------- att/def icon -------- 
        _defIcon.Hide(true);
        _attIcon.Hide(true);

        // -------- score -------- 
        _itemBasicValue.Text = string.Empty;
        _itemScore.Text = string.Empty;

        _detailButton.controlIsEnabled = false;
        _detailButton.Hide(true);


        // -------- count -------- 
        _itemCount.Text = string.Empty;

        // -------- desc -------- 
        _itemUsageDes.Text = string.Empty;

        _ownCountText.Text = string.Empty;
    }

    /// <summary>
    /// Builds a fresh list for each call, using the base minimum (physical damage for weapons,
    /// physical resist for armor) plus up to three extra attributes. An attribute id that is null
    /// or "0" means the slot is empty. Other item types get an empty list.
    /// </summary>
    private EquipAttList GetAttList(ItemData data)
    {
        EquipAttList attList = ScriptableObject.CreateInstance<EquipAttList>();

        switch (ItemData.GetItemType(data))
        {
            case ItemData.ItemType.Weapon:
                WeaponData weaponData = (WeaponData)data;

                int basicAtt = weaponData._basicAttMin;
                attList.AddParam(EW_HIT_PARAMS.PHYSICAL_DAMAGE, basicAtt, true);

                if (weaponData._attrId1 != null && weaponData._attrId1 != "0")
                {
                    EW_HIT_PARAMS hitParam = CraftManager.ParseAttribute(weaponData._attrId1);
                    int att = weaponData._attrMin1;
                    attList.AddParam(hitParam, att, true);
                }

                if (weaponData._attrId2 != null && weaponData._attrId2 != "0")
                {
                    EW_HIT_PARAMS hitParam = CraftManager.ParseAttribute(weaponData._attrId2);
                    int att = weaponData._attrMin2;
                    attList.AddParam(hitParam, att, true);
                }

                if (weaponData._attrId3 != null && weaponData._attrId3 != "0")
                {
                    EW_HIT_PARAMS hitParam = CraftManager.ParseAttribute(weaponData._attrId3);
                    int att = weaponData._attrMin3;
                    attList.AddParam(hitParam, att, true);
                }

                break;
            case ItemData.ItemType.Armor:
                ArmorData defItemData = (ArmorData)data;

                int basicDef = defItemData._basicDefMin;
                attList.AddParam(EW_HIT_PARAMS.PHYSICAL_RESIST, basicDef, true);

                if (defItemData._attrId1 != null && defItemData._attrId1 != "0")
                {
                    EW_HIT_PARAMS hitParam = CraftManager.ParseAttribute(defItemData._attrId1);
                    int def = defItemData._attrMin1;
                    attList.AddParam(hitParam, def, true);
                }

                if (defItemData._attrId2 != null && defItemData._attrId2 != "0")
                {
                    EW_HIT_PARAMS hitParam = CraftManager.ParseAttribute(defItemData._attrId2);
                    int def = defItemData._attrMin2;
                    attList.AddParam(hitParam, def, true);
                }

                if (defItemData._attrId3 != null && defItemData._attrId3 != "0")
                {
                    EW_HIT_PARAMS hitParam = CraftManager.ParseAttribute(defItemData._attrId3);
                    int def = defItemData._attrMin3;
                    attList.AddParam(hitParam, def, true);
                }

                break;
            default:
                break;
        }

        return attList;
    }

    /// <summary>
    /// Sums each attribute value times its weight at the item's level, then truncates. For example,
    /// values 10 and 5 with weights 2.0 and 1.5 give 27.5, which becomes 27. Items other than
    /// weapons and armor score 0.
    /// </summary>
    private int GetStoreItemScore(EquipAttList attList, ItemData data)
    {
        float totalScore = 0.0f;

        if (ItemData.GetItemType(data) == ItemData.ItemType.Armor)
        {
            foreach (EquipAttributes att in attList._equipAttributes)
            {
                totalScore += att.HitValues * CraftManager.GetArmorAttValue(att.HitParames, data._level);
            }
        }
        else if (ItemData.GetItemType(data) == ItemData.ItemType.Weapon)
        {
            foreach (EquipAttributes att in attList._equipAttributes)
            {
                totalScore += att.HitValues * CraftManager.GetWeaponAttValue(att.HitParames, data._level);
            }
        }

        return (int)totalScore;
    }
	
    /// <summary>
    /// More than one item makes a pack, even if the entry is also marked as in-app purchase.
    /// Otherwise the in-app flag makes a bank card, and the first item's type decides the rest.
    /// Unmatched item types stay STORE_ITEM_NONE.
    /// </summary>
    private EW_STORE_ITEM_TYPE GetStoreItemType(StoreData data)
    {
        EW_STORE_ITEM_TYPE type = EW_STORE_ITEM_TYPE.STORE_ITEM_NONE;

        if (data.Items.Length > 1)
        {
            type = EW_STORE_ITEM_TYPE.STORE_ITEM_PACK;
        }
        else if (data._isIap)
        {
            type = EW_STORE_ITEM_TYPE.STORE_ITEM_BANK;
        }
        else
        {
            // Reads the field, not the parameter, so FillData assigns _storeData before calling
            // this.
            ItemData item = GameManager.Instance.ItemDatabase[_storeData.Items[0].ItemID];
            switch (ItemData.GetItemType(item))
            {
                case ItemData.ItemType.Weapon:
                    type = EW_STORE_ITEM_TYPE.STORE_ITEM_WEAPON;
                    break;
                case ItemData.ItemType.Armor:
                    type = EW_STORE_ITEM_TYPE.STORE_ITEM_ARMOR;
                    break;
                case ItemData.ItemType.Element:
                    type = EW_STORE_ITEM_TYPE.STORE_ITEM_ELEMENT;
                    break;
                case ItemData.ItemType.Drug:
                    type = EW_STORE_ITEM_TYPE.STORE_ITEM_DRUG;
                    break;
            }
        }

        return type;
    }
	
	public void ClosePopup()
	{
		PopupManager.Instance.Close();
	}

	public void Buy()
	{
        // Purchases are ignored while the TapJoy plugin reports itself open.
        if (PluginManager.Instance.IsTapJoyOpen())
        {
            return;
        }
        
        // During the tutorial, the "after_buy_110" step finishes the tutorial instead of buying.
        // Any other step allows only the entry whose Id is "potion_hp".
        if (TutorialManager.Instance.IsTutorialUI)
        {
            if (TutorialManager.Instance.CurTutorialUIId.Equals("after_buy_110"))
            {
                HomeUIController.Instance.FinishTutorial();
                return;
            }
            else
            {
                if (!_storeData.Id.Equals("potion_hp"))
                {
                    return;
                }
            }
        }
        
		if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_BANK)
		{
            // Starts the platform purchase and logs an attempt event: the hard currency event when
            // the product grants hard currency, otherwise the soft one. No currency is charged
            // here.
            IAPManager.Instance.BuyProduct(_storeData.IapCost.IapId, false);
            
            int rLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
            
            if (_storeData.IapCost._hcCount > 0)
            {
                FlurryManager.Instance.SendEvent_IapStoreHcPurchaseAttempt(rLevel, _storeData.IapCost.IapId);
            }
            else
            {
                FlurryManager.Instance.SendEvent_IapStoreScPurchaseAttempt(rLevel, _storeData.IapCost.IapId);
            }
            
		}
		else if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_PACK)
		{
			// Takes both parts from the sale cost when SetupSaleInfo last found a sale, otherwise
			// from BuyCost.
			Cost cost = new Cost();
			if (_isSaleOff)
			{
				cost.HardCurrency = _storeData._saleOffBuyCost.HardCurrency;
				cost.SoftCurrency = _storeData._saleOffBuyCost.SoftCurrency;
			}
			else
			{
				cost.HardCurrency = _storeData.BuyCost.HardCurrency;
				cost.SoftCurrency = _storeData.BuyCost.SoftCurrency;
			}
			
			bool result = GameManager.Instance.PlayerProfile.TryApplyCost(
				cost,
				"Buy " + _itemName.PlainText,
				"DEBIT_IN_APP_PURCHASE",
				"Buy " + _itemName.PlainText);
				
			// On success, each bundled item is added with its stored count. Weapons and armor get
			// their own fresh attribute list, while drugs and elements also refresh every card's
			// own count.
			if (true == result)
			{
				for (int i = 0; i < _storeData.Items.Length; ++i)
				{
					ItemData item = GameManager.Instance.ItemDatabase[_storeData.Items[i].ItemID];
					ItemData.ItemType type = ItemData.GetItemType(item);
					if (type == ItemData.ItemType.Weapon || type == ItemData.ItemType.Armor)
					{
						ItemInfo itemInfo = GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
						EquipAttList attlist = GetAttList(item);
						GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(item, itemInfo, attlist, _storeData.Items[i].Count);
					}
					else if (type == ItemData.ItemType.Drug || type == ItemData.ItemType.Element)
					{
						ItemInfo itemInfo = GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
						GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(item, itemInfo, _storeData.Items[i].Count);
						StoreUIController.Instance.RefreshOwnCount();
					}
				}
			
				// show purchase ok popup
				string tipsStr = LanguageTextManager.GetString("IDS_IAP_PURCHASE_HUGE_SUCCESSFUL");	
				string okStr = LanguageTextManager.GetString("IDS_BUTTON_OK");
				PopupManager.Instance.ShowGeneralPopup(tipsStr, okStr, this, "ClosePopup");
                SoundManager.Instance.PlaySoundEffect("ui_buy_sc");
			}
			else
			{
				// The popup choice follows the regular BuyCost even when a sale cost was charged.
				if (_storeData.BuyCost.HardCurrency > 0)
                {
                    PopupManager.Instance.ShowHcNotEnough();
                }
                else
                {
                    PopupManager.Instance.ShowScNotEnough();
                }
			}
			


		}
		else
		{
			if (_itemData._nameId == "potion_hp")
			{
				// Caps hp potions at MAX_HP_POTION_COUNT, using the count from the last SetupDrug
				// or RefreshOwnCount.
				if (_ownCount >= GameManager.Instance.LateGameConst.MAX_HP_POTION_COUNT)
				{
					string limbuyStr = LanguageTextManager.GetString("IDS_ONLY_BUY");
					string info = string.Format(limbuyStr, GameManager.Instance.LateGameConst.MAX_HP_POTION_COUNT);
					string okStr = LanguageTextManager.GetString("IDS_BUTTON_OK");
					PopupManager.Instance.ShowGeneralPopup(info, okStr, this, "ClosePopup");

					return;
				}
			}
			
			// Hard currency follows the sale flag. Soft currency is worked out separately below,
			// because the hp potion overrides it.
			Cost cost = new Cost();
			if (_isSaleOff)
			{
				cost.HardCurrency = _storeData._saleOffBuyCost.HardCurrency;
			}
			else
			{
				cost.HardCurrency = _storeData.BuyCost.HardCurrency;
			}
			
			if (_itemData._nameId == "potion_hp")
			{
				int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
				cost.SoftCurrency = PotionManager.Instance.GetHpPotionPrice(playerLevel);
			
				if (_isSaleOff)
				{
					// Same rounding as the sale price text. For example, 135 × 0.7 = 94.5, plus
					// 0.5, becomes 95.
					cost.SoftCurrency = (int)(cost.SoftCurrency * _storeData._saleOff + 0.5f);
				}
				
			}
			else if (_isSaleOff)
			{
				cost.SoftCurrency = _storeData._saleOffBuyCost.SoftCurrency;		
			}
			else
			{
				cost.SoftCurrency = _storeData.BuyCost.SoftCurrency;		
			}
				
			bool result = GameManager.Instance.PlayerProfile.TryApplyCost(
				cost,
				"Buy " + _itemName.PlainText,
				"DEBIT_IN_APP_PURCHASE",
				"Buy " + _itemName.PlainText);
				
			if (result)
			{
				// Equipment gets a fresh attribute list and a success popup. Drugs and elements
				// are added as counted stock and refresh own counts instead.
				if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_WEAPON || _type == EW_STORE_ITEM_TYPE.STORE_ITEM_ARMOR)
				{
					ItemInfo itemInfo = GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
					EquipAttList attlist = GetAttList(_itemData);
					GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(_itemData, itemInfo, attlist, _storeData.Items[0].Count);
					
					// show purchase ok popup
					string tipsStr = LanguageTextManager.GetString("IDS_IAP_PURCHASE_HUGE_SUCCESSFUL");	
					string okStr = LanguageTextManager.GetString("IDS_BUTTON_OK");
					PopupManager.Instance.ShowGeneralPopup(tipsStr, okStr, this, "ClosePopup");
				}
				else if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_ELEMENT || _type == EW_STORE_ITEM_TYPE.STORE_ITEM_DRUG)
				{
					ItemInfo itemInfo = GameManager.Instance.PlayerProfile.PlayerInventory.CreateItemInfo();
					GameManager.Instance.PlayerProfile.PlayerInventory.AddItem(_itemData, itemInfo, _storeData.Items[0].Count);
			
					StoreUIController.Instance.RefreshOwnCount();
				}
				
				// Every successful single-item buy shows the bought count at the buy button's
				// position and plays the purchase sound.
				PopupManager.Instance.ShowShopBuyItemCountPopup(
					_storeData.Items[0].Count,
					 _buyButton.transform.position);
                SoundManager.Instance.PlaySoundEffect("ui_buy_sc");
                
                // Buying in the tutorial moves it from the store step to the after-buy step and
                // re-enables the store back button. That step is the one the tutorial check at the
                // top of Buy responds to next.
                if (TutorialManager.Instance.IsTutorialUI)
                {
                    TutorialManager.Instance.ExitTutorialUI("show_store_100");
                    TutorialManager.Instance.EnterTutorialUI("after_buy_110");
                    HomeUIController.Instance._storeBack.controlIsEnabled = true;
                }
                
                // The analytics event is chosen by whether the regular BuyCost has hard currency,
                // not by what was actually charged.
                int rLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
                if (_storeData.BuyCost.HardCurrency > 0)
                {
                    FlurryManager.Instance.SendEvent_HcConsumeInStore(rLevel, _storeData.Id);
                }
                else
                {
                    FlurryManager.Instance.SendEvent_ScConsumeInStore(rLevel, _storeData.Id);
                }
			}
			else
			{
                if (_storeData.BuyCost.HardCurrency > 0)
                {
                    PopupManager.Instance.ShowHcNotEnough();
                }
                else
                {
                    PopupManager.Instance.ShowScNotEnough();
                }
			}
		}
	}
	
	public void ShowDetail()
	{
		

		if (PluginManager.Instance.IsTapJoyOpen())
		{
			return;
		}
        
        // While the tutorial is unfinished and its UI is showing, detail views are blocked.
        if (!TutorialManager.Instance.IsTutorialUIFInish)
        {
            if (TutorialManager.Instance.IsTutorialUI)
            {
                return;
            }
        }

		if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_PACK)
		{
			ItemPackDetailController.Instance.ShowItemPackDetail(_storeData);
		}
		else
		{
			// Calls ShowAd(false) before opening the single-item detail view with the item's
			// score. The pack detail path makes no such call.
			PluginManager.Instance.ShowAd(false);
			
			
			ItemDetailController.Instance.ShowDetail(
				_storeData,
                _itemData,
                _attList,
				GetStoreItemScore(_attList, _itemData));
		}
		
	}
	
	
	/// <summary>
	/// Only bank cards have a store price to refresh. Other types keep their text.
	/// </summary>
	public void RefreshIAPPrice()
	{
		if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_BANK)
		{
			_sellPrice.Text = _priceColorTag + IAPManager.Instance.GetProductPriceStr(_storeData.IapCost.IapId);
		}
	}
	
	public void RefreshOwnCount()
	{
		if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_DRUG || _type == EW_STORE_ITEM_TYPE.STORE_ITEM_ELEMENT)
		{
			ItemInventory inv = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(_itemData);
			// If no inventory entry is found, _ownCount keeps its last value.
			if (inv != null)
			{
				_ownCount = inv.Amount;
			}
			_ownCountText.Text = LanguageTextManager.GetString("IDS_OWN") + _ownCount.ToString();		
		}		
	}
	
	void SetBasicValue()
	{
		if (_type == EW_STORE_ITEM_TYPE.STORE_ITEM_ARMOR || _type == EW_STORE_ITEM_TYPE.STORE_ITEM_WEAPON)
		{
			// Compares this item's score with the score of the item equipped in the same class. A
			// higher score adds " U" in green, an equal one shows a fixed tan colour, and a lower
			// one adds " D" in red. For example, 120 against 100 shows "120 U".
			ItemInfo equip = GameManager.Instance.PlayerProfile.GetEquippedItemInfo(_itemData._class);
			ItemInventory equipInv = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(equip);
			int basicScore = equipInv.GetScore();
			int itemScore = GetStoreItemScore(_attList, _itemData);
			if (itemScore > basicScore)
			{
				_itemBasicValue.Text = itemScore.ToString() + " U";
				_itemBasicValue.Color = Color.green;
			}
			else if (itemScore == basicScore)
			{
				_itemBasicValue.Text = itemScore.ToString();
				_itemBasicValue.Color = new Color(0.8352941f, 0.77254903f, 0.6f);			
			}
			else
			{
				_itemBasicValue.Text = itemScore.ToString() + " D";
				_itemBasicValue.Color = Color.red;				
			}
		}
		else
		{
			_itemBasicValue.Text = string.Empty;
		}
	}
	
	/// <summary>
	/// Public entry that re-runs the equipped-item comparison without a full FillData.
	/// </summary>
	public void RefreshBasicValue()
	{
		SetBasicValue();
	}
	
    public void RefreshHighlight()
    {
        // Hiding follows the selection flag. The animation plays only while selected.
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
    /// The buy button's enabled state decides whether a tap buys.
    /// </summary>
    public void OnTap()
    {
        if (_buyButton.controlIsEnabled)
        {
            Buy();        
        }
    }
    
    /// <summary>
    /// Selection goes to StoreUIController, which presumably manages the Selected flag across
    /// cards; the same enabled check applies.
    /// </summary>
    public void OnSelect()
    {
        if (_buyButton.controlIsEnabled)
        {
            StoreUIController.Instance.OnSelect(this);
        }
    }
    
    void Update()
    {
        if (_selected)
        {
            // While selected, pushes the highlight's own colour field back through SetColor every
            // frame.
            _highlight.SetColor(_highlight.color);
        }
    }
}
