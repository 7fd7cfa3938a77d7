using UnityEngine;

/// <summary>
/// The home's preview of the player: the model of the item equipped in each class slot, on that
/// slot's anchor.
/// </summary>
public class PlayerSimple : MonoBehaviour
{
	public Transform[] _equipAnchors;

	public static PlayerSimple Instance
	{
		get { return FindObjectOfType(typeof(PlayerSimple)) as PlayerSimple; }
	}

	void Start()
	{
		UpdateEquips();
	}

	public void UpdateEquips()
	{
		PlayerProfile profile = GameManager.Instance.PlayerProfile;
		for (int i = 0; i < _equipAnchors.Length; i++)
		{
			foreach (Transform model in _equipAnchors[i])
			{
				model.parent = null;
				Destroy(model.gameObject);
			}
			ItemInfo info = profile.GetEquippedItemInfo(i);
			if (info != null)
			{
				GameObject model = Instantiate(profile.PlayerInventory.GetItemInventory(info).ItemData._instancePrefab) as GameObject;
				model.transform.parent = _equipAnchors[i];
			}
		}
	}

	/// <summary>
	/// The preview's equipment is made from the items' prefabs, so the equipment cheat can refresh it.
	/// </summary>
	public static bool equipmentFormPrefab = true;

	/// <summary>
	/// Turns the preview about its vertical axis by angle degrees.
	/// </summary>
	public void Rotate(float angle)
	{
		transform.Rotate(0, angle, 0);
	}
}
