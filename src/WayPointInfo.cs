using UnityEngine;

/// <summary>
/// pre and next are the indexes of the neighbouring waypoints; the default for both is 0.
/// </summary>
public struct WayPointInfo
{
	public Vector3 currentPos;
	public int pre;
	public int next;
}
