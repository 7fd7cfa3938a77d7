/// <summary>
/// Result of an AI run update.
/// </summary>
public enum EW_RUN_STATE
{
	NORMAL,
}
