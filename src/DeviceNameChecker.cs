/*
 * Maps SystemInfo.deviceModel to a level: the first entry in the setting whose machine name
 * matches it exactly wins, otherwise the setting's default.
 */
using UnityEngine;

public class DeviceNameChecker
{
	public static string GetMachineName()
	{
		return SystemInfo.deviceModel;
	}

	public static int GetDeviceLevelFromSetting(DeviceLODSetting setting)
	{
		string machine = GetMachineName();
		foreach (DeviceLOD device in setting._devices)
		{
			if (device._machineName == machine)
			{
				return device._level;
			}
		}
		return setting._defaultLevel;
	}
}
