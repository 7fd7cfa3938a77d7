/// <summary>
/// A bullet's damage type as a position in EW_CONST's parallel damage, defence and scale sets
/// (BulletBase indexes them with it); no code names a member.
/// </summary>
public enum EW_HIT_DAMAGE_TYPE_INDEX_TABLE
{
}
