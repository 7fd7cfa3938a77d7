/// <summary>
/// A damage over time on an actor: its kind, the seconds left and the damage of each one-second
/// tick.
/// </summary>
public class HIT_DotSys
{
	public EW_HIT_DOT_TYPE_SET _type;
	public float _timeLeft;
	public float _damagePerTick;
	public float _tickTimer;

	public HIT_DotSys(EW_HIT_DOT_TYPE_SET type, float time, float valueTotal)
	{
		_type = type;
		_timeLeft = time;
		_damagePerTick = valueTotal / time;
	}
}
