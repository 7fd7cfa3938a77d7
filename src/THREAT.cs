/// <summary>
/// How much an enemy wants to chase one target.
/// </summary>
public class THREAT
{
	int _threat;
	ActionController _target;

	public THREAT(int threat, ActionController target)
	{
		_threat = threat;
		_target = target;
	}

	public int Threat
	{
		get { return _threat; }
		set { _threat = value; }
	}

	public ActionController Target
	{
		get { return _target; }
	}
}
