/// <summary>
/// Which damage types one attack deals, as the bit mask that Attacker.CountHit reads: bit i+1 for
/// entry i of EW_CONST.EW_HIT_DAMAGE_SET. _enabled lists the types in that order; without it the
/// mask stays as set, 2 (physical) by default.
/// </summary>
[System.Serializable]
public class DamageSetEnabled
{
	public bool[] _enabled = new bool[0];
	public int _damageSet = 2;

	public void UpdateDamageSet()
	{
		if (_enabled == null || _enabled.Length == 0)
		{
			return;
		}
		_damageSet = 0;
		for (int i = 0; i < _enabled.Length; i++)
		{
			if (_enabled[i])
			{
				_damageSet |= 1 << (i + 1);
			}
		}
	}
}
