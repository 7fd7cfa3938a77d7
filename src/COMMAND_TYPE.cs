/// <summary>
/// Virtual input an AI sends through AI.CommandEvent.
/// </summary>
public enum COMMAND_TYPE
{
	STICK_PRESS,
	STICK_RELEASE,
	KEY_PRESS,
	KEY_RELEASE,
}
