using System.Collections.Generic;

/// <summary>
/// The equipment kept for deconstruction, by item id with its count, and the money it costs. The
/// player's profile saves and loads the list.
/// </summary>
public class LootBag
{
	public static Dictionary<string, int> _equipmentList = new Dictionary<string, int>();

	/// <summary>
	/// Takes one of the item from the bag and gives one element of the item's level.
	/// </summary>
	public static void DeconstructEquipment(string itemId)
	{
		_equipmentList[itemId]--;
		if (_equipmentList[itemId] <= 0)
		{
			_equipmentList.Remove(itemId);
		}
		ItemData itemData = GameManager.Instance.ItemDatabase[itemId];
		GameManager.Instance.PlayerProfile.PlayerInventory.ChangeElementCount(itemData._level, 1);
	}

	public static void AddMoney(int amount)
	{
		GameManager.Instance.PlayerProfile.AddSoftCurrency(amount);
	}
}
