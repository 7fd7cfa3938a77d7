/*
 * Serves hit-point potion prices by level from a table asset, loaded once in Awake into a
 * level-to-price dictionary and reached through a scene singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class PotionManager : MonoBehaviour 
{
	public PotionPriceDataBase _potionPriceDataBase;

	private Dictionary<int, int>  _potionPriceDic;
	private static PotionManager _instance;

	public static PotionManager Instance
	{
		get 
		{
			// The second check catches a destroyed Unity object that is not yet a true null.
			if (_instance == null || !_instance)
			{
				_instance = FindObjectOfType(typeof(PotionManager)) as PotionManager;
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		LoadData();
	}

	void OnDestroy()
	{
		_instance = null;
	}


	// Use this for initialization
	void Start () 
	{
		
	}

	void LoadData()
	{
		_potionPriceDic = new Dictionary<int, int>();
		foreach (PotionPriceData tableItem in _potionPriceDataBase._dataTable)
		{
			// Add throws if two table rows share a level.
			_potionPriceDic.Add(tableItem._level, tableItem._price);
		}
	}

	/// <summary>
	/// Returns -1 for any level missing from the table.
	/// </summary>
	public int GetHpPotionPrice(int level)
	{
		int price = -1;
		if (_potionPriceDic.ContainsKey(level))
		{
			price = _potionPriceDic[level];
		}
		return price;
	}
}
