/// <summary>
/// Plain holder for damage per hit, critical chance and damage, armor, total HP.
/// </summary>
public class CharInfo
{
	public float _damagePerHit;
	public float _criticalChance;
	public float _criticalDamage;
	public float _armor;
	public float _totalHp;
	
}
