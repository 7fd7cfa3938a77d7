/// <summary>
/// Charge skill steps in order; the value indexes ChargeBase._aniClipName and _godTime.
/// </summary>
public enum EW_CHARGE_ACTION
{
	PREPARE,
	CHARGING,
	RELEASE,
}
