/*
 * Moves a character across a collision tile: each move asks CollisionTile._currentTile to adjust
 * the target, then stores grounding and the actual motion. With collision on, moves start from the
 * tracked _lastPos; otherwise from the transform position. Init snaps the start point to the
 * ground each time the object is enabled.
 */
using UnityEngine;

public class PlaneCharController : CharController
{
	private Vector3						_lastPos;
	private bool						_isGrounded = true;
	private bool						_isEnableCollision;
	private float						_radius;

	public override float Raduis
	{
		get{return _radius;}
	}
	
	public override void Move(Vector3 motion)
	{
		if(_isEnableCollision)
			MoveWithCollision(motion);
		else
			MoveWithoutCollision(motion);
	}
	
	protected void MoveWithCollision(Vector3 motion)
	{
		Vector3 pos = _lastPos + motion;
		
		//check collision first
		_isGrounded = CollisionTile._currentTile.UpdateTransform(ref pos, _lastPos);
		
		_thisTransform.position = pos;
		_motion = pos - _lastPos;
			
		_lastPos = pos;
	}
	
	protected void MoveWithoutCollision(Vector3 motion)
	{
		Vector3 lastPos = _thisTransform.position;
		Vector3 pos = lastPos + motion;
		
		//check collision first
		_isGrounded = CollisionTile._currentTile.UpdateTransform(ref pos, lastPos);
		
		_motion = pos - lastPos;
		
		_thisTransform.position = pos;
		// Kept up to date, so a move with collision enabled again starts from here.
		_lastPos = pos;
	}

	public override bool isGrounded()
	{
		return _isGrounded;
	}
	
	protected override void Init()
	{
		base.Init();
		
		_lastPos = _thisTransform.position;
		CollisionTile._currentTile.FallDownToGround(ref _lastPos);
		
		_isGrounded = true;
		
		// Radius averages the collider's x and z extents, e.g. 0.4 and 0.6 give 0.5.
		_radius = (gameObject.collider.bounds.extents.x + gameObject.collider.bounds.extents.z)*.5f;
	}	
	
	void OnEnable()
	{
		Init();
	}
	
	public override void EnableCollision(bool enabled)
	{
		_isEnableCollision = enabled;
	}	
}
