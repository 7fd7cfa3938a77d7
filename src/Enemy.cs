using UnityEngine;

/// <summary>
/// An enemy kind that a combat scene can spawn, and whether its prefab is kept cached.
/// </summary>
[System.Serializable]
public class Enemy
{
	public string _id;
	public GameObject _prefab;
	public bool _isNeedCache;

	public GameObject Prefab
	{
		get { return _prefab; }
	}

	public string PrefabName
	{
		get { return _prefab.name; }
	}

	public bool IsNeedCache
	{
		get { return _isNeedCache; }
		set { _isNeedCache = value; }
	}
}
