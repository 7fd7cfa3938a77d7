/// <summary>
/// When a bullet effect plays: FIRE, TRAIL and NOANCHOR while flying, HIT on a hit, DEAD at the
/// end.
/// </summary>
public enum EW_BULLET_PARTICLE_TYPE
{
	FIRE,
	TRAIL,
	NOANCHOR,
	HIT,
	DEAD,
}
