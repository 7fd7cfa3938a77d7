/// <summary>
/// What a LootObject gives when collected.
/// </summary>
public enum EW_LOOT_OBJ_TYPE
{
	LOOT_COIN,
	LOOT_EQUIPMENT,
	LOOT_ELEMENT,
}
