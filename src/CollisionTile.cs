using UnityEngine;

/// <summary>
/// The walkable ground of a map: the top of its collider's box. A character moved on it stays
/// inside the box and on its top; the tile that woke last is the current one.
/// </summary>
public class CollisionTile : MonoBehaviour
{
	public static CollisionTile _currentTile;

	Bounds _bounds;

	void Awake()
	{
		_bounds = collider.bounds;
		_currentTile = this;
	}

	void OnDestroy()
	{
		if (_currentTile == this)
		{
			_currentTile = null;
		}
	}

	/// <summary>
	/// Keeps pos inside the ground and on it, and out of a shut door; true as the ground is always under it.
	/// </summary>
	public bool UpdateTransform(ref Vector3 pos, Vector3 lastPos)
	{
		pos.x = Mathf.Clamp(pos.x, _bounds.min.x, _bounds.max.x);
		pos.z = Mathf.Clamp(pos.z, _bounds.min.z, _bounds.max.z);
		FallDownToGround(ref pos);
		if (Blocked(lastPos, pos))
		{
			pos.x = lastPos.x;
			pos.z = lastPos.z;
		}
		return true;
	}

	/// <summary>
	/// A step into a standing solid box at waist height: an enabled collider, not a trigger, that is
	/// neither a fighter's nor a thing's of the fight (IObjectEW), a level trigger's zone nor the ground,
	/// such as a shut door. One already inside may step out.
	/// </summary>
	static bool Blocked(Vector3 from, Vector3 to)
	{
		Vector3 waist = Vector3.up * 0.5f;
		foreach (Collider c in FindObjectsOfType(typeof(Collider)))
		{
			if (!c.enabled || c.isTrigger || c.GetComponent<IObjectEW>() != null || c.GetComponent<Trigger>() != null || c.GetComponent<CollisionTile>() != null) continue;
			if (c.bounds.Contains(to + waist) && !c.bounds.Contains(from + waist)) return true;
		}
		return false;
	}

	public void FallDownToGround(ref Vector3 pos)
	{
		pos.y = _bounds.max.y;
	}
}
