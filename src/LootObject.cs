/*
 * A dropped pickup that lives for _lifeTime seconds and, when touched by an action object, grants
 * its contents and destroys itself. Start turns off the trigger of non-coin loot for
 * _enableTriggerTime seconds and starts the expiry timer. OnTriggerEnter filters colliders by
 * object type and calls OnCollect, which adds currency, equipment or an element to the player's
 * profile according to LootType. Equipment gets its attributes rolled here: a base stat, up to
 * three fixed attributes from the item data, then random ones from CraftManager, which must have
 * started already.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LootObject : MonoBehaviour
{
    private string _lootObjId;
    public string LootObjId
	{
		get { return _lootObjId; }
		set { _lootObjId = value;}
	}

    private int _lootObjCount;
    public int LootObjCount
    {
        get { return _lootObjCount; }
        set { _lootObjCount = value; }
    }

    private EW_LOOT_OBJ_TYPE lootType;
    public EW_LOOT_OBJ_TYPE LootType
    {
        get { return lootType; }
        set { lootType = value; }
    }
	
    /// <summary>
    /// Seconds until DestroySelf removes the object if it has not been collected first.
    /// </summary>
    public int _lifeTime = 30; // 道具存在时间 / sec
    /// <summary>
    /// Seconds before non-coin loot can be picked up; coins can be collected at once.
    /// </summary>
    private float _enableTriggerTime = 1.0f;

    private BoxCollider _collider;
    private Rigidbody _body;

    private void Awake()
    {
    }

    private void Start()
    {
        // Only non-coin loot looks up a BoxCollider, and only that loot has EnableTrigger read
        // _collider later.
        if (lootType != EW_LOOT_OBJ_TYPE.LOOT_COIN)
        {
            _collider = GetComponent<BoxCollider>();
            _collider.enabled = false;

            StartCoroutine(EnableTrigger());
        }

        StartCoroutine(DestroySelf());
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        IObjectEW obj = other.gameObject.GetComponent<IObjectEW>();
        if (null != obj)
        {
			// Only colliders whose IObjectEW reports OBJ_ACTION collect the loot; other colliders,
			// and those with no IObjectEW, are ignored.
			if (obj.ObjectType == EW_OBJECT_TYPE.OBJ_ACTION)
			{
				OnCollect();
			}
        }
    }

    private void OnCollect()
    {
        if (lootType == EW_LOOT_OBJ_TYPE.LOOT_COIN)
        {
            GameManager.Instance.PlayerProfile.AddSoftCurrency(_lootObjCount);
            SoundManager.Instance.PlaySoundEffect("money_loot");

            TutorialManager.Instance.OnPickupMoeny();
            CombatController.Instance.PopupPickupSc(_lootObjCount);
        }
        else if (lootType == EW_LOOT_OBJ_TYPE.LOOT_EQUIPMENT)
        {
            SoundManager.Instance.PlaySoundEffect("item_loot");

            TutorialManager.Instance.OnPickupWeapon();

            GameManager gm = GameManager.Instance;
            ItemData dataCollectedItem = gm.ItemDatabase[_lootObjId];
            ItemInfo itemInfo = gm.PlayerProfile.TempInventory.CreateItemInfo();

            // Item types other than weapon and armor skip attribute rolling and keep rare at 0
            // below, which selects the first color tag.
            ItemData.ItemType itemType = ItemData.GetItemType(dataCollectedItem);

            if (itemType == ItemData.ItemType.Weapon)
            {                
                OnCollectWeapon(dataCollectedItem, itemInfo);
            }
            else if (itemType == ItemData.ItemType.Armor)
            {
                OnCollectArmor(dataCollectedItem, itemInfo);
            }

            ItemData.ItemType type = ItemData.GetItemType(dataCollectedItem);
            int rare = 0;
            if (type == ItemData.ItemType.Weapon)
            {
                // _rareColor is 1-based, so _rareColor 2 selects _equipmentRareColorTags[1].
                rare = ((WeaponData)dataCollectedItem)._rareColor - 1;
            }
            else if (type == ItemData.ItemType.Armor)
            {
                rare = ((ArmorData)dataCollectedItem)._rareColor - 1;
            }

            string rareColor = MessageController.Instance._equipmentRareColorTags[rare];

            // Passes the rarity color tag, the item name and a white color tag to the loot
            // message.
            MessageController.Instance.ShowMessage("IDS_LOOT", rareColor, dataCollectedItem._displayName, "[#FFFFFF]");
        }
        else if (lootType == EW_LOOT_OBJ_TYPE.LOOT_ELEMENT)
        {
            GameManager gm = GameManager.Instance;
            ItemData dataCollectedItem = gm.ItemDatabase[_lootObjId];

            ElementData data = (ElementData)dataCollectedItem;

            // Element loot adds one to the count kept for the element's level.
            gm.PlayerProfile.TempInventory.ChangeElementCount(data._level, 1);

            MessageController.Instance.ShowMessage("IDS_LOOT", string.Empty, dataCollectedItem._displayName, string.Empty);
        }

        // Stops the expiry and trigger coroutines before the object is destroyed.
        StopAllCoroutines();
        // If the loot sits under a parent, the whole parent is destroyed, taking this object with
        // it.
        if (transform.parent != null)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Builds the attribute list for a weapon and stores it with the item in the temporary
    /// inventory; it is public and static and needs only the item data and info.
    /// </summary>
    public static void OnCollectWeapon(ItemData data, ItemInfo info)
    {
        GameManager gm = GameManager.Instance;

        EquipAttList attrList = ScriptableObject.CreateInstance<EquipAttList>();

		List<EquipAttributes> attList = new List<EquipAttributes>();
		List<string> attStrList = new List<string>();

		WeaponData wd = (WeaponData)data;

		// Unity's integer Random.Range excludes its max, so the base damage falls from
		// _basicAttMin to _basicAttMax - 1. It is always entry 0 of the list.
		int basicValue = Random.Range(wd._basicAttMin, wd._basicAttMax);
		EquipAttributes attributeBasic = new EquipAttributes();
		attributeBasic.HitParames = EW_HIT_PARAMS.PHYSICAL_DAMAGE;
		attributeBasic.HitValues = basicValue;
		attList.Add(attributeBasic);

		// The string "0" marks an empty fixed slot; any other id must be a key of CraftManager's
		// parse table or the parse throws.
		if (wd._attrId1 != "0")
		{
			EW_HIT_PARAMS param1 =CraftManager.ParseAttribute(wd._attrId1);
			int value1 = Random.Range(wd._attrMin1, wd._attrMax1);
			EquipAttributes attr1 = new EquipAttributes();
			attr1.HitParames = param1;
			attr1.HitValues = value1;
			attList.Add(attr1);
			// attStrList collects the ids already on the item and is passed as the exclusion list,
			// so the random rolls skip any craft row whose id is listed.
			attStrList.Add(wd._attrId1);
		}

		if( wd._attrId2 != "0")
		{
			EW_HIT_PARAMS param2 =CraftManager.ParseAttribute(wd._attrId2);
			int value2 = Random.Range(wd._attrMin2, wd._attrMax2);
			EquipAttributes attr2 = new EquipAttributes();
			attr2.HitParames = param2;
			attr2.HitValues = value2;

			attList.Add(attr2);
			attStrList.Add(wd._attrId2);
		}

		if (wd._attrId3 != "0")
		{
			EW_HIT_PARAMS param3 =CraftManager.ParseAttribute(wd._attrId3);

			int value3 = Random.Range(wd._attrMin3, wd._attrMax3);
			EquipAttributes attr3 = new EquipAttributes();
			attr3.HitParames = param3;
			attr3.HitValues = value3;
			attList.Add(attr3);
			attStrList.Add(wd._attrId3);
		}

		// The rates are only tested for being positive, and no chance roll happens here. Each
		// later random slot needs a lower attribute count so far: with 2 fixed attributes, slot 1
		// raises the count to 3 and slots 2 and 3 are skipped. With none fixed, slots 1 and 2
		// fill, and slot 3 then fails its count check.
		if (wd._randomRate1 > 0 && attStrList.Count < 3)
		{
			EquipAttributes attrAutoRandom = CraftManager.GenerateWeaponCraft(data._level,attStrList);
			if (attrAutoRandom != null)
			{
				attList.Add(attrAutoRandom);
				// The rolled enum is turned back into its string so that later rolls exclude it.
				attStrList.Add(CraftManager.ReverseParseAttribute(attrAutoRandom.HitParames));
			}
		}

		if (wd._randomRate2 > 0 && attStrList.Count < 2)
		{
			EquipAttributes attrAutoRandom = CraftManager.GenerateWeaponCraft(data._level,attStrList);
			if (attrAutoRandom != null)
			{
				attList.Add(attrAutoRandom);
				attStrList.Add(CraftManager.ReverseParseAttribute(attrAutoRandom.HitParames));
			}
		}

		if (wd._randomRate3 > 0 && attStrList.Count < 1)
		{
			EquipAttributes attrAutoRandom = CraftManager.GenerateWeaponCraft(data._level,attStrList);
			if (attrAutoRandom != null)
			{
				attList.Add(attrAutoRandom);
				attStrList.Add(wd._attrId3);
			}
		}

		// Copies the list into the array stored with the item, in this order: base attribute,
		// fixed attributes, then random ones.
		attrList._equipAttributes = new EquipAttributes[attList.Count];
		for (int i=0;i<attList.Count;i++)
		{
			attrList._equipAttributes[i] = attList[i];
		}
	
        gm.PlayerProfile.TempInventory.AddItem(data, info, attrList);
    }

    /// <summary>
    /// Same steps as OnCollectWeapon but with armor fields. The base entry is physical resist from
    /// _basicDefMin to _basicDefMax - 1, and random attributes come from the armor craft table.
    /// </summary>
    private void OnCollectArmor(ItemData data, ItemInfo info)
    {
        GameManager gm = GameManager.Instance;
		
		EquipAttList attrList = ScriptableObject.CreateInstance<EquipAttList>();
		
		List<EquipAttributes> attList = new List<EquipAttributes>();
		List<string> attStrList = new List<string>();
		
		ArmorData  ad = (ArmorData)data;
		
		int basicValue = Random.Range(ad._basicDefMin, ad._basicDefMax);
		EquipAttributes attributeBasic = new EquipAttributes();
		attributeBasic.HitParames = EW_HIT_PARAMS.PHYSICAL_RESIST;
		attributeBasic.HitValues = basicValue;
		attList.Add(attributeBasic);
		
		if (ad._attrId1 != "0")
		{
			EW_HIT_PARAMS param1 =CraftManager.ParseAttribute(ad._attrId1);
			int value1 = Random.Range(ad._attrMin1, ad._attrMax1);
			EquipAttributes attr1 = new EquipAttributes();
			attr1.HitParames = param1;
			attr1.HitValues = value1;
			attList.Add(attr1);
			attStrList.Add(ad._attrId1);
		}
		
		if( ad._attrId2 != "0")
		{
			EW_HIT_PARAMS param2 =CraftManager.ParseAttribute(ad._attrId2);
			int value2 = Random.Range(ad._attrMin2, ad._attrMax2);
			EquipAttributes attr2 = new EquipAttributes();
			attr2.HitParames = param2;
			attr2.HitValues = value2;
			
			attList.Add(attr2);
			attStrList.Add(ad._attrId2);
		}
		
		if (ad._attrId3 != "0")
		{
			EW_HIT_PARAMS param3 =CraftManager.ParseAttribute(ad._attrId3);
			
			int value3 = Random.Range(ad._attrMin3, ad._attrMax3);
			EquipAttributes attr3 = new EquipAttributes();
			attr3.HitParames = param3;
			attr3.HitValues = value3;
			attList.Add(attr3);
			attStrList.Add(ad._attrId3);
		}
		
		if (ad._randomRate1 > 0 && attStrList.Count < 3)
		{
			EquipAttributes attrAutoRandom = CraftManager.GenerateArmorCraft(data._level,attStrList);
			if (attrAutoRandom != null)
			{
				attList.Add(attrAutoRandom);
				attStrList.Add(CraftManager.ReverseParseAttribute(attrAutoRandom.HitParames));
			}
		}
		
		if (ad._randomRate2 > 0 && attStrList.Count < 2)
		{
			EquipAttributes attrAutoRandom = CraftManager.GenerateArmorCraft(data._level,attStrList);
			if (attrAutoRandom != null)
			{
				attList.Add(attrAutoRandom);
				attStrList.Add(CraftManager.ReverseParseAttribute(attrAutoRandom.HitParames));
			}
		}
		
		if (ad._randomRate3 > 0 && attStrList.Count < 1)
		{
			EquipAttributes attrAutoRandom = CraftManager.GenerateArmorCraft(data._level,attStrList);
			if (attrAutoRandom != null)
			{
				attList.Add(attrAutoRandom);
				attStrList.Add(ad._attrId3);
			}
		}

		attrList._equipAttributes = new EquipAttributes[attList.Count];
		for (int i=0;i<attList.Count;i++)
		{
			attrList._equipAttributes[i] = attList[i];
		}
	
        gm.PlayerProfile.TempInventory.AddItem(data, info, attrList);
    }

    /// <summary>
    /// Started for every loot type; StopAllCoroutines in OnCollect cancels it when the loot is
    /// picked up first.
    /// </summary>
    private IEnumerator DestroySelf()
    {
        yield return new WaitForSeconds(_lifeTime);

        Destroy(gameObject);
    }

    /// <summary>
    /// Turns the trigger back on once the pickup delay has passed.
    /// </summary>
    private IEnumerator EnableTrigger()
    {
        yield return new WaitForSeconds(_enableTriggerTime);

        _collider.enabled = true;
    }
}
