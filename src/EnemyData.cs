/// <summary>
/// The stats of one enemy kind; crit rate and damage are percents, and a _type containing "elite" marks an elite.
/// </summary>
[System.Serializable]
public class EnemyData
{
	public string _id;
	public string _name;
	public string _type;
	public float _hp;
	public float _runSpeed;
	public float _critRate;
	public float _critDamage;
	public float _attack;
	public float _armor;
	public float _threshold;
	public float _posionResist;
	public float _posionDamage;
	public float _thunderResist;
	public float _thunderDamage;
	public float _iceResist;
	public float _iceDamage;
	public float _fireResist;
	public float _fireDamage;
}
