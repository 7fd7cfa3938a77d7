/// <summary>
/// Bit number in an actor's action-switch flag word, after those of ACTION_SWITCH_DATA.
/// </summary>
public enum ACTION_SWITCH_FLAG
{
	FROZEN = 17,
}
