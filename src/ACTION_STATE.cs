/// <summary>
/// An actor's CurrentState. It holds an EW_STATE_LIST value (DashBase casts it back), so walking is
/// STATE_RUN.
/// </summary>
public enum ACTION_STATE
{
	ACTION_WALK = (int)EW_STATE_LIST.STATE_RUN,
}
