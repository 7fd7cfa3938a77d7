/// <summary>
/// What an IObjectEW is. OBJNULL is the default, for an object that sets no type.
/// </summary>
public enum EW_OBJECT_TYPE
{
	OBJNULL,
	OBJ_PLAYER,
	OBJ_ENEMY,
	OBJ_MECHANISM,
	OBJ_ACTION,
	OBJ_ATTACK,
	OBJ_ARMOR,
	OBJ_SKILL,
	OBJ_BULLET,
	OBJ_HIT_CORE,
}
