/// <summary>
/// Bit number in an actor's action-switch flag word, after ACTION_SWITCH_FLAG.FROZEN.
/// </summary>
public enum ActionSwitchFlag
{
	PowerUp = 18,
}
