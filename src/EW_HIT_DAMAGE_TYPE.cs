/// <summary>
/// Each value is the Hit_Params slot of that damage stat: Attacker casts a weapon's base
/// EW_HIT_PARAMS to this type and indexes Hit_Params with the members of EW_CONST.EW_HIT_DAMAGE_SET.
/// </summary>
public enum EW_HIT_DAMAGE_TYPE
{
	PHYSICAL = (int)EW_HIT_PARAMS.PHYSICAL_DAMAGE,
	FIRE = (int)EW_HIT_PARAMS.FIRE_DAMAGE,
	ICE = (int)EW_HIT_PARAMS.ICE_DAMAGE,
	THUNDER = (int)EW_HIT_PARAMS.THUNDER_DAMAGE,
	POISON = (int)EW_HIT_PARAMS.POISON_DAMAGE,
}
