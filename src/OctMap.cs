using UnityEngine;

/// <summary>
/// A lighting map that follows its target.
/// </summary>
public class OctMap : MonoBehaviour
{
	public Transform Target;
}
