using UnityEngine;

/// <summary>
/// A hint shown during play outside the lesson level, up to _maxTimes times.
/// </summary>
[System.Serializable]
public class TutorialGame
{
	public string _id;
	public bool _enable = true;
	public TutorialGameType _type;
	public int _maxTimes = 1;
	public string _strId;
	public float _time;
	public GameObject _uiPrefab;
}
