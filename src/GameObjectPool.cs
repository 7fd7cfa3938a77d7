using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps released copies of prefabs and hands them out again before making new ones. Acquire
/// makes objects through GameManager.InstanceObject (bound to the network in multiplayer),
/// AcquireLocal through InstanceObjectLocal; a copy acquired without caching is destroyed on
/// release instead of kept.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
	Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
	Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

	static GameObjectPool _instance;
	public static GameObjectPool Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameObjectPool)) as GameObjectPool;
			}
			return _instance;
		}
	}

	public GameObject Acquire(GameObject prefab, Vector3 pos, Quaternion rot, bool cache)
	{
		GameObject go = Reuse(prefab, pos, rot);
		if (go == null)
		{
			go = GameManager.Instance.InstanceObject(prefab, pos, rot);
		}
		if (cache)
		{
			_prefabOf[go] = prefab;
		}
		return go;
	}

	public GameObject AcquireLocal(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		GameObject go = Reuse(prefab, pos, rot);
		if (go == null)
		{
			go = GameManager.Instance.InstanceObjectLocal(prefab, pos, rot);
		}
		_prefabOf[go] = prefab;
		return go;
	}

	GameObject Reuse(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		Stack<GameObject> free;
		if (!_free.TryGetValue(prefab, out free))
		{
			return null;
		}
		while (free.Count > 0)
		{
			GameObject go = free.Pop();
			if (go != null)
			{
				go.transform.position = pos;
				go.transform.rotation = rot;
				go.SetActiveRecursively(true);
				return go;
			}
		}
		return null;
	}

	public void Release(GameObject go)
	{
		GameObject prefab;
		if (!_prefabOf.TryGetValue(go, out prefab))
		{
			Destroy(go);
			return;
		}
		go.SetActiveRecursively(false);
		if (!_free.ContainsKey(prefab))
		{
			_free[prefab] = new Stack<GameObject>();
		}
		_free[prefab].Push(go);
	}
}
