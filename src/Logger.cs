using UnityEngine;

/// <summary>
/// Writes to the engine's log with the channel name in front.
/// </summary>
public class Logger
{
	public static void log(LOG_TYPE type, string message)
	{
		Debug.Log("[" + type + "] " + message);
	}

	public static void logError(LOG_TYPE type, string message)
	{
		Debug.LogError("[" + type + "] " + message);
	}
}
