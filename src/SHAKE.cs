/// <summary>
/// One camera-shake preset.
/// </summary>
[System.Serializable]
public class SHAKE
{
}
