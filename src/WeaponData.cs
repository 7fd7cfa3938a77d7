/// <summary>
/// A weapon and the range of its base attack.
/// </summary>
public class WeaponData : EquipmentData
{
	public int _basicAttMin;
	public int _basicAttMax;
}
