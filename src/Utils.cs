using UnityEngine;

public class Utils
{
	/// <summary>
	/// True when bit number bit (counted from 0) is set in mask.
	/// </summary>
	public static bool HasFlag(int bit, int mask)
	{
		return (mask & (1 << bit)) != 0;
	}

	/// <summary>
	/// The first object named name under root, searched depth first; null when there is none.
	/// </summary>
	public static GameObject GetNode(string name, GameObject root)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}
}
