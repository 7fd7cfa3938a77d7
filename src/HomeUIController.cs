using UnityEngine;

/// <summary>
/// The home screens of the world map.
/// </summary>
public class HomeUIController : MonoBehaviour
{
	public bool isShowingAnyPopUp = false;

	public static HomeUIController Instance
	{
		get { return FindObjectOfType(typeof(HomeUIController)) as HomeUIController; }
	}
}
