/// <summary>
/// Kind of a DailyBonusData reward; no code names a member yet.
/// </summary>
public enum DailyBonusRewardType
{
}
