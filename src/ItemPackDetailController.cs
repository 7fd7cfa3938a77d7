using UnityEngine;

/// <summary>
/// The detail of a pack offer: its name and each item it holds with its count.
/// </summary>
public class ItemPackDetailController : MonoBehaviour
{
	public UIPanelBase _panel;
	public SpriteText _packName;
	public SpriteText[] _itemTexts;

	public static ItemPackDetailController Instance
	{
		get { return FindObjectOfType(typeof(ItemPackDetailController)) as ItemPackDetailController; }
	}

	public void ShowItemPackDetail(StoreData storeData)
	{
		_packName.Text = LanguageTextManager.GetString(storeData._displayName);
		for (int i = 0; i < _itemTexts.Length; i++)
		{
			_itemTexts[i].Text = string.Empty;
			if (i < storeData.Items.Length)
			{
				ItemData itemData = GameManager.Instance.ItemDatabase[storeData.Items[i].ItemID];
				_itemTexts[i].Text = LanguageTextManager.GetString(itemData._displayName) + " x" + storeData.Items[i].Count;
			}
		}
		_panel.BringIn();
	}

	public void Hide()
	{
		_panel.Dismiss();
	}
}
