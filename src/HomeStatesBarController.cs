/*
 * Shows the player's soft and hard currency counts and level on a status bar, and sends its two
 * buy buttons to the store or to an in-combat purchase prompt. Start enables or disables the
 * buttons by tutorial state, caches both currency counts from the player profile, fills the labels
 * and wires the button callbacks by method name. Update polls the profile each frame and rewrites
 * a currency label only when its cached count differs. The level label is written only in Start.
 */
using UnityEngine;

public class HomeStatesBarController : MonoBehaviour {

	public static HomeStatesBarController Instance {
		get {
			// The lookup reruns whenever the cached reference is null or points at a destroyed
			// object, using Unity's overloaded boolean test; OnDestroy clears it so a later scene
			// finds its own instance.
			if (null == _instance || (! _instance))
			{
				_instance = FindObjectOfType(typeof (HomeStatesBarController )) as HomeStatesBarController ;
			}
			return _instance;
		}
	}
	private static  HomeStatesBarController _instance = null ;
	/// <summary>
	/// These cached counts are what Update compares against the profile, so labels are rewritten
	/// only on change.
	/// </summary>
	private int _scCount = 0;
	private int _hcCount = 0;
	
	public SpriteText _textScCount;
	public SpriteText _textElementCount;
	public SpriteText _playerLevel;
	
	public UIButton _buyScButton;
	public UIButton _buyHcButton;

	void OnDestroy()
	{
		_instance = null;
	}

	public void DisableBuyButton()
	{
		_buyScButton.controlIsEnabled = false;
		_buyHcButton.controlIsEnabled = false;
	}

	public void EnableBuyButton()
	{
		_buyScButton.controlIsEnabled = true;
		_buyHcButton.controlIsEnabled = true;
	}

	// Use this for initialization
	void Start () {

		// Either tutorial mode keeps both buy buttons disabled.
		if ((TutorialManager.Instance.IsTutorialUI) || (TutorialManager.Instance.IsTutorialSkill))
		{
			DisableBuyButton();
		}
		else
		{
			EnableBuyButton();
		}

		if (null != GameManager.Instance)
		{
			_scCount = GameManager.Instance.PlayerProfile.CurrentSoftCurrency;
		    _hcCount = GameManager.Instance.PlayerProfile.CurrentHardCurrency;
		}
		
		Refresh();
		SetupButtons();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(null != GameManager.Instance)
		{
			if (_scCount != GameManager.Instance.PlayerProfile.CurrentSoftCurrency)
			{
				_scCount = GameManager.Instance.PlayerProfile.CurrentSoftCurrency;
				RefreshSc();
			}
			if (_hcCount != GameManager.Instance.PlayerProfile.CurrentHardCurrency)
			{
				_hcCount = GameManager.Instance.PlayerProfile.CurrentHardCurrency;
				RefreshHc();
			}
		}
	
	}
	
	private void SetupButtons()
	{
		if (null != _buyHcButton)
		{
			// The button calls back by name, so this string must match the private method BuyHc.
			_buyHcButton.scriptWithMethodToInvoke = this;
			_buyHcButton.methodToInvoke = "BuyHc";
		}
			
		if (null != _buyScButton)
		{
			_buyScButton.scriptWithMethodToInvoke = this;
			_buyScButton.methodToInvoke = "BuySc";
		}
	}
	
	private void BuyHc()
	{
		// Does nothing while PluginManager reports TapJoy open.
		if(PluginManager.Instance.IsTapJoyOpen()) return;
		
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");

		if(null != EquipmentUpgradeController.Instance)
		{
			EquipmentUpgradeController.Instance.FinishTutorialUpgradeFail();
		}
		
		// check state
		if (GameManager.Instance.CurrentState == GameManager.State.COMBAT)
		{
			// check combat mode
			CombatController.Instance.Pause();
			
			// In combat the game is paused and a purchase confirmation shown instead of leaving
			// for the store.
			IAPManager.Instance.ShowIapPurchaseConfirmHc();
		}
		else
		{
			HomeUIController.Instance.DoGoToStore();
			StoreUIController.Instance.GoToHc();
		}

	}
	
	private void BuySc()
	{
		if(PluginManager.Instance.IsTapJoyOpen()) return;
		
		SoundManager.Instance.PlaySoundEffect("ui_button_normal01");
		
		if(null != EquipmentUpgradeController.Instance)
		{
			EquipmentUpgradeController.Instance.FinishTutorialUpgradeFail();
		}
		
		// check state
		if (GameManager.Instance.CurrentState == GameManager.State.COMBAT)
		{
			// check combat mode
			CombatController.Instance.Pause();
			IAPManager.Instance.ShowIapPurchaseConfirmSc();
		}
		else
		{
			HomeUIController.Instance.DoGoToStore();
			StoreUIController.Instance.GoToSc();
		}
	
	}
	
	private void Refresh()
	{
		RefreshSc();
		RefreshHc();
		RefreshLevel();
	}
	
	private void RefreshLevel()
	{
		if (null != _playerLevel && null != GameManager.Instance)
		{
			string levelStr = LanguageTextManager.GetString("IDS_LEVEL");
			// The localized string serves as a format pattern that receives the current level.
			_playerLevel.Text = string.Format(levelStr, GameManager.Instance.PlayerProfile.CurrentLevel);
		} 
	}
	
	private void RefreshSc()
	{	
		// _textScCount must be assigned, since it is used without a null check.
		_textScCount.Text = StringUtils.GetSplitNumberString(_scCount);
	}
	
	private void RefreshHc()
	{
		_textElementCount.Text = StringUtils.GetSplitNumberString(_hcCount);
	}
	
	public void Show(bool show)
	{
		// Toggles this object together with all of its children.
		gameObject.SetActiveRecursively(show);
	}
}
