/// <summary>
/// A weapon or an armour: the level it needs, its rarity and up to three attributes it is made
/// with (an id of "0" means none), each with a value range and a chance.
/// </summary>
public class EquipmentData : ItemData
{
	public int _enableLevel;
	public int _rareColor = 1;
	public string _attrId1 = "0";
	public int _attrMin1;
	public int _attrMax1;
	public float _randomRate1;
	public string _attrId2 = "0";
	public int _attrMin2;
	public int _attrMax2;
	public float _randomRate2;
	public string _attrId3 = "0";
	public int _attrMin3;
	public int _attrMax3;
	public float _randomRate3;
}
