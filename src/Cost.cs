/// <summary>
/// A price in soft and hard currency.
/// </summary>
[System.Serializable]
public class Cost
{
	public int SoftCurrency;
	public int HardCurrency;
}
