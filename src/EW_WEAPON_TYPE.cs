/// <summary>
/// Weapon slot. As a filter in Attacker.CanHit, DOUBLE matches the main or secondary weapon and
/// MAX matches any.
/// </summary>
public enum EW_WEAPON_TYPE
{
	WEAPON_MAIN,
	WEAPON_PRIMARY = WEAPON_MAIN,   // Mechanism's name for the main weapon, which it must not cut to a quarter
	WEAPON_SECONDARY,
	DOUBLE,
	MAX
}
