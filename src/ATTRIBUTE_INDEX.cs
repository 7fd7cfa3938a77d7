/// <summary>
/// Enemy stat slots of AttributeList._attribute, the same 39-float array that EW_HIT_PARAMS
/// indexes once it is copied into Hit_Params, so a shared stat has the EW_HIT_PARAMS slot.
/// T1 is poison, T2 thunder, T3 ice, T4 fire (AttributeList.setData).
/// </summary>
public enum ATTRIBUTE_INDEX
{
	MAX_HP = (int)EW_HIT_PARAMS.HP,
	DEFENSE = (int)EW_HIT_PARAMS.PHYSICAL_RESIST,
	ATTACK_DAMAGE = (int)EW_HIT_PARAMS.PHYSICAL_DAMAGE,
	T4_DAMAGE = (int)EW_HIT_PARAMS.FIRE_DAMAGE,
	T3_DAMAGE = (int)EW_HIT_PARAMS.ICE_DAMAGE,
	T2_DAMAGE = (int)EW_HIT_PARAMS.THUNDER_DAMAGE,
	T1_DAMAGE = (int)EW_HIT_PARAMS.POISON_DAMAGE,
	T4_RESIST = (int)EW_HIT_PARAMS.FIRE_RESIST,
	T3_RESIST = 12,
	T2_RESIST = (int)EW_HIT_PARAMS.THUNDER_RESIST,
	T1_RESIST = (int)EW_HIT_PARAMS.POISON_RESIST,
	CRIT_CHANCE = (int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE,
	CRIT_DAMAGE = (int)EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE,
	MOVE_SPEED = 22,
	THRESHOLD = 23,
}
