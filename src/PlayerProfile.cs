using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's lasting state: currencies, level, the inventory and the combat loot bag, the
/// equipped items, unlocked towers and levels with their ranks, unlocked skills and skill upgrade
/// levels, the chosen server area and a few counters.
/// </summary>
public class PlayerProfile
{
	GameObject[] _equipmentPrefabs;
	PlayerLevelConfigDataBase _levelTable;

	int _softCurrency;
	int _hardCurrency;
	int _level = 1;
	int _featuredAppCount;
	int _serverAreaId;
	bool _serverAreaHaveSelected;
	int _upgradeWeaponTimes;
	int _upgradeSkillTimes;

	PlayerInventory _playerInventory = new PlayerInventory();
	PlayerInventory _tempInventory = new PlayerInventory();
	List<string> _towerUnlocked = new List<string>();
	Dictionary<string, int> _levelUnlocked = new Dictionary<string, int>();
	Dictionary<string, bool> _skillUnlock = new Dictionary<string, bool>();
	Dictionary<string, int> _skillUpgradeLevels = new Dictionary<string, int>();

	/// <summary>
	/// equipmentPrefabs gets the model of the item equipped in each class slot.
	/// </summary>
	public PlayerProfile(GameObject[] equipmentPrefabs, PlayerLevelConfigDataBase levelTable)
	{
		_equipmentPrefabs = equipmentPrefabs;
		_levelTable = levelTable;
	}

	public int CurrentSoftCurrency
	{
		get { return _softCurrency; }
	}

	public int CurrentHardCurrency
	{
		get { return _hardCurrency; }
	}

	public int CurrentLevel
	{
		get { return _level; }
	}

	public int FeaturedAppCount
	{
		get { return _featuredAppCount; }
		set { _featuredAppCount = value; }
	}

	public int ServerAreaId
	{
		get { return _serverAreaId; }
		set { _serverAreaId = value; }
	}

	public bool ServerAreaHaveSelected
	{
		get { return _serverAreaHaveSelected; }
		set { _serverAreaHaveSelected = value; }
	}

	public int UpgradeWeaponTimes
	{
		get { return _upgradeWeaponTimes; }
		set { _upgradeWeaponTimes = value; }
	}

	public int UpgradeSkillTimes
	{
		get { return _upgradeSkillTimes; }
		set { _upgradeSkillTimes = value; }
	}

	public PlayerInventory PlayerInventory
	{
		get { return _playerInventory; }
	}

	/// <summary>
	/// The loot picked up in the current fight.
	/// </summary>
	public PlayerInventory TempInventory
	{
		get { return _tempInventory; }
	}

	/// <summary>
	/// Level id to its best rank (1 = GS_RANK_1 ... 6 = GS_RANK_6, 0 = not yet ranked).
	/// </summary>
	public Dictionary<string, int> LevelUnlocked
	{
		get { return _levelUnlocked; }
	}

	/// <summary>
	/// The skills unlocked, by their name id, such as "IDS_SKILL_DEFENSE".
	/// </summary>
	public Dictionary<string, bool> SkillUnlock
	{
		get { return _skillUnlock; }
	}

	public void AddSoftCurrency(int amount)
	{
		_softCurrency += amount;
	}

	public void AddHardCurrency(int amount)
	{
		_hardCurrency += amount;
	}

	/// <summary>
	/// Takes the cost when both currencies cover it; otherwise takes nothing and answers false.
	/// </summary>
	public bool TryApplyCost(Cost cost, string description, string category, string note)
	{
		if (_softCurrency < cost.SoftCurrency || _hardCurrency < cost.HardCurrency)
		{
			return false;
		}
		_softCurrency -= cost.SoftCurrency;
		_hardCurrency -= cost.HardCurrency;
		return true;
	}

	/// <summary>
	/// Empties the loot bag of the last fight.
	/// </summary>
	public void ClearAction()
	{
		_tempInventory = new PlayerInventory();
	}

	public void UnlockTower(string towerId)
	{
		if (!_towerUnlocked.Contains(towerId))
		{
			_towerUnlocked.Add(towerId);
		}
	}

	public bool IsTowerUnLocked(string towerId)
	{
		return _towerUnlocked.Contains(towerId);
	}

	public void UnlockLevel(string levelId, int rank)
	{
		_levelUnlocked[levelId] = rank;
	}

	public bool IsLevelUnLocked(string levelId)
	{
		return _levelUnlocked.ContainsKey(levelId);
	}

	/// <summary>
	/// The rank text of the level's best rank, or string.Empty when it has none.
	/// </summary>
	public string GetLevelRank(string levelId)
	{
		int rank;
		if (!_levelUnlocked.TryGetValue(levelId, out rank))
		{
			return string.Empty;
		}
		GameConst gameConst = GameManager.Instance.LateGameConst;
		string[] ranks = { string.Empty, gameConst.GS_RANK_1, gameConst.GS_RANK_2, gameConst.GS_RANK_3,
			gameConst.GS_RANK_4, gameConst.GS_RANK_5, gameConst.GS_RANK_6 };
		return rank > 0 && rank < ranks.Length ? ranks[rank] : string.Empty;
	}

	/// <summary>
	/// The upgrade level of a skill route, such as "dash_damage"; 0 when never upgraded.
	/// </summary>
	public int GetSkillUpgradLevel(string attributeId)
	{
		int level;
		return _skillUpgradeLevels.TryGetValue(attributeId, out level) ? level : 0;
	}

	/// <summary>
	/// The levels of the damage, rage and special routes of a skill, such as "charge".
	/// </summary>
	public void GetSkillUpgradLevel(string skill, out int damage, out int rage, out int special)
	{
		damage = GetSkillUpgradLevel(skill + "_" + EW_CONST.SKILL_UPGRADE_ROUTE_DAMAGE);
		rage = GetSkillUpgradLevel(skill + "_" + EW_CONST.SKILL_UPGRADE_ROUTE_RAGE);
		special = GetSkillUpgradLevel(skill + "_" + EW_CONST.SKILL_UPGRADE_ROUTE_SPECIAL);
	}

	public void SetSkillUpgradeLevel(string attributeId, int level)
	{
		_skillUpgradeLevels[attributeId] = level;
	}

	/// <summary>
	/// The info of the item equipped in that class slot, or null.
	/// </summary>
	public ItemInfo GetEquippedItemInfo(int itemClass)
	{
		foreach (ItemInventory item in _playerInventory.Inventory)
		{
			if (item.ItemInfo.IsEquiped && item.ItemData._class == itemClass)
			{
				return item.ItemInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Equips the item in its class slot in place of the one there.
	/// </summary>
	public void EquipItem(ItemData itemData, ItemInfo itemInfo)
	{
		ItemInfo equipped = GetEquippedItemInfo(itemData._class);
		if (equipped != null)
		{
			equipped.IsEquiped = false;
		}
		itemInfo.IsEquiped = true;
		_equipmentPrefabs[itemData._class] = itemData._instancePrefab;
	}

	public void Save(SaveObject saveObject, SaveDocument document)
	{
		saveObject["SoftCurrency"] = _softCurrency;
		saveObject["HardCurrency"] = _hardCurrency;
		saveObject["Level"] = _level;
		saveObject["FeaturedAppCount"] = _featuredAppCount;
		saveObject["ServerAreaId"] = _serverAreaId;
		saveObject["ServerAreaHaveSelected"] = _serverAreaHaveSelected;
		saveObject["UpgradeWeaponTimes"] = _upgradeWeaponTimes;
		saveObject["UpgradeSkillTimes"] = _upgradeSkillTimes;

		SaveObject inventoryObject = new SaveObject();
		_playerInventory.Save(inventoryObject, document);
		saveObject["Inventory"] = inventoryObject;

		SaveArray towers = new SaveArray();
		foreach (string towerId in _towerUnlocked)
		{
			towers.Add(towerId);
		}
		saveObject["TowerUnlocked"] = towers;

		SaveArray skills = new SaveArray();
		foreach (string skill in _skillUnlock.Keys)
		{
			skills.Add(skill);
		}
		saveObject["SkillUnlock"] = skills;

		saveObject["LevelUnlocked"] = SaveDictionary(_levelUnlocked);
		saveObject["SkillUpgradeLevels"] = SaveDictionary(_skillUpgradeLevels);
		saveObject["LootBag"] = SaveDictionary(LootBag._equipmentList);
	}

	public void Load(SaveObject saveObject, SaveDocument document)
	{
		_softCurrency = (int)saveObject["SoftCurrency"];
		_hardCurrency = (int)saveObject["HardCurrency"];
		_level = (int)saveObject["Level"];
		_featuredAppCount = (int)saveObject["FeaturedAppCount"];
		_serverAreaId = (int)saveObject["ServerAreaId"];
		_serverAreaHaveSelected = (bool)saveObject["ServerAreaHaveSelected"];
		_upgradeWeaponTimes = (int)saveObject["UpgradeWeaponTimes"];
		_upgradeSkillTimes = (int)saveObject["UpgradeSkillTimes"];

		_playerInventory.Reset();
		_playerInventory.Load((SaveObject)saveObject["Inventory"], document);

		_towerUnlocked.Clear();
		foreach (string towerId in (SaveArray)saveObject["TowerUnlocked"])
		{
			_towerUnlocked.Add(towerId);
		}

		_skillUnlock.Clear();
		foreach (string skill in (SaveArray)saveObject["SkillUnlock"])
		{
			_skillUnlock[skill] = true;
		}

		LoadDictionary((SaveObject)saveObject["LevelUnlocked"], _levelUnlocked);
		LoadDictionary((SaveObject)saveObject["SkillUpgradeLevels"], _skillUpgradeLevels);
		LoadDictionary((SaveObject)saveObject["LootBag"], LootBag._equipmentList);

		for (int i = 0; i < _equipmentPrefabs.Length; i++)
		{
			_equipmentPrefabs[i] = null;
		}
		foreach (ItemInventory item in _playerInventory.Inventory)
		{
			if (item.ItemInfo.IsEquiped)
			{
				_equipmentPrefabs[item.ItemData._class] = item.ItemData._instancePrefab;
			}
		}
	}

	static SaveObject SaveDictionary(Dictionary<string, int> dictionary)
	{
		SaveObject saveObject = new SaveObject();
		foreach (KeyValuePair<string, int> pair in dictionary)
		{
			saveObject[pair.Key] = pair.Value;
		}
		return saveObject;
	}

	static void LoadDictionary(SaveObject saveObject, Dictionary<string, int> dictionary)
	{
		dictionary.Clear();
		foreach (string key in saveObject.Keys)
		{
			dictionary[key] = (int)saveObject[key];
		}
	}
}
