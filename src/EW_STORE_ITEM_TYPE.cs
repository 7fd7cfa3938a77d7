/// <summary>
/// Kind of a store card. STORE_ITEM_NONE is what StoreCardBoxController starts from.
/// </summary>
public enum EW_STORE_ITEM_TYPE
{
	STORE_ITEM_NONE,
	STORE_ITEM_WEAPON,
	STORE_ITEM_ARMOR,
	STORE_ITEM_ELEMENT,
	STORE_ITEM_DRUG,
	STORE_ITEM_PACK,
	STORE_ITEM_BANK,
}
