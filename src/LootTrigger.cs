using UnityEngine;

/// <summary>
/// Marks an actor that drops loot when it is destroyed: coins, and with a chance one of the items
/// (equipment, rolled when picked up, or an element), each a LootObject made from _lootPrefab.
/// </summary>
public class LootTrigger : MonoBehaviour
{
	public GameObject _lootPrefab;
	public int _coinMin;
	public int _coinMax;
	public string[] _itemIds = new string[0];
	public float _itemRate;

	/// <summary>
	/// Coins from _coinMin to _coinMax, and an item with the chance _itemRate.
	/// </summary>
	public void Drop(Vector3 position)
	{
		if (_coinMax > 0)
		{
			MakeLoot(position, EW_LOOT_OBJ_TYPE.LOOT_COIN, string.Empty, Random.Range(_coinMin, _coinMax + 1));
		}
		if (_itemIds.Length > 0 && Random.Range(0f, 1f) < _itemRate)
		{
			ItemData item = GameManager.Instance.ItemDatabase[_itemIds[Random.Range(0, _itemIds.Length)]];
			bool element = ItemData.GetItemType(item) == ItemData.ItemType.Element;
			LootObject loot = MakeLoot(position + Vector3.right, element ? EW_LOOT_OBJ_TYPE.LOOT_ELEMENT : EW_LOOT_OBJ_TYPE.LOOT_EQUIPMENT, item._nameId, 1);
			if (item._dropPrefab != null)
			{
				((GameObject)Instantiate(item._dropPrefab)).transform.parent = loot.transform;
			}
		}
	}

	LootObject MakeLoot(Vector3 position, EW_LOOT_OBJ_TYPE type, string itemId, int count)
	{
		GameObject go = Instantiate(_lootPrefab, position, Quaternion.identity) as GameObject;
		LootObject loot = go.GetComponent<LootObject>();
		loot.LootType = type;
		loot.LootObjId = itemId;
		loot.LootObjCount = count;
		return loot;
	}
}
