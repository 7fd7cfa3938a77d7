/// <summary>
/// The hard currency that makes a forge succeed, one row per item level from 1.
/// </summary>
[System.Serializable]
public class ForgeSuccessAddCostData
{
	public int _hcCost;
}
