using UnityEngine;

/// <summary>
/// Shows a message about the game's state through the popup once it has started.
/// </summary>
public class StateMessagePopupManager : MonoBehaviour
{
	bool _started = false;

	public static StateMessagePopupManager Instance
	{
		get { return FindObjectOfType(typeof(StateMessagePopupManager)) as StateMessagePopupManager; }
	}

	public bool Started
	{
		get { return _started; }
	}

	void Start()
	{
		_started = true;
	}

	public void ShowGeneralPopup(string message, ButtonConfig midButton, ButtonConfig closeButton)
	{
		PopupManager.Instance.ShowPopup(string.Empty, message, string.Empty, string.Empty, null, null, midButton, closeButton, null);
	}
}
