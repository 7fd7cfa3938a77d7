using UnityEngine;

/// <summary>
/// The device level of each known machine name; other machines get _defaultLevel.
/// </summary>
[System.Serializable]
public class DeviceLOD
{
	public string _machineName;
	public int _level;
}

public class DeviceLODSetting : ScriptableObject
{
	public DeviceLOD[] _devices = new DeviceLOD[0];
	public int _defaultLevel = 1;
}
