/// <summary>
/// Base defence type of a piece of equipment or a trigger; no code names a member yet.
/// </summary>
public enum EW_HIT_DEFENCE_TYPE
{
}
