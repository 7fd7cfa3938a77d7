/*
 * ScriptableObject asset holding one array of PotionPriceData rows, empty by default.
 */
using UnityEngine;

public class PotionPriceDataBase : ScriptableObject
{
	public PotionPriceData[] _dataTable = new PotionPriceData[0];
}
