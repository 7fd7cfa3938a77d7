/// <summary>
/// Represents one inventory slot: an item definition, a stack amount, a new-item flag, an ItemInfo
/// identity and, for weapons and armor, a list of equipment attributes. GetScore and GetForgedTime
/// derive numbers from that attribute list. Save stores the definition only by its name id and
/// nests ItemInfo and the attribute list as child objects; Load rebuilds the definition through the
/// game's item database, so that database must already be filled.
/// </summary>
public class ItemInventory
{
    private ItemData _itemData;
    private EquipAttList _equipAttList;
    private int _amount;
    private bool _isNew;
    private ItemInfo _itemInfo;

    public bool IsNew
    {
        get { return _isNew; }
        set { _isNew = value; }
    }

    public ItemInfo ItemInfo
    {
        get { return _itemInfo; }
        set { _itemInfo = value; }
    }

    public EquipAttList EquipAttList
    {
        get { return _equipAttList; }
        set { _equipAttList = value; }
    }

    public ItemData ItemData
    {
        get { return _itemData; }
        set { _itemData = value; }
    }

    public int Amount
    {
        get { return _amount; }
        set { _amount = value; }
    }

    /// <summary>
    /// Weapons and armor score the sum of each attribute's HitValues times the unit value
    /// CraftManager gives for that attribute at the item's level; any other type scores 0. For
    /// example, values 2 and 3 with unit values 10.5 and 4 give 21 + 12 = 33. The float total is
    /// truncated toward zero.
    /// </summary>
    public int GetScore()
    {
        float score = 0;

        if (ItemData.GetItemType(_itemData) == ItemData.ItemType.Weapon || ItemData.GetItemType(_itemData) == ItemData.ItemType.Armor)
        {
            foreach (EquipAttributes equipAttribute in _equipAttList._equipAttributes)
            {
                if (ItemData.GetItemType(_itemData) == ItemData.ItemType.Weapon)
                {
                    score += equipAttribute.HitValues * CraftManager.GetWeaponAttValue(equipAttribute.HitParames, _itemData._level);
                }
                else
                {
                    score += equipAttribute.HitValues * CraftManager.GetArmorAttValue(equipAttribute.HitParames, _itemData._level);
                }
            }
        }
        return (int)score;
    }

    /// <summary>
    /// Counts attributes whose IsNature is false, so an item with three attributes of which one is
    /// natural reports 2.
    /// </summary>
    public int GetForgedTime()
    {
        int time = 0;

        foreach (EquipAttributes equipAttribute in _equipAttList._equipAttributes)
        {
            if (!equipAttribute.IsNature)
            {
                time++;
            }
        }
        return time;
    }

    public void Save(SaveObject saveObject, SaveDocument document)
    {
        //save id
        saveObject["ItemDataId"] = _itemData._nameId;

        //save amount
        saveObject["Amount"] = _amount;

        saveObject["IsNew"] = _isNew;

        //save equipinventory
        SaveObject itemInfoObject = new SaveObject();
        _itemInfo.Save(itemInfoObject, document);
        saveObject["Info"] = itemInfoObject;

        ItemData.ItemType itemType = ItemData.GetItemType(_itemData);

        //save equipAttList
        if (itemType == ItemData.ItemType.Armor || itemType == ItemData.ItemType.Weapon)
        {
            if (_equipAttList != null)
            {
                SaveObject equipAttObject = new SaveObject();
                _equipAttList.Save(equipAttObject, document);
                saveObject["AttList"] = equipAttObject;
            }
        }
    }

    /// <summary>
    /// Item data is resolved first because its type decides whether AttList is read. A save without
    /// IsNew leaves the flag false on a fresh object, and items other than weapons and armor keep a
    /// null attribute list.
    /// </summary>
    public void Load(SaveObject saveObject, SaveDocument document)
    {
        string dataId = (string)saveObject["ItemDataId"];
        _itemData = GameManager.Instance.ItemDatabase[dataId];

        _amount = (int)saveObject["Amount"];

        if (saveObject["IsNew"] != null)
        {
            _isNew = (bool)saveObject["IsNew"];
        }

        _itemInfo = new ItemInfo();
        _itemInfo.Load((SaveObject)saveObject["Info"], document);

        ItemData.ItemType itemType = ItemData.GetItemType(_itemData);

        if (itemType == ItemData.ItemType.Armor || itemType == ItemData.ItemType.Weapon)
        {
            if (saveObject["AttList"] != null)
            {
                _equipAttList = UnityEngine.ScriptableObject.CreateInstance<EquipAttList>();
                _equipAttList.Load((SaveObject)saveObject["AttList"], document);
            }
        }
    }
}
