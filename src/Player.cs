using UnityEngine;

public class Player : ActionController
{
	protected override void Awake()
	{
		// Set before base.Awake runs, so base setup already sees OBJ_PLAYER.
		ObjectType = EW_OBJECT_TYPE.OBJ_PLAYER;
		base.Awake();
	}

	/// <summary>
	/// The player is in the fight from the start, with its own stats.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		Spawn(_attributeList, "player");
	}

	/// <summary>
	/// The weapon and the armour take the attributes of the items equipped in the profile.
	/// </summary>
	protected override void EquitWeaponAndArmorData()
	{
		PlayerProfile profile = GameManager.Instance != null ? GameManager.Instance.PlayerProfile : null;
		if (profile != null)
		{
			foreach (EquipBase part in _equip)
			{
				if (part == null)
				{
					continue;
				}
				ItemData.ItemType itemClass = part is Attacker ? ItemData.ItemType.Weapon : ItemData.ItemType.Armor;
				ItemInfo info = profile.GetEquippedItemInfo((int)itemClass);
				if (info != null)
				{
					part._attributeList = profile.PlayerInventory.GetItemInventory(info).EquipAttList;
				}
			}
		}
		base.EquitWeaponAndArmorData();
	}
}
