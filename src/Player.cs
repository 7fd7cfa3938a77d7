using UnityEngine;

public class Player : ActionController
{
	protected override void Awake()
	{
		// Set before base.Awake runs, so base setup already sees OBJ_PLAYER.
		ObjectType = EW_OBJECT_TYPE.OBJ_PLAYER;
		base.Awake();
	}
}
