/*
 * Drives the equipment upgrade screen for the item selected in InventoryController. SetupPanel
 * reads that item's forge count and data to fill the cost fields (_cost, _elementCost,
 * _elementLevel, _addSuccessRateHcToCost), which the element card, button labels and ReCheckStates
 * then read, so SetupItemCard must run before them. ReCheckStates either offers an element
 * purchase or wires the two upgrade buttons. A tap on an upgrade button sets _forceSuccess and
 * starts a coroutine that plays the animation, rolls the outcome, changes the item's attribute
 * list, charges currency and elements, and hands the result to
 * EquipmentUpgradeSuccessUIController.
 */
using System.Collections;
using UnityEngine;

public class EquipmentUpgradeController : MonoBehaviour
{
	public UIPanel _itemPanel;
	public UIPanel _elementPanel;

	public ParticleSystem _flashEffect;
	public float _panelAnimationTime;
	public float _flashEffectTime;
	public Transform _itemCardIconAnchor;
	public Transform _elementCardIconAnchor;


	public SpriteText _successNumber;

	public SpriteBase _itemAttIcon;
	public SpriteBase _itemDefIcon;
	public SpriteText _baseValue;
	public SpriteText _itemDesc;

	public SpriteText _elementCountText;

	public UIButton _buyMoreElementButton;
	public SpriteText _buyMoreElementButtonText;
	public SpriteText _elementLackCountText;
	public SpriteText _elementHcCostText;
	public SpriteBase buyMoreElementButtonTipbtn;

	public UIButton _upgradeButton;
	public SpriteText _upgradeButtonText;
	public SpriteText _upgradeCostText;
	public SpriteBase _upgradeButtonTipbtn;
	public SpriteText _itemUpgradeText;

	public UIButton _upgradeHcButton;
	public SpriteText _upgradeHcButtonText;
	public SpriteText _upgradeHcCostText;
	public SpriteBase _upgradeHcCostTipbtn;

	public SpriteText _titleText;
	public SpriteText _successRateText1;
	public SpriteText _successRateText2;
	public UIButton _backButton;

	/// <summary>
	/// Set by the tapped upgrade button: true for UpgradeWithHc, false for UpgradeWithSc.
	/// StartUpgradeProcess reads it to skip the success roll, to pick which currency is charged and
	/// to pick which button the cost popup rises from.
	/// </summary>
	private bool _forceSuccess;

	/// <summary>
	/// Hard-currency price of the guaranteed upgrade; filled from the cost table in SetupItemCard
	/// and replaced by AddSuccess.
	/// </summary>
	private int _addSuccessRateHcToCost = 0;
	private int _cost = 5000;

	private int _elementCost = 1;
	private int _elementLevel = 1;
	/// <summary>
	/// Number of elements still missing, set by ElementIsEnough (0 when there are enough);
	/// BuyElement buys exactly this many.
	/// </summary>
	private int _elementToBuy;

	/*singleton instance handle logic*/
	private static EquipmentUpgradeController _instance = null;
	/// <summary>
	/// Looks the component up in the scene on first use and again after the cached one is
	/// destroyed; the !_instance test uses Unity's object comparison, which treats a destroyed
	/// component as false.
	/// </summary>
	public static EquipmentUpgradeController Instance
	{
		get
		{
			if (_instance == null || !_instance)
			{
				_instance = FindObjectOfType(typeof(EquipmentUpgradeController)) as EquipmentUpgradeController;
			}
			return _instance;
		}
	}
	/*singleton instance handle end*/

	private bool _blockInput;
	/// <summary>
	/// Keeps _blockInput set for five frames, so repeated taps on the upgrade buttons within that
	/// window are ignored.
	/// </summary>
	private IEnumerator BlockInput()
	{
		_blockInput = true;
		for (int i = 0; i < 5; i++)
		{
			yield return null;
		}
		_blockInput = false;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public void TutorialDisableButton()
	{
		_upgradeHcButton.controlIsEnabled = false;
		_backButton.controlIsEnabled = false;
	}

	public void TutorialEnableButton()
	{
		_upgradeHcButton.controlIsEnabled = true;
		_backButton.controlIsEnabled = true;
	}

	/// <summary>
	/// Hides or shows the upgrade controls as a group and enables their buttons only when they are
	/// shown. During the UI tutorial the back button stays disabled whatever hide is.
	/// </summary>
	public void HideItems(bool hide)
	{
		_elementCountText.Hide(hide);
		_elementLackCountText.Hide(hide);

		_upgradeButton.Hide(hide);
		_upgradeButton.controlIsEnabled = !hide;
		_upgradeButtonText.Hide(hide);
		_upgradeCostText.Hide(hide);
		_upgradeButtonTipbtn.Hide( hide );

		_upgradeHcButton.Hide(hide);
		_upgradeHcButton.controlIsEnabled = !hide;
		_upgradeHcButtonText.Hide(hide);
		_upgradeHcCostText.Hide(hide);
		_upgradeHcCostTipbtn.Hide( hide );

		if(TutorialManager.Instance.IsTutorialUI) {
			_backButton.controlIsEnabled = false;
		} else {
			_backButton.controlIsEnabled = ! hide;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The button is wired by a method-name string, so this string must keep matching
		// BackToInventory.
		_backButton.scriptWithMethodToInvoke = this;
		_backButton.methodToInvoke = "BackToInventory";
	}

	void Update()
	{
		_buyMoreElementButton.SetSize(_buyMoreElementButton.width, _buyMoreElementButton.height);
	}

	/// <summary>
	/// Called each time the screen is opened, including from the result screen after an attempt;
	/// ResetItems first dismisses the panels brought in by the last animation and shows the hidden
	/// controls again.
	/// </summary>
	public void SetupPanel()
	{
		GWalletHelper.HideAd();

		ResetItems();
		SetupTitleAndText();
		SetupItemCard();
		SetupElementCard();
		SetupUpgradeButton();
		SetupSuccessDetail();
		ReCheckStates();
	}

	public void ResetItems()
	{
		_itemPanel.Dismiss();
		_elementPanel.Dismiss();
		HideItems(false);
	}

	void SetupTitleAndText()
	{
		_titleText.Text = LanguageTextManager.GetString("IDS_UPGRADE");
		_successRateText1.Text = LanguageTextManager.GetString("IDS_SUCCESS_RATE");
		_successRateText2.Text = LanguageTextManager.GetString("IDS_SUCCESS_RATE");
	}

	void SetupItemCard()
	{
		ItemData itemData = InventoryController.Instance.SelectItemInventory.ItemData;
		ItemInfo itemInfo = InventoryController.Instance.SelectItemInventory.ItemInfo;
		ItemInventory inventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(itemInfo);
		EquipAttList attList = InventoryController.Instance.SelectItemInventory.EquipAttList;

		// Uses the costs of the next forge step: an item forged twice looks up step 3 for its
		// element count, and SetupSuccessDetail does the same for the success rate.
		ForgeCostData data = CraftManager.GetForgeCost(inventory.GetForgedTime()+1);
		_elementCost = data._elementCost;
		
		// Any item that is not a weapon is cast to ArmorData, so any other item type would throw
		// here.
		int rareColor = 1;
		if (ItemData.ItemType.Weapon == ItemData.GetItemType(itemData))
		{
			WeaponData weaponData = (WeaponData)itemData;
			rareColor = weaponData._rareColor;
		} 
		else  
		{
			ArmorData armorData = (ArmorData)itemData;
			rareColor = armorData._rareColor;
		}
		// Unlike the forge step above, this table is keyed by the current forge count, together
		// with the item level and the rarity colour.
		Cost cost = GameManager.Instance.EquipmentUpdateCostDataBase.GetCostData(itemData._level, rareColor, inventory.GetForgedTime());
		_cost = cost.SoftCurrency;
		// The element type is tied to the item level; the element card and every element count
		// check and change use this value.
		_elementLevel = itemData._level;
		_addSuccessRateHcToCost = cost.HardCurrency;
	
		

		int value = inventory.GetScore();
		_baseValue.Text = value.ToString();

		int level = itemData._level;

		string str;
		str = StringUtils.GetEquipmentForgeStr(level, attList);

		_itemDesc.Text = str;
				
		_itemUpgradeText.Text = LanguageTextManager.GetString("IDS_UPGRADE") + " " +
		                         LanguageTextManager.GetString(itemData._displayName);
		
		
		switch (ItemData.GetItemType(itemData))
		{
			case ItemData.ItemType.Weapon:		
				_itemAttIcon.Hide(false);
				_itemDefIcon.Hide(true);
				break;
			case ItemData.ItemType.Armor:		
				_itemAttIcon.Hide(true);
				_itemDefIcon.Hide(false);
				break;
		}
		
		// The old icon and mask are detached before Destroy because Destroy only takes effect at
		// the end of the frame; detaching stops FindChild from finding them in the meantime.
		Transform icon = _itemCardIconAnchor.FindChild("icon");
		if (null != icon)
		{
			icon.parent = null;
			Destroy(icon.gameObject);
		}

		Transform mask = _itemCardIconAnchor.FindChild("mask");
		if (null != mask)
		{
			mask.parent = null;
			Destroy(mask.gameObject);
		}
		
		if (null != itemData.PicPrefab)
		{
			GameObject item = Instantiate(itemData.PicPrefab) as GameObject;
			item.transform.parent = _itemCardIconAnchor;
			item.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			// The new objects are named icon and mask so the next setup can find and replace them;
			// the mask sits 0.1 further along -z than the icon.
			item.transform.name = "icon";
		}
		
		if (null != itemData.MaskPrefab)
		{
			GameObject item = Instantiate(itemData.MaskPrefab) as GameObject;
			item.transform.name = "mask";
			item.transform.parent = _itemCardIconAnchor;
			item.transform.localPosition = new Vector3(0.0f, 0.0f, -1.1f);
			item.GetComponent<PackedSprite>().Color = itemData._maskColor;
		}
		
	}

	void SetupElementCard()
	{
		ItemData elementData = GameManager.Instance.GetElementData(_elementLevel);

		_elementCountText.Text = "x" + _elementCost.ToString();

		Transform icon = _elementCardIconAnchor.FindChild("icon");
		if (null != icon)
		{
			Destroy(icon.gameObject);
			icon = null;
		}
		
		// The prefab index is the level minus one, so _elementLevel must lie between 1 and the
		// array length.
		if (null != _elementIconPrefab)
		{
			GameObject item = Instantiate(_elementIconPrefab[(_elementLevel)-1]) as GameObject;
			item.transform.parent = _elementCardIconAnchor;
			item.transform.name = "icon";
			item.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
		}
		
	}
	
	void SetupUpgradeButton()
	{
		_upgradeButtonText.Text = LanguageTextManager.GetString("IDS_BUTTON_UPGRADE");
		_upgradeCostText.Text = "@ " + _cost.ToString();
		
		_upgradeHcButtonText.Text = LanguageTextManager.GetString("IDS_BUTTON_UPGRADE");
		_upgradeHcCostText.Text = "#" + _addSuccessRateHcToCost;
	}

	void SetupSuccessDetail()
	{
		ItemInfo itemInfo = InventoryController.Instance.SelectItemInventory.ItemInfo;
		ItemInventory inventory = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(itemInfo);
		// Converts the fraction to a whole percent. The 0.001 absorbs float error: if 0.35 * 100
		// comes out as 34.99998, truncation alone would give 34, while adding 0.001 first gives
		// 35.
		int successRate = (int)(CraftManager.GetForgeCost(inventory.GetForgedTime()+1)._successRate * 100.0f + 0.001f);
		_successNumber.Text = successRate.ToString() + "%";	
	}
	
	
	void BackToInventory()
	{
		FinishTutorialUpgradeFail();
		
		HomeUIController.Instance.DoGoToInventory();		
		SoundManager.Instance.PlaySoundEffect("ui_button_back");
	}
	
	/// <summary>
	/// Also refreshes the owned-count label and colours the required count green or red. Example:
	/// owning 3 elements with a cost of 5 sets _elementToBuy to 2 and returns false.
	/// </summary>
	bool ElementIsEnough()
	{
		int elementCount = GameManager.Instance.PlayerProfile.PlayerInventory.GetElementCount(_elementLevel);
		_elementLackCountText.Text = LanguageTextManager.GetString("IDS_YOU_OWN") + elementCount;
	
		if (elementCount >= _elementCost)
		{
			_elementCountText.Color = Color.green;
			_elementToBuy = 0;
			return true;
		}
		else
		{
			_elementCountText.Color = Color.red;
			_elementToBuy = _elementCost - elementCount;
			return false;
		}
	}
	
	bool MoneyIsEnough()
	{		
		int scCount = GameManager.Instance.PlayerProfile.CurrentSoftCurrency;
		if (scCount >= _cost)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Ends the upgrade-fail tutorial step only once; the flags it sets make later calls do
	/// nothing.
	/// </summary>
	public void FinishTutorialUpgradeFail()
	{
		if(TutorialManager.Instance.IsTutorialUpgradeFail && !TutorialManager.Instance.IsTutorialUpgradeFailFinish) {
			TutorialManager.Instance.ExitTutorialUI("upgradeFail_20");
			TutorialManager.Instance.IsTutorialUpgradeFailFinish = true;
			TutorialManager.Instance.IsTutorialUpgradeFail = false;
		}
	}
	
	/// <summary>
	/// With too few elements, both upgrade buttons are disabled and the buy button shows the price
	/// of the missing ones (price per element times _elementToBuy). Otherwise the buy controls are
	/// hidden and the upgrade buttons are wired. During the UI tutorial only the soft-currency
	/// button stays usable.
	/// </summary>
	void ReCheckStates()
	{
		if (!ElementIsEnough())
		{
			_buyMoreElementButton.Hide(false);
			_buyMoreElementButtonText.Hide(false);
			_buyMoreElementButton.controlIsEnabled = true;
			_buyMoreElementButton.scriptWithMethodToInvoke = this;
			_buyMoreElementButton.methodToInvoke = "BuyElement";
			buyMoreElementButtonTipbtn.Hide(false);
			
			_buyMoreElementButtonText.Text = LanguageTextManager.GetString("IDS_BUTTON_BUY");
			_elementHcCostText.Hide(false);
			int elementPrice = GameManager.Instance.GetElementHcPrice(_elementLevel);
			int price = elementPrice * _elementToBuy;
			_elementHcCostText.Text = "#" + price.ToString();
		
		
			_upgradeButton.controlIsEnabled = false;
			_upgradeHcButton.controlIsEnabled = false;
		}
		else
		{
			_buyMoreElementButton.Hide(true);
			_buyMoreElementButtonText.Hide(true);
			_buyMoreElementButton.controlIsEnabled = false;
			_elementHcCostText.Hide(true);
			buyMoreElementButtonTipbtn.Hide(true);

			_upgradeButton.controlIsEnabled = true;
			_upgradeButton.scriptWithMethodToInvoke = this;
			_upgradeButton.methodToInvoke = "UpgradeWithSc";
			_upgradeHcButton.controlIsEnabled = true;
			_upgradeHcButton.scriptWithMethodToInvoke = this;
			_upgradeHcButton.methodToInvoke = "UpgradeWithHc";

			if (TutorialManager.Instance.IsTutorialUI)
			{
				_upgradeHcButton.controlIsEnabled = false;
			}
		}

	}

	public void Upgrade()
	{
		// The controls are hidden, and so their buttons disabled, before the coroutine starts, so
		// no second attempt can begin during the animation.
		HomeUIController.Instance.isShowingEquipmentUpgrade = false;
		HideItems(true);
		StartCoroutine(StartUpgradeProcess());
	}
	
	public IEnumerator StartUpgradeProcess()
	{
		// The outcome is rolled only after the panel and flash animations have finished.
		yield return StartCoroutine(StartUpgradeAnimation()); 
		
		ItemData itemData = InventoryController.Instance.SelectItemInventory.ItemData;
		
		EquipAttList attList = InventoryController.Instance.SelectItemInventory.EquipAttList;
		
		ItemInfo itemInfo = InventoryController.Instance.SelectItemInventory.ItemInfo;

		ItemInventory item = GameManager.Instance.PlayerProfile.PlayerInventory.GetItemInventory(itemInfo);
		
		// A candidate new attribute is generated on every attempt, but it is only used when the
		// attempt succeeds and the forge step grants a new attribute.
		EquipAttributes att = null;
		bool isWeapon = false;
		switch (ItemData.GetItemType(itemData))
		{
			case ItemData.ItemType.Weapon:
				att = CraftManager.GenerateWeaponCraft(itemData._level, null);
                isWeapon = true;
                break;
			case ItemData.ItemType.Armor:
				att = CraftManager.GenerateArmorCraft(itemData._level, null);
                break;
		}

		bool isSuccess = false;
		// _forceSuccess skips the roll, and the UI tutorial forces success whatever the roll gave.
		if (_forceSuccess)
		{
			isSuccess = true;
		}
		else
		{
			float hitRate = CraftManager.GetForgeCost(item.GetForgedTime()+1)._successRate;
			isSuccess = RollUtility.IsHit(hitRate);
		}
		
		if(TutorialManager.Instance.IsTutorialUI) {
			isSuccess = true;
		}

		string desc = string.Empty;
		
		// The score is read before the attributes change, so the result screen can show both the
		// old and the new value.
		int oldValue = item.GetScore();

		if (isSuccess)
		{
			float basicAddPercent = CraftManager.GetForgeEffect(item.GetForgedTime()+1);
			float extraAttck = CraftManager.GetForgeExtraAttack(item.GetForgedTime()+1);
			// The first attribute grows by a percentage and then by a flat amount: 100 with 0.1
			// and 5 becomes 110, then 115.
			attList._equipAttributes[0].HitValues += attList._equipAttributes[0].HitValues * basicAddPercent;
			attList._equipAttributes[0].HitValues += extraAttck;
			
			bool hasNewAtt = CraftManager.GetForgeHasNewAttribute(item.GetForgedTime()+1);
            float hitValue = 0;
			if (hasNewAtt)
			{
				hitValue = att.HitValues;
			}
			// AddParam is called on every success. When the step grants no new attribute it gets a
			// value of 0 and desc stays empty, which hides the new-attribute label on the result
			// screen.
			attList.AddParam(att.HitParames.ToString(), hitValue, false);
			if (hasNewAtt)
			{
				string strFormat = LanguageTextManager.GetString(CraftManager._attStr);
				desc = string.Format(strFormat, att.HitValues.ToString());
			}
		}
		
		// Currency and elements are charged after the roll, whatever the outcome; elements drop by
		// _elementCost on both paths.
		if (_forceSuccess)
		{
			GameManager.Instance.PlayerProfile.AddHardCurrency(-_addSuccessRateHcToCost);
			
			int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
			FlurryManager.Instance.SendEvent_HcConsumeWeaponUpgradeAttempt(playerLevel,itemData._nameId);
		}
		else
		{
			GameManager.Instance.PlayerProfile.AddSoftCurrency(-_cost);
			
			int playerLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
			FlurryManager.Instance.SendEvent_ScConsumeWeaponUpgradeAttempt(playerLevel,itemData._nameId);
		}
	    
		GameManager.Instance.PlayerProfile.PlayerInventory.ChangeElementCount(_elementLevel, -_elementCost);
		InventoryController.Instance.RefreshCountInfo();

		if (_forceSuccess)
		{
			PopupManager.Instance.ShowHcScPopup(-_addSuccessRateHcToCost , 0 , _upgradeHcButton.transform.position);
		}
		else
		{
			PopupManager.Instance.ShowHcScPopup(0 , -_cost , _upgradeButton.transform.position);
		}
		
		int newValue = item.GetScore();

		int atkLevel = itemData._level;
		string forgeText = StringUtils.GetEquipmentForgeStr(atkLevel, attList);

		// These instances are handed to the result screen, which parents them to its own anchor.
		GameObject itemIcon = null;
		if (null != itemData.PicPrefab)
		{
			itemIcon = Instantiate(itemData.PicPrefab) as GameObject;
		}

		GameObject itemMask = null;
		if (null != itemData.MaskPrefab)
		{
			itemMask = Instantiate(itemData.MaskPrefab) as GameObject;
			itemMask.GetComponent<PackedSprite>().Color = itemData._maskColor;
		}
		
		EquipmentUpgradeSuccessUIController.Instance.SetupItem(itemData._displayName,
		                                                       newValue, oldValue, forgeText, desc,
		                                                       itemIcon, itemMask, isWeapon, isSuccess);

		HomeUIController.Instance.GoToEquipmentUpgradeSuccess();
		if (isSuccess)
		{
			// Counts the attributes whose IsNature is false for the analytics event; a success
			// also increments the profile's weapon upgrade counter.
			int upgradeTimes = 0;
			foreach (EquipAttributes attribute in attList._equipAttributes)
			{
				if (!attribute.IsNature)
				{
					upgradeTimes++;
				}
			}
			int level = GameManager.Instance.PlayerProfile.CurrentLevel;
			FlurryManager.Instance.SendEvent_WeaponUpgradeSuccess(level, upgradeTimes, itemData._nameId);
			GameManager.Instance.PlayerProfile.UpgradeWeaponTimes++;
		}
	}
	
	IEnumerator StartUpgradeAnimation()
	{
		_itemPanel.BringIn();
		_elementPanel.BringIn();
		
		yield return new WaitForSeconds(_panelAnimationTime);

		_flashEffect.Play();
		
		yield return new WaitForSeconds(_flashEffectTime);
	}

	/// <summary>
	/// Pays hard currency for a guaranteed upgrade. The button click sound plays on both branches;
	/// the flow sound plays only when the upgrade starts.
	/// </summary>
	public void UpgradeWithHc()
	{
		if (_blockInput) return;
		StartCoroutine(BlockInput());
		FinishTutorialUpgradeFail();
		
		if( IsHcEnough() )
		{
			_forceSuccess = true;
			SoundManager.Instance.PlaySoundEffect("ui_upgrade_flow");
			Upgrade();
		}
		else
		{
			ShowHcNotEnough();
		}

		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
	}

	/// <summary>
	/// Pays soft currency for an upgrade that must pass the success roll; during the UI tutorial it
	/// also closes the show_upgrade_70 step once the upgrade has started.
	/// </summary>
	public void UpgradeWithSc()
	{
		if (_blockInput) return;
		StartCoroutine(BlockInput());
		FinishTutorialUpgradeFail();
		
		if( MoneyIsEnough() )
		{
			SoundManager.Instance.PlaySoundEffect("ui_upgrade_flow");
			_forceSuccess = false;
			Upgrade();
			
			if(TutorialManager.Instance.IsTutorialUI) {
				TutorialManager.Instance.ExitTutorialUI("show_upgrade_70");
			}
		}
		else
		{
			ShowScNotEnough();
		}

		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
	}
	
	/// <summary>
	/// Compares against _addSuccessRateHcToCost, the same amount StartUpgradeProcess deducts on
	/// this path.
	/// </summary>
	bool IsHcEnough()
	{
		bool isEnough = false;
		int hcCount = GameManager.Instance.PlayerProfile.CurrentHardCurrency;

		if (hcCount >= _addSuccessRateHcToCost)
		{
			isEnough = true;
		}

		return isEnough;
	}

	/// <summary>
	/// Checks the balance against the level-based price before AddSuccess makes that price the cost
	/// of the guaranteed upgrade.
	/// </summary>
	public void OnAddSuccessButtonTaped()
	{
		ItemData data  = InventoryController.Instance.SelectItemInventory.ItemData;
		int hcCount = GameManager.Instance.PlayerProfile.CurrentHardCurrency;

		if (hcCount >= CraftManager.GetForgeAddSuccessCost(data._level)._hcCost)
		{
			AddSuccess();
		}
		else
		{
			ShowHcNotEnough();
		}
	}

	/// <summary>
	/// Replaces the price set by SetupItemCard, so later checks and charges in UpgradeWithHc use
	/// this level-based cost until the panel is set up again; the success percentage text is
	/// cleared.
	/// </summary>
	public void AddSuccess()
	{
		ItemData data  = InventoryController.Instance.SelectItemInventory.ItemData;
		_addSuccessRateHcToCost = CraftManager.GetForgeAddSuccessCost(data._level)._hcCost;		
		_successNumber.Text = string.Empty;
	}

	public void ShowHcNotEnough()
	{
		PopupManager.Instance.Close();
		PopupManager.Instance.ShowHcNotEnough();
	}

	public void ShowScNotEnough()
	{
		PopupManager.Instance.Close();
		PopupManager.Instance.ShowScNotEnough();
	}

	/// <summary>
	/// Buys exactly the shortfall counted by the last ElementIsEnough call, then reruns
	/// ReCheckStates, which now finds enough elements and swaps the buy controls for the upgrade
	/// buttons. The popup still uses the buy button's position even though ReCheckStates has just
	/// hidden that button.
	/// </summary>
	public void BuyElement()
	{
		FinishTutorialUpgradeFail();

		int hcCount = GameManager.Instance.PlayerProfile.CurrentHardCurrency;
		
		int elementPrice = GameManager.Instance.GetElementHcPrice(_elementLevel);
		int price = elementPrice * _elementToBuy;
			
		if (hcCount >= price)
		{
			GameManager.Instance.PlayerProfile.AddHardCurrency(-price);
			GameManager.Instance.PlayerProfile.PlayerInventory.ChangeElementCount(_elementLevel, _elementToBuy);
			
			ReCheckStates();
			PopupManager.Instance.ShowHcScPopup(- price,  0, _buyMoreElementButton.transform.position);

			int level = GameManager.Instance.PlayerProfile.CurrentLevel;
			ItemData itemData = InventoryController.Instance.SelectItemInventory.ItemData;
			FlurryManager.Instance.SendEvent_HcConsumePurchaseElementInUpgrading(level, itemData._nameId);
		}
		else
		{
			PopupManager.Instance.Close();
			PopupManager.Instance.ShowHcNotEnough();
		}

		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
	}
	
	public GameObject[] _elementIconPrefab;
}
