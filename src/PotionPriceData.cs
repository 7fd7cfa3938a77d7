/// <summary>
/// Serializable row that pairs a level number with a price, stored by PotionPriceDataBase.
/// </summary>
[System.Serializable]
public class PotionPriceData
{
	public int _level;
	public int _price;
}
