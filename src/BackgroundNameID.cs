/// <summary>
/// Background music id; the value indexes SoundIDMap.BackgroundList. No code names a member yet.
/// </summary>
public enum BackgroundNameID
{
}
