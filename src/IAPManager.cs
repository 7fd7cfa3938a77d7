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

	/// <summary>
	/// In a fight, the status bar's buy button asks over the pause window: the popup offers the bank
	/// entry that gives hard currency, bought through the platform's billing, or closes.
	/// </summary>
	public void ShowIapPurchaseConfirmHc()
	{
		ShowIapPurchaseConfirm(true);
	}

	public void ShowIapPurchaseConfirmSc()
	{
		ShowIapPurchaseConfirm(false);
	}

	string _confirmProductId;

	void ShowIapPurchaseConfirm(bool hardCurrency)
	{
		foreach (StoreData data in _storeDataList._dataTable)
		{
			if (data._isIap && (hardCurrency ? data.IapCost._hcCount : data.IapCost._scCount) > 0)
			{
				_confirmProductId = data.IapCost.IapId;
				ButtonConfig buy = new ButtonConfig { _text = LanguageTextManager.GetString("IDS_BUTTON_BUY"), script = this, _method = "OnConfirmPurchase" };
				ButtonConfig close = new ButtonConfig { _text = LanguageTextManager.GetString("IDS_BUTTON_CLOSE"), script = PopupManager.Instance, _method = "Close" };
				PopupManager.Instance.ShowPopup(string.Empty, LanguageTextManager.GetString(data._displayName), string.Empty, string.Empty, null, buy, null, close, null);
				return;
			}
		}
	}

	void OnConfirmPurchase()
	{
		PopupManager.Instance.Close();
		BuyProduct(_confirmProductId, true);
	}
}
