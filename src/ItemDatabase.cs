using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every item of the item lists, found by _nameId; an unknown id gives null.
/// </summary>
public class ItemDatabase : IEnumerable
{
	Dictionary<string, ItemData> _items = new Dictionary<string, ItemData>();
	StoreDatabase _storeDatabase = new StoreDatabase();

	public ItemDatabase(ItemDataList[] lists)
	{
		foreach (ItemDataList list in lists)
		{
			foreach (ItemData data in list.Items)
			{
				_items[data._nameId] = data;
			}
		}
	}

	public ItemData this[string id]
	{
		get
		{
			ItemData data;
			return id != null && _items.TryGetValue(id, out data) ? data : null;
		}
	}

	public StoreDatabase StoreDatabase
	{
		get { return _storeDatabase; }
	}

	public IEnumerator GetEnumerator()
	{
		return _items.Values.GetEnumerator();
	}
}
