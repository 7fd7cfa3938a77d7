using UnityEngine;

/// <summary>
/// A sync object of a network component: it serves the object that the component is bound to, and
/// hands it the RPCs that its view receives. Start runs again each time the component is bound.
/// </summary>
public class NetworkSyncController : MonoBehaviour
{
	protected NetworkComponentController _component;

	public void Start()
	{
		_component = null;
		for (Transform t = transform; t != null && _component == null; t = t.parent)
		{
			_component = t.GetComponent<NetworkComponentController>();
		}
	}

	/// <summary>
	/// The server set up a spawned enemy: every player's copy is spawned from the enemy's data.
	/// </summary>
	void OnRPCBind(string id)
	{
		GameManager.Instance.StartCoroutine(GameManager.Instance.OnBind(_component.Observer.gameObject, id));
	}
}
