/// <summary>
/// An armour and the range of its base defence.
/// </summary>
public class ArmorData : EquipmentData
{
	public int _basicDefMin;
	public int _basicDefMax;
}
