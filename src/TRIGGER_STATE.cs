/// <summary>
/// Three trigger phases, numbered 0, 1 and 2 in declaration order.
/// </summary>
public enum TRIGGER_STATE
{
	ENTER,
	STAY,
	EXIT,
}
