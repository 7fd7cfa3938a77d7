/// <summary>
/// How a hit lands. NORMAL is the default.
/// </summary>
public enum EW_HIT_TYPE
{
	NORMAL,
	PARRYATT,
	FORCE_BACK,
}
