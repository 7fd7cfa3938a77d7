/*
 * Shows the result of one upgrade attempt and decides where the OK button leads. Start creates the
 * success/fail popup under _popPosition and caches its TextPopController, which SetupItem writes
 * to, so Start must have run before the first SetupItem call. EquipmentUpgradeController calls
 * SetupItem with icon and mask objects it has already created; this screen adopts and names them
 * so the next call can destroy them. OnTapOKButton advances tutorial steps, refreshes the
 * inventory and store views, and then either reopens the upgrade panel or returns to the
 * inventory.
 */
using UnityEngine;

public class EquipmentUpgradeSuccessUIController : MonoBehaviour 
{
	public SpriteText _itemName;
	public SpriteText _itemValue;
	public SpriteText _itemOldValue;	
	
	public SpriteText _attAddTitleText;
	public SpriteText _attAddText;
	
	public Transform _itemIconAnchor;
	
	public SpriteBase _attIcon;
	public SpriteBase _defIcon;
	
	public UIButton _okButton;
	
	public GameObject _SuccessFailPopPrefab;
	public Transform _popPosition;
	private TextPopController _popController;
	
	public SpriteText _forgeText;

	public SpriteText _okButtonText;
    public SpriteText _titleText;
    public SpriteText _newAttributeText;

	/*singleton instance handle logic*/
	private static EquipmentUpgradeSuccessUIController _instance = null;
	/// <summary>
	/// Found in the scene on first use and again once the cached component is destroyed; a
	/// destroyed Unity object compares as null and false.
	/// </summary>
	public static EquipmentUpgradeSuccessUIController Instance 
	{
		get 
		{
			if(_instance == null || !_instance) 
			{
				_instance = FindObjectOfType(typeof(EquipmentUpgradeSuccessUIController)) as EquipmentUpgradeSuccessUIController;
			}
			return _instance;
		}
	}
	/*singleton instance handle end*/
	
	void OnDestroy()
	{
		_instance = null;
	}
	
	// Use this for initialization
	void Start ()
	{
		GameObject popUI = Instantiate( _SuccessFailPopPrefab ) as GameObject;
		
		_popController = popUI.GetComponent<TextPopController>();
		popUI.transform.parent = _popPosition;
		popUI.transform.localPosition = new Vector3( 0 , 0 , 0);
		_okButtonText.Text = LanguageTextManager.GetString("IDS_BUTTON_OK");
		_titleText.Text = LanguageTextManager.GetString("IDS_UPGRADE");
		_newAttributeText.Text = LanguageTextManager.GetString("IDS_NEW_ATTRIBUTE");
		
	}
	
	void Update()
	{
		
	}

    public void SetupItem(string name, int itemValue, int oldValue, string forgeText, string attAddText,
                            GameObject icon, GameObject mask, bool isWeapon, bool isSuccess)
	{
        // An empty attAddText means the attempt added no new attribute, so the new-attribute label
        // is hidden.
        if (string.Empty == attAddText)
        {
            _newAttributeText.Hide(true);
        }else
        {
            _newAttributeText.Hide(false);
        }
		_itemValue.Text = itemValue.ToString();
		_attAddText.Text = attAddText;
		_forgeText.Text = forgeText;
		_itemOldValue.Text = oldValue.ToString();
		
		// The previous icon and mask are detached before Destroy, so FindChild on the anchor no
		// longer sees them while the deferred destroy is pending.
		Transform itemIcon = _itemIconAnchor.FindChild("icon");
		if (null != itemIcon)
		{
			itemIcon.parent = null;
			Destroy(itemIcon.gameObject);
		}
		Transform itemMask = _itemIconAnchor.FindChild("mask");
		if (null != itemMask)
		{
			itemMask.parent = null;
			Destroy(itemMask.gameObject);
		}
		
		if (null != icon)
		{			
			icon.transform.parent = _itemIconAnchor;
			icon.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			icon.transform.name = "icon";
		}
		
		if (null != mask)
		{			
			mask.transform.parent = _itemIconAnchor;
			mask.transform.localPosition = new Vector3(0.0f, 0.0f, -1.1f);
			mask.transform.name = "mask";
		}

        if (isWeapon)
        {
            _attIcon.Hide(false);
            _defIcon.Hide(true);
        }
        else
        {
            _attIcon.Hide(true);
            _defIcon.Hide(false); 
        }

		_okButton.scriptWithMethodToInvoke = this;
		_okButton.methodToInvoke = "OnTapOKButton";
		
		if(isSuccess) {
			_itemName.Text = LanguageTextManager.GetString("IDS_UPGRADE_SUCCESS");
			_popController._text.Text = LanguageTextManager.GetString("IDS_UPGRADE_SUCCESS");
			SoundManager.Instance.PlaySoundEffect ("ui_upgrade_s");
		} else {
			_itemName.Text = LanguageTextManager.GetString("IDS_UPGRADE_FAIL");
			_popController._text.Text = LanguageTextManager.GetString("IDS_UPGRADE_FAIL");
			SoundManager.Instance.PlaySoundEffect ("ui_upgrade_f");
			
			// A failure before the fail tutorial is finished starts that tutorial at step
			// upgradeFail_10; OnTapOKButton then moves it to upgradeFail_20.
			if(!TutorialManager.Instance.IsTutorialUpgradeFailFinish) {
				TutorialManager.Instance.IsTutorialUpgradeFail = true;
				TutorialManager.Instance.EnterTutorialUI("upgradeFail_10");
			}	
		}
		
		_popController.BringIn();
	}

	public void OnTapOKButton()
	{
		if(TutorialManager.Instance.IsTutorialUI) {
			TutorialManager.Instance.ExitTutorialUI("show_upgrade_success_80");TutorialManager.Instance.EnterTutorialUI("click_store_90");
			HomeUIController.Instance._storeTab.controlIsEnabled = true;
		}
		else if (!TutorialManager.Instance.IsTutorialUpgradeFailFinish && TutorialManager.Instance.IsTutorialUpgradeFail) 
		{
			TutorialManager.Instance.ExitTutorialUI("upgradeFail_10");
			TutorialManager.Instance.EnterTutorialUI("upgradeFail_20");
		}
		
		
		InventoryController.Instance.RefreshButtons();
		InventoryController.Instance.RefreshEquipInfo();
		StoreUIController.Instance.RefreshBasicValue();
		
		// While the fail tutorial is active, the upgrade panel is set up again and reopened so the
		// tutorial can continue there.
		if (!TutorialManager.Instance.IsTutorialUpgradeFailFinish && TutorialManager.Instance.IsTutorialUpgradeFail) 
		{
			EquipmentUpgradeController.Instance.SetupPanel();
			HomeUIController.Instance.GoToEquipmentUpgrade();
		}
		else
		{
			ItemInventory item = InventoryController.Instance.SelectItemInventory;
			
			if(TutorialManager.Instance.IsTutorialUI) 
			{
				HomeUIController.Instance.DoGoToInventory();
			}
			else if (item == null || item.GetForgedTime() >= item.ItemData._level+2)
			{
				HomeUIController.Instance.DoGoToInventory();
			}
			else
			{
				EquipmentUpgradeController.Instance.SetupPanel();
				HomeUIController.Instance.GoToEquipmentUpgrade();
			}
		}
		
		if (TutorialManager.Instance.IsTutorialUI) 
		{
			InventoryController.Instance.Tutorial_click_store();
		}
	}
}
