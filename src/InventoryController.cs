using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inventory screen: one card for each item of the player's inventory, the selected item and
/// the buttons that act on it.
/// </summary>
public class InventoryController : MonoBehaviour
{
	public UIScrollList _itemList;
	public GameObject _itemCardPrefab;
	public UIButton _upgradeButton;

	private ItemInventory _selectItemInventory;
	private List<ItemCardBoxController> _cards = new List<ItemCardBoxController>();

	public static InventoryController Instance
	{
		get { return FindObjectOfType(typeof(InventoryController)) as InventoryController; }
	}

	public ItemInventory SelectItemInventory
	{
		get { return _selectItemInventory; }
	}

	/// <summary>
	/// Builds the cards again in the inventory's sorted order; each card is named after its
	/// item's id.
	/// </summary>
	public void Refresh()
	{
		_itemList.ClearList(true);
		_cards.Clear();
		PlayerInventory inventory = GameManager.Instance.PlayerProfile.PlayerInventory;
		inventory.Sort();
		foreach (ItemInventory item in inventory.Inventory)
		{
			GameObject card = Instantiate(_itemCardPrefab) as GameObject;
			card.name = item.ItemInfo.Id.ToString();
			_itemList.AddItem(card);
			ItemCardBoxController cardController = card.GetComponent<ItemCardBoxController>();
			cardController.FillData(ItemCardBoxController.CardMode.INVENTORY, item, null);
			_cards.Add(cardController);
		}
		RefreshButtons();
	}

	public void OnItemSelected(ItemCardBoxController card, ItemInventory item)
	{
		_selectItemInventory = item;
		foreach (ItemCardBoxController each in _cards)
		{
			each.Selected = each == card;
		}
		RefreshButtons();
	}

	public void RefreshEquipInfo()
	{
		foreach (ItemCardBoxController card in _cards)
		{
			card.RefreshEquipInfo();
		}
	}

	public void RefreshCountInfo()
	{
		foreach (ItemCardBoxController card in _cards)
		{
			card.RefreshCountInfo();
		}
	}

	/// <summary>
	/// Only a selected weapon or armour below its forge limit (its level + 2 forges) can be upgraded.
	/// </summary>
	public void RefreshButtons()
	{
		bool equipment = false;
		if (_selectItemInventory != null)
		{
			ItemData.ItemType type = ItemData.GetItemType(_selectItemInventory.ItemData);
			equipment = (type == ItemData.ItemType.Weapon || type == ItemData.ItemType.Armor) && _selectItemInventory.GetForgedTime() < _selectItemInventory.ItemData._level + 2;
		}
		_upgradeButton.controlIsEnabled = equipment;
	}

	/// <summary>
	/// The tutorial's step that points at the store tab: the upgrade button is off until an item
	/// is selected again.
	/// </summary>
	public void Tutorial_click_store()
	{
		_upgradeButton.controlIsEnabled = false;
	}

	/// <summary>
	/// The upgrade button: the upgrade screen, set up for the selected item.
	/// </summary>
	public void Upgrade()
	{
		EquipmentUpgradeController.Instance.SetupPanel();
		HomeUIController.Instance.GoToEquipmentUpgrade();
	}
}
