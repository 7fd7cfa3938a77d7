/// <summary>
/// Debug console channels, numbered from 0. MAX sizes ConsoleManager's per-channel arrays and, as
/// an argument, means the active channel.
/// </summary>
public enum EW_OUTPUT_TYPE
{
	FLURRY,
	SAVE,
	SCORE,
	NETWORK,
	MAX
}
