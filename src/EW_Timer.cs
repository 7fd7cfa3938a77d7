/// <summary>
/// Combat timers that CombatController can stop.
/// </summary>
public enum EW_Timer
{
	WAVE_LIMITED,
}
