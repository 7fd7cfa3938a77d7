using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store screen: a soft currency tab and a hard currency tab, each with one card for each
/// offer of the store that costs, or for the bank gives, that currency.
/// </summary>
public class StoreUIController : MonoBehaviour
{
	public UIScrollList _itemList;
	public GameObject _storeCardPrefab;
	public UIPanelTab _scTab;
	public UIPanelTab _hcTab;

	private bool _isHc = false;
	private List<StoreCardBoxController> _cards = new List<StoreCardBoxController>();

	public static StoreUIController Instance
	{
		get { return FindObjectOfType(typeof(StoreUIController)) as StoreUIController; }
	}

	public StoreData GetStoreData(string storeId)
	{
		foreach (StoreData data in IAPManager.Instance._storeDataList._dataTable)
		{
			if (data.Id == storeId)
			{
				return data;
			}
		}
		return null;
	}

	public void GoToSc()
	{
		_isHc = false;
		Refresh();
	}

	public void GoToHc()
	{
		_isHc = true;
		Refresh();
	}

	/// <summary>
	/// Builds the cards of the chosen tab again; each card is named after its offer's id. A card
	/// is listed before it is filled, since a timed offer that is over removes itself while it is
	/// filled.
	/// </summary>
	public void Refresh()
	{
		_scTab.Value = !_isHc;
		_hcTab.Value = _isHc;
		_itemList.ClearList(true);
		_cards.Clear();
		foreach (StoreData data in IAPManager.Instance._storeDataList._dataTable)
		{
			bool hc = data.BuyCost.HardCurrency > 0 || data.IapCost._hcCount > 0;
			if (hc != _isHc)
			{
				continue;
			}
			GameObject card = Instantiate(_storeCardPrefab) as GameObject;
			card.name = data.Id;
			_itemList.AddItem(card);
			StoreCardBoxController cardController = card.GetComponent<StoreCardBoxController>();
			_cards.Add(cardController);
			cardController.FillData(data);
		}
	}

	public void RemoveItem(StoreCardBoxController card)
	{
		_cards.Remove(card);
		Destroy(card.gameObject);
	}

	public void OnSelect(StoreCardBoxController card)
	{
		foreach (StoreCardBoxController each in _cards)
		{
			each.Selected = each == card;
		}
	}

	public void RefreshOwnCount()
	{
		foreach (StoreCardBoxController card in _cards)
		{
			card.RefreshOwnCount();
		}
	}

	public void RefreshBasicValue()
	{
		foreach (StoreCardBoxController card in _cards)
		{
			card.RefreshBasicValue();
		}
	}
}
