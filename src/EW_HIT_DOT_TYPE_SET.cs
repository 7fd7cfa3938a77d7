/// <summary>
/// Damage-over-time kinds. A kind in EW_CONST.EW_HIT_DOT_SET is also the Hit_Params slot of the
/// owner's DoT time (Attacker.HitPlayer), so FREEZE is a free slot of the stat array.
/// </summary>
public enum EW_HIT_DOT_TYPE_SET
{
	UNVALID = 0,        // the default: no DoT
	FREEZE = 24,
}
