/// <summary>
/// Bit numbers in an actor's action-switch flag word, after those of EW_STATE_SWITCH.
/// </summary>
public enum ACTION_SWITCH_DATA
{
	DEFENSE = 9,
	CANMOVE_INDEFENSE = 10,
	CANMOVE_INDEFENSE_SPD = 11,
	JUMPCANCEL = 12,
	FORCE_TRANSFER = 13,
	IMMUNE_TO_HIT = 14,
	NO_EXTRA_RAGE_ACTION = 15,
	NO_RAGE_RECOVER = 16,
}
