using UnityEngine;

/// <summary>
/// One item of the item tables. _type holds the ItemType; weapons, armour and elements use the
/// subclasses that carry their own fields.
/// </summary>
public class ItemData : ScriptableObject
{
	public enum ItemType
	{
		Weapon = 0,
		Armor,
		Element,
		Drug,
	}

	/// <summary>
	/// Rarity, counted from 1 as _rareColor is.
	/// </summary>
	public enum ItemColer
	{
		White = 1,
		Blue,
		Yellow,
	}

	public string _nameId;
	public string _displayName;
	public int _type;
	public int _class;
	public int _level;
	public int _buyPriceHc;
	public float _sellPrice;
	public Color _maskColor = Color.white;
	public GameObject _picPrefab;
	public GameObject _maskPrefab;
	public GameObject _instancePrefab;
	public GameObject _dropPrefab;

	public GameObject PicPrefab
	{
		get { return _picPrefab; }
	}

	public GameObject MaskPrefab
	{
		get { return _maskPrefab; }
	}

	public static ItemType GetItemType(ItemData data)
	{
		return (ItemType)data._type;
	}
}
