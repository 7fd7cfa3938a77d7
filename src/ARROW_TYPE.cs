/// <summary>
/// Kind of an off-screen Arrow. 0, the default, is the plain edge arrow (ArrowUp, Door).
/// </summary>
public enum ARROW_TYPE
{
	AVATAR_INDICATOR = 1,
	PLAYER_INDICATOR = 2,
}
