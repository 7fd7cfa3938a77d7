/// <summary>
/// Bit numbers in an actor's action-switch flag word, passed as int. The word also holds
/// ACTION_SWITCH_DATA, ACTION_SWITCH_FLAG, ActionSwitchFlag and AI.ACTIONSWITCH, so every one
/// has its own bit below 32.
/// </summary>
public enum EW_STATE_SWITCH
{
	FLAG_GODHAND = 0,
	FLAG_GODHAND_ROTATE = 1,
	FLAG_SUPERARMOR = 2,
	FLAG_PERFECT_DEF = 3,
	FLAG_DEF_BLOCK = 4,
	FLAG_BLOCK_AWAY = 5,
	FLAG_CLEAR_CHARGE_CD = 6,
	FLAG_BULLET_COST_FREE = 7,
	FLAG_ALL_COST_FREE = 8,
}
