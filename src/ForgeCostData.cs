/// <summary>
/// The elements a forge takes and its chance, one row per forge from the first.
/// </summary>
[System.Serializable]
public class ForgeCostData
{
	public int _elementCost;
	public float _successRate;
}
