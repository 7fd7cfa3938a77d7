using UnityEngine;

/// <summary>
/// Purchases with real money. The store plugin reports a paid product to GameManager.BuyComplete,
/// which hands it here: the bank entry with that product id credits its currencies.
/// </summary>
public class IAPManager : MonoBehaviour
{
	public StoreDataList _storeDataList;
	public bool _isPurchaseTransactionning = false;

	static IAPManager _instance;
	public static IAPManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(IAPManager)) as IAPManager;
			}
			return _instance;
		}
	}

	public void BuyComplete(string productId)
	{
		_isPurchaseTransactionning = false;
		foreach (StoreData data in _storeDataList._dataTable)
		{
			if (data._isIap && data.IapCost.IapId == productId)
			{
				GameManager.Instance.PlayerProfile.AddHardCurrency(data.IapCost._hcCount);
				GameManager.Instance.PlayerProfile.AddSoftCurrency(data.IapCost._scCount);
				GameManager.Instance.Save();
				return;
			}
		}
		Debug.LogError("BuyComplete: unknown product " + productId);
	}

	/// <summary>
	/// Starts the platform purchase of a bank product. A paid one comes back through BuyComplete;
	/// an unpaid one ends the transaction with nothing credited.
	/// </summary>
	public void BuyProduct(string productId, bool fromCombat)
	{
		_isPurchaseTransactionning = true;
		if (!CZalvodorIAPInterface.BuyProduct(productId))
		{
			_isPurchaseTransactionning = false;
			Debug.Log("BuyProduct: " + productId + " not paid");
		}
	}

	/// <summary>
	/// The price text the store platform gives for a product; the platform here reports none.
	/// </summary>
	public string GetProductPriceStr(string productId)
	{
		return string.Empty;
	}

	public void ShowIapPurchaseConfirmHc()
	{
		throw new System.NotImplementedException();
	}

	public void ShowIapPurchaseConfirmSc()
	{
		throw new System.NotImplementedException();
	}
}
