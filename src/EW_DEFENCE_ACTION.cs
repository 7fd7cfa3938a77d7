/// <summary>
/// Guard steps; the value indexes the nine-entry _aniClipName of AutoDefense and WarriorDefense,
/// where clip 1 is the one that loops.
/// </summary>
public enum EW_DEFENCE_ACTION
{
	PREPARE,
	HOLD,           // the looping clip 1
	RELEASE,
	RECOIL,
	PARRYATT,
	PARRYATT1,
	FAIL,
	READY,
	DISABLE,
}
