/*
 * Scene singleton that hands out the monster name label prefab. Instance searches the scene when
 * the cached instance is missing or destroyed; Awake and OnDestroy set and clear it.
 */
using UnityEngine;

public class MonsterNameManager : MonoBehaviour
{
    public GameObject _monsterName;

    private static MonsterNameManager _instance;
	
    public static MonsterNameManager Instance
	{
		get 
		{
			if (_instance == null || !_instance)
			{
				_instance = FindObjectOfType(typeof(MonsterNameManager)) as MonsterNameManager;
			}
	
			return _instance;
		}
	}

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public GameObject GetNamePrefab()
    {
        return _monsterName;
    }
}
