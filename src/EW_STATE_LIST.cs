/// <summary>
/// Actor states; the value is also the actor's state-code slot for that state's animations.
/// STATE_THREADHOLD, last, means no state.
/// </summary>
public enum EW_STATE_LIST
{
	STATE_IDLE,
	STATE_RUN,
	STATE_RUNRANDOM,
	STATE_PROVOCATE,
	STATE_ATTACK = 4,       // AttackBase.InitStateAni writes slot 4
	STATE_HURT,
	STATE_DASH,
	STATE_CHARGING,
	STATE_BORN,
	STATE_DEFENCE = 10,     // WarriorDefense.InitStateAni writes slot 10
	STATE_THREADHOLD,
}
