/*
 * Holds the data of one store offer, with nested types for an item line and for a real-money cost;
 * it contains no logic. The getters return the stored arrays and objects themselves, so a change
 * made through them changes the offer.
 */
using UnityEngine;

/// <summary>
/// One offer of the store: items for a cost, or a bank entry bought with real money (_isIap).
/// Times are "year,month,day,hour,minute,second"; "0" means no limit.
/// </summary>
[System.Serializable]
public class StoreData
{
	[System.Serializable]
	public class StoreItem
	{
		public string ItemID;
		/// <summary>
		/// Count starts at 1, so a newly added item line stands for a single unit until it is
		/// changed.
		/// </summary>
		public int Count = 1;
	}

	[System.Serializable]
	public class StoreIapCost
	{
		public string IapId;
		public int _hcCount;
		public int _scCount;
	}

	public string _id;
	public string _displayName;
	public bool _isIap;
	public bool _isNew;
	public bool _sugestedItem;
	public GameObject _storeIcon;
	public StoreItem[] _items = new StoreItem[0];
	public Cost _buyCost = new Cost();
	public float _saleOff;
	public Cost _saleOffBuyCost = new Cost();
	public StoreIapCost _iapCost = new StoreIapCost();
	public StoreIapCost _saleOffIapCost = new StoreIapCost();
	/// <summary>
	/// All four time strings default to "0", and nothing in this class parses or checks them.
	/// </summary>
	public string _saleStartTime = "0";
	public string _saleEndTime = "0";
	public string _visibleStartTime = "0";
	public string _visibleEndTime = "0";

	public string Id
	{
		get { return _id; }
	}

	public StoreItem[] Items
	{
		get { return _items; }
	}

	public GameObject StoreIcon
	{
		get { return _storeIcon; }
	}

	public bool SugestedItem
	{
		get { return _sugestedItem; }
	}

	public Cost BuyCost
	{
		get { return _buyCost; }
	}

	public StoreIapCost IapCost
	{
		get { return _iapCost; }
	}

	public StoreIapCost SaleOffIapCost
	{
		get { return _saleOffIapCost; }
	}
}
