/// <summary>
/// How often a hint was shown and whether it is done.
/// </summary>
public class TutorialGameSave
{
	public bool _finish;
	public int _times;
}
