using UnityEngine;

/// <summary>
/// Moves a character. This base moves its transform freely; PlaneCharController keeps it on the
/// ground of the current CollisionTile.
/// </summary>
public class CharController : MonoBehaviour
{
	protected Transform _thisTransform;
	protected Vector3 _motion;

	public static CharController GetInstance(GameObject go)
	{
		return go.GetComponent<CharController>();
	}

	public virtual float Raduis
	{
		get { return 0f; }
	}

	public virtual void Move(Vector3 motion)
	{
		_thisTransform.position += motion;
		_motion = motion;
	}

	public virtual void EnableCollision(bool enabled)
	{
	}

	public virtual bool isGrounded()
	{
		return true;
	}

	protected virtual void Init()
	{
		_thisTransform = transform;
	}

	void Awake()
	{
		Init();
	}
}
