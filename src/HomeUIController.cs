using UnityEngine;

/// <summary>
/// The home screens of the world map: the main menu and each screen's panel, one shown at a time,
/// and the tutorial's steps in the store.
/// </summary>
public class HomeUIController : MonoBehaviour
{
	public UIPanelBase _homePanel;
	public UIPanelBase _inventoryPanel;
	public UIPanelBase _storePanel;
	public UIPanelBase _blackSmithPanel;
	public UIPanelBase _equipmentUpgradePanel;
	public UIPanelBase _equipmentUpgradeSuccessPanel;
	public UIPanelBase _levelSelectPanel;
	public UIPanelBase _stageSelectPanel;
	public UIPanelBase _skillsPanel;
	public UIPanelBase _optionsPanel;
	public UIPanelBase _lobbyPanel;
	public UIPanelBase _roomPanel;

	public UIPanelTab _storeTab;
	public UIButton _storeBack;
	public UIButton[] _towerButtons;

	public bool isShowingAnyPopUp = false;
	public bool isShowingCompre = false;
	public bool isShowingEquipmentUpgrade = false;
	public bool isShowingOptions = false;
	public bool isShowingSkills = false;
	public bool isShowingStageSelect = false;
	public bool isShowingTowerSelect = false;

	public static HomeUIController Instance
	{
		get { return FindObjectOfType(typeof(HomeUIController)) as HomeUIController; }
	}

	/// <summary>
	/// Starts after the screens of the scene, so each has hooked its panel's transitions; then the
	/// screen the game asked for is shown.
	/// </summary>
	void Start()
	{
		if (GameManager.Instance.GoToInventory)
		{
			GameManager.Instance.GoToInventory = false;
			DoGoToInventory();
		}
		else
		{
			GoToHome(false);
		}
	}

	/// <summary>
	/// Dismisses every other shown panel and brings this one in, even when it is shown already, so
	/// its bring-in work runs again.
	/// </summary>
	void ShowPanel(UIPanelBase panel)
	{
		UIPanelBase[] panels = { _homePanel, _inventoryPanel, _storePanel, _blackSmithPanel,
			_equipmentUpgradePanel, _equipmentUpgradeSuccessPanel, _levelSelectPanel, _stageSelectPanel,
			_skillsPanel, _optionsPanel, _lobbyPanel, _roomPanel };
		foreach (UIPanelBase each in panels)
		{
			if (each != panel && each.gameObject.activeInHierarchy)
			{
				each.Dismiss();
			}
		}
		panel.BringIn();

		isShowingEquipmentUpgrade = panel == _equipmentUpgradePanel;
		isShowingOptions = panel == _optionsPanel;
		isShowingSkills = panel == _skillsPanel;
		isShowingStageSelect = panel == _levelSelectPanel;
		isShowingTowerSelect = panel == _stageSelectPanel;
	}

	public void GoToHome()
	{
		GoToHome(true);
	}

	/// <summary>
	/// The main menu; its floors are single player again.
	/// </summary>
	public void GoToHome(bool playSound)
	{
		if (playSound)
		{
			SoundManager.Instance.PlaySoundEffect("ui_button_back");
		}
		ShowPanel(_homePanel);
		GameManager.Instance.SelectedGameMode = GameManager.GameMode.SinglePlay;
	}

	public void DoGoToInventory()
	{
		ShowPanel(_inventoryPanel);
		InventoryController.Instance.Refresh();
	}

	/// <summary>
	/// In the UI tutorial, opening the store moves it from the store tab to the store's own step,
	/// where the store's back button stays off until the first purchase.
	/// </summary>
	public void DoGoToStore()
	{
		ShowPanel(_storePanel);
		StoreUIController.Instance.Refresh();
		if (TutorialManager.Instance.IsTutorialUI)
		{
			TutorialManager.Instance.ExitTutorialUI("click_store_90");
			TutorialManager.Instance.EnterTutorialUI("show_store_100");
			_storeBack.controlIsEnabled = false;
		}
	}

	public void GoToBlackSmith()
	{
		ShowPanel(_blackSmithPanel);
	}

	public void GoToEquipmentUpgrade()
	{
		ShowPanel(_equipmentUpgradePanel);
	}

	public void GoToEquipmentUpgradeSuccess()
	{
		ShowPanel(_equipmentUpgradeSuccessPanel);
	}

	/// <summary>
	/// The floor select, set up for the selected tower.
	/// </summary>
	public void GoToLevelSelect()
	{
		ShowPanel(_levelSelectPanel);
		LevelSelectController.Instance.Setup();
	}

	/// <summary>
	/// The tower select: only the unlocked towers can be chosen.
	/// </summary>
	public void GoToStageSelect()
	{
		ShowPanel(_stageSelectPanel);
		foreach (UIButton tower in _towerButtons)
		{
			tower.controlIsEnabled = GameManager.Instance.PlayerProfile.IsTowerUnLocked((string)tower.Data);
		}
	}

	/// <summary>
	/// A tower's button carries the tower's id: its tap sets the tower that the floor select reads,
	/// and opens the floor select.
	/// </summary>
	public void OnTowerSelectButtonInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			GameManager.Instance.SelectedTowerId = (string)(ptr.targetObj as IEZDragDrop).Data;
			GoToLevelSelect();
		}
	}

	public void GoToSkills()
	{
		ShowPanel(_skillsPanel);
	}

	public void GoToOptions()
	{
		ShowPanel(_optionsPanel);
	}

	public void GoToLobby()
	{
		DoGoToLobby();
	}

	public void DoGoToLobby()
	{
		ShowPanel(_lobbyPanel);
		LobbyController.Instance.Show();
	}

	public void GoToRoom()
	{
		ShowPanel(_roomPanel);
		RoomController.Instance.Show();
	}

	/// <summary>
	/// The last step of the UI tutorial: it is finished for good and saved, and the status bar's
	/// buy buttons come back.
	/// </summary>
	public void FinishTutorial()
	{
		TutorialManager.Instance.ExitTutorialUI("after_buy_110");
		TutorialManager.Instance.IsTutorialUIFInish = true;
		TutorialManager.Instance.IsTutorialUI = false;
		HomeStatesBarController.Instance.EnableBuyButton();
		GameManager.Instance.Save();
	}
}
