/// <summary>
/// Growth per loop of an endless level, as fractions of the base hp, attack and defence.
/// </summary>
[System.Serializable]
public class EndlessData
{
	public string _levelId;
	public float _hp;
	public float _attack;
	public float _defence;
}
