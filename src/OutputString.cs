/// <summary>
/// The lines of one console channel, used as a ring.
/// </summary>
public class OutputString
{
	public string[] _content;
}
