/// <summary>
/// Slots of the 39-float stat array (AttributeList._attribute, copied into an actor's Hit_Params,
/// and the equipment bonus arrays). ATTRIBUTE_INDEX names the same slots for enemy data; slot 12
/// is ATTRIBUTE_INDEX.T3_RESIST, 22 and 23 its MOVE_SPEED and THRESHOLD, 24 and 25 the freeze DoT
/// (EW_HIT_DOT_TYPE_SET.FREEZE, EW_CONST.EW_HIT_DOT_VALUE_SET).
/// </summary>
public enum EW_HIT_PARAMS
{
	HP = 0,                     // GameManager.GetCurrentEndlessInfo scales slot 0 as hp
	HITPOINT = 1,
	MANAPOINT = 2,
	HP_RESTORE = 3,
	MANA_RESTORE = 4,
	PHYSICAL_RESIST = 5,        // scaled there as defence
	PHYSICAL_DAMAGE = 6,        // scaled there as attack
	FIRE_DAMAGE = 7,
	ICE_DAMAGE = 8,
	THUNDER_DAMAGE = 9,
	POISON_DAMAGE = 10,
	FIRE_RESIST = 11,
	ICE_RESIST = 12,
	THUNDER_RESIST = 13,
	POISON_RESIST = 14,
	CRITICAL_STRIKE_CHANCE = 15,
	CRITICAL_STRIKE_DAMAGE = 16,
	DAMAGE_SCALE = 17,
	DEFENSE_DMG_SCALE = DAMAGE_SCALE,  // WarriorDefense writes 17 here; a guard scales its owner's hits
	RAGE_RESTORE = 18,
	RUN_SPEED_PERCENT = 19,
	EXP_ADD = 20,
	CURE_POINT = 21,
}
