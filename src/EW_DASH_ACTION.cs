/// <summary>
/// Dash steps in order; DashBase sizes _info by OVER + 1 and advances a timed-out step by adding 1,
/// so the steps are consecutive and OVER is last.
/// </summary>
public enum EW_DASH_ACTION
{
	START,
	HOLD,
	FIRE,
	OVER,
}
