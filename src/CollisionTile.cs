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
	/// Keeps pos inside the ground and on it; true as the ground is always under it.
	/// </summary>
	public bool UpdateTransform(ref Vector3 pos, Vector3 lastPos)
	{
		pos.x = Mathf.Clamp(pos.x, _bounds.min.x, _bounds.max.x);
		pos.z = Mathf.Clamp(pos.z, _bounds.min.z, _bounds.max.z);
		FallDownToGround(ref pos);
		return true;
	}

	public void FallDownToGround(ref Vector3 pos)
	{
		pos.y = _bounds.max.y;
	}
}
