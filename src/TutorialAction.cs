using UnityEngine;

/// <summary>
/// One step a lesson takes on entering or leaving: set the HUD, show or remove a text or an
/// overlay, show or hide the joystick, or mark a button.
/// </summary>
[System.Serializable]
public class TutorialAction
{
	public ActionType _type;
	public HudState _hud;
	public string _strId;
	public float _time;
	public GameObject _uiPrefab;
}
