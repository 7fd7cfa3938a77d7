/// <summary>
/// Bullet life steps. THRESHOLD, last, is the state before firing.
/// </summary>
public enum EW_BULLET_STATE
{
	INFIRE,
	DESTROY,
	WAITFORDIE,
	THRESHOLD,
}
