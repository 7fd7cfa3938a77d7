/*
 * Holds the player's item list and hands out item ids from a counter that starts at 100 and is
 * saved with the list. AddItem stacks Element and Drug items onto an existing entry with the same
 * name id and gives every other item its own entry; lookups match by ItemInfo id or by name id.
 * The tutorial helpers locate definitions in the game's database by class or level and read or
 * adjust their stacks. Sort orders by a packed numeric key, SortByScore by equipment score alone.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerInventory
{
    /// <summary>
    /// Next id to hand out; CreateItemInfo returns the current value and then increments, so the
    /// first id is 100 and the counter becomes 101.
    /// </summary>
    private int incrementId = 100;
    private List<ItemInventory> _inventory = new List<ItemInventory>();

    public List<ItemInventory> Inventory
    {
        get { return _inventory; }
    }

    public ItemInfo CreateItemInfo()
    {
        ItemInfo info = new ItemInfo();
        info.Id = incrementId++;
        return info;
    }

    public ItemInfo AddItem(ItemData itemData, ItemInfo info, int amount)
    {
        return AddItem(itemData, info, null, amount);
    }

    public ItemInfo AddItem(ItemData itemData, int amount)
    {
        ItemInfo info = CreateItemInfo();
        return AddItem(itemData, info, null, amount);
    }

    public ItemInfo AddItem(ItemData itemData, ItemInfo info, EquipAttList equipAttList)
    {
        return AddItem(itemData, info, equipAttList, 1);
    }

    /// <summary>
    /// An empty attribute list is created whenever none is passed, even for items that then stack.
    /// When an Element or Drug merges into an existing entry only its amount changes and the passed
    /// info is returned unchanged, so null in gives null out; new entries get a fresh id if info is
    /// null and are marked new.
    /// </summary>
    public ItemInfo AddItem(ItemData itemData, ItemInfo info, EquipAttList equipAttList, int amount)
    {
        if (equipAttList == null)
        {
            equipAttList = ScriptableObject.CreateInstance<EquipAttList>();
        }
        ItemData.ItemType itemType = ItemData.GetItemType(itemData);
        if (itemType == ItemData.ItemType.Element || itemType == ItemData.ItemType.Drug)
        {
            ItemInventory item = GetItemInventory(itemData);
            if (item != null)
            {
                item.Amount += amount;
            }
            else
            {
                item = new ItemInventory();
                item.ItemData = itemData;
                item.Amount = amount;
                item.EquipAttList = equipAttList;
                if (info == null)
                {
                    info = CreateItemInfo();
                }
                item.ItemInfo = info;
                item.IsNew = true;
                _inventory.Add(item);
            }
        }
        else
        {
            ItemInventory item = new ItemInventory();
            item.ItemData = itemData;
            item.Amount = amount;
            item.EquipAttList = equipAttList;
            if (info == null)
            {
                info = CreateItemInfo();
            }
            item.ItemInfo = info;
            item.IsNew = true;
            _inventory.Add(item);
        }

        return info;
    }

    /// <summary>
    /// Each copied item gets a fresh id from this inventory's counter, so the source's ids and
    /// equipped flags are not carried over; for stackable items the id is used up even when the
    /// amount merges into an existing entry.
    /// </summary>
    public void AddPlayerInventory(PlayerInventory playerInventory)
    {
        foreach (ItemInventory item in playerInventory.Inventory)
        {
            ItemInfo info = CreateItemInfo();
            AddItem(item.ItemData, info, item.EquipAttList, item.Amount);
        }
    }

    /// <summary>
    /// Returns right after the first match, so the list is not enumerated again after Remove
    /// changes it.
    /// </summary>
    public void RemoveItemInventory(ItemInfo itemInfo)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item.ItemInfo.Id == itemInfo.Id)
            {
                _inventory.Remove(item);
                return;
            }
        }
    }

    /// <summary>
    /// Logs an error and returns null when no entry has that id.
    /// </summary>
    public ItemInventory GetItemInventory(ItemInfo itemInfo)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item.ItemInfo.Id == itemInfo.Id)
                return item;
        }
        Logger.logError(LOG_TYPE.Normal, "GetItemInventory:" + itemInfo);
        return null;
    }

    /// <summary>
    /// Returns the first entry with the same name id, which for Element and Drug items is their
    /// single stack.
    /// </summary>
    public ItemInventory GetItemInventory(ItemData itemData)
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item.ItemData._nameId == itemData._nameId)
                return item;
        }
        return null;
    }

    //----------------------------- Functions for tutorial --------------------------------------------
    //interface for: get probability drug count
    public int GetDrugCount(int drugId)
    {
        // Only the first Drug definition whose class equals drugId is checked; its stack amount is
        // returned, or 0 when the player has none or no definition matches.
        foreach (ItemData itemData in GameManager.Instance.ItemDatabase)
        {
            ItemData.ItemType itemType = ItemData.GetItemType(itemData);
            if (itemType == ItemData.ItemType.Drug && itemData._class == drugId)
            {
                ItemInventory drugItem = GetItemInventory(itemData);
                if (drugItem != null)
                {
                    return drugItem.Amount;
                }
                else
                {
                    return 0;
                }
            }
        }
        return 0;
    }

    //interface for: change probability drug amount
    public bool ChangeDrugCount(int drugId, int count)
    {
        // For a Drug definition with that class and an existing stack, count is added; a total
        // below zero is clamped to 0 and returns false, otherwise the scan goes on. Without a
        // stack, a positive count creates one and returns true, zero returns true and a negative
        // count false. If nothing returns earlier the result is true. Example: stack 3 and count
        // -5 leave 0 and return false.
        foreach (ItemData itemData in GameManager.Instance.ItemDatabase)
        {
            ItemData.ItemType itemType = ItemData.GetItemType(itemData);
            if (itemType == ItemData.ItemType.Drug && itemData._class == drugId)
            {
                ItemInventory drugItem = GetItemInventory(itemData);
                if (drugItem != null)
                {
                    drugItem.Amount += count;
                    if (drugItem.Amount < 0)
                    {
                        drugItem.Amount = 0;
                        return false;
                    }
                }
                else
                {
                    if (count > 0)
                    {
                        AddItem(itemData, count);
                        return true;
                    }
                    return count == 0;
                }
            }
        }
        return true;
    }

    public int GetElementCount(int elementLevel)
    {
        // Checks only the first Element definition with that level, returning its stack amount or
        // 0.
        foreach (ItemData itemData in GameManager.Instance.ItemDatabase)
        {
            ItemData.ItemType itemType = ItemData.GetItemType(itemData);
            if (itemType == ItemData.ItemType.Element && itemData._level == elementLevel)
            {
                ItemInventory elementItem = GetItemInventory(itemData);
                if (elementItem != null)
                {
                    return elementItem.Amount;
                }
                else
                {
                    return 0;
                }
            }
        }
        return 0;
    }

    public bool ChangeElementCount(int elementLevel, int count)
    {
        // Follows the same add, clamp and return rules as ChangeDrugCount, matching Element
        // definitions by level.
        foreach (ItemData itemData in GameManager.Instance.ItemDatabase)
        {
            ItemData.ItemType itemType = ItemData.GetItemType(itemData);
            if (itemType == ItemData.ItemType.Element && itemData._level == elementLevel)
            {
                ItemInventory elementItem = GetItemInventory(itemData);
                if (elementItem != null)
                {
                    elementItem.Amount += count;
                    if (elementItem.Amount < 0)
                    {
                        elementItem.Amount = 0;
                        return false;
                    }
                }
                else
                {
                    if (count > 0)
                    {
                        AddItem(itemData, count);
                        return true;
                    }
                    return count == 0;
                }
            }
        }
        return true;
    }
    //----------------------------- Functions for tutorial --------------------------------------------

    public void Reset()
    {
        // Clears only the items; the id counter keeps its value.
        _inventory.Clear();
    }

    public void Save(SaveObject saveObject, SaveDocument document)
    {
        // save the incrementId
        saveObject["IncrementId"] = incrementId;

        //save the equipinventory
        SaveArray array = new SaveArray();
        // Items are written in list order, each as a nested object, so Load restores the same
        // order.
        foreach (ItemInventory item in _inventory)
        {
            SaveObject itemInventoryObject = new SaveObject();
            item.Save(itemInventoryObject, document);
            array.Add(itemInventoryObject);
        }

        saveObject["Items"] = array;
    }

    public void Load(SaveObject saveObject, SaveDocument document)
    {
        // Item loading looks definitions up in the game's database, so nothing is read without a
        // GameManager instance.
        if (GameManager.Instance == null)
            return;

        incrementId = (int)saveObject["IncrementId"];

        //load the equipinventory
        SaveArray array = (SaveArray)saveObject["Items"];
        // Loaded items are appended to whatever the list already holds; Reset empties it.
        foreach (SaveObject itemInventoryObject in array)
        {
            ItemInventory inventory = new ItemInventory();
            inventory.Load(itemInventoryObject, document);
            _inventory.Add(inventory);
        }
    }

    public void Sort()
    {
        _inventory.Sort(SortInventoryCompare);
    }

    public void SortByScore()
    {
        _inventory.Sort(ScoreCompare);
    }

    /// <summary>
    /// Ascending order: the lower score comes first.
    /// </summary>
    private int ScoreCompare(ItemInventory item1, ItemInventory item2)
    {
        int score1 = item1.GetScore();
        int score2 = item2.GetScore();
        if (score1 > score2)
            return 1;
        else if (score1 < score2)
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// Packs the sort criteria into one integer, larger sorting first: type, then class (both
    /// subtracted from 10 so smaller values rank higher), then equipped, then usable at the current
    /// level, then score in the lowest digits. Example: type 1, class 2, equipped, usable and score
    /// 500 give 900000000 + 80000000 + 1000000 + 100000 + 500 = 981100500.
    /// </summary>
    private int SortInventoryCompare(ItemInventory item1, ItemInventory item2)
    {
        int CurrentLevel = GameManager.Instance.PlayerProfile.CurrentLevel;
        const int bigBase = 100000000;
        const int normalBase = 10000000;
        const int base1 = 1000000;
        const int base2 = 100000;

        int equipped1 = 0;
        int equipped2 = 0;
        if (item1.ItemInfo.IsEquiped)
        {
            equipped1 = 1;
        }
        if (item2.ItemInfo.IsEquiped)
        {
            equipped2 = 1;
        }

        // Usable means a weapon or armor whose _enableLevel is at most the profile's current
        // level; other types stay 0.
        int enable1 = 0;
        int enable2 = 0;
        if (ItemData.GetItemType(item1.ItemData) == ItemData.ItemType.Weapon)
        {
            WeaponData weaponData1 = (WeaponData)item1.ItemData;
            if (weaponData1._enableLevel <= CurrentLevel)
            {
                enable1 = 1;
            }
        }
        else if (ItemData.GetItemType(item1.ItemData) == ItemData.ItemType.Armor)
        {
            ArmorData armorData1 = (ArmorData)item1.ItemData;
            if (armorData1._enableLevel <= CurrentLevel)
            {
                enable1 = 1;
            }
        }

        if (ItemData.GetItemType(item2.ItemData) == ItemData.ItemType.Weapon)
        {
            WeaponData weaponData2 = (WeaponData)item2.ItemData;
            if (weaponData2._enableLevel <= CurrentLevel)
            {
                enable2 = 1;
            }
        }
        else if (ItemData.GetItemType(item2.ItemData) == ItemData.ItemType.Armor)
        {
            ArmorData armorData2 = (ArmorData)item2.ItemData;
            if (armorData2._enableLevel <= CurrentLevel)
            {
                enable2 = 1;
            }
        }

        int score1 = item1.GetScore();
        int score2 = item2.GetScore();

        int orderValue1 = bigBase * (10 - item1.ItemData._type)
                          + normalBase * (10 - item1.ItemData._class)
                          + base1 * equipped1
                          + base2 * enable1
                          + score1;

        int orderValue2 = bigBase * (10 - item2.ItemData._type)
                          + normalBase * (10 - item2.ItemData._class)
                          + base1 * equipped2
                          + base2 * enable2
                          + score2;

        // Returning 1 when item1's value is smaller places it after item2, which gives descending
        // order.
        if (orderValue1 < orderValue2)
        {
            return 1;
        }
        else if (orderValue1 == orderValue2)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    private int GetItemInventoryWeight(ItemInventory item)
    {
        return 0;
    }

    /// <summary>
    /// Counts entries, not their amounts.
    /// </summary>
    public int GetWeaponAndArmorCount()
    {
        int count = 0;
        foreach (ItemInventory item in _inventory)
        {
            ItemData.ItemType itemType = ItemData.GetItemType(item.ItemData);
            if (itemType == ItemData.ItemType.Weapon || itemType == ItemData.ItemType.Armor)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True as soon as any entry still carries the IsNew flag that AddItem sets.
    /// </summary>
    public bool hasNewItemInInventory()
    {
        foreach (ItemInventory item in _inventory)
        {
            if (item.IsNew)
            {
                return true;
            }
        }
        return false;
    }
}
