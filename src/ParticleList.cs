/*
 * Serializable entry naming one effect prefab, its anchor and its follow flags, plus the slot of
 * its current instance.
 */
using UnityEngine;

[System.Serializable]
public class ParticleList
{
	public string _name = null;
	public GameObject _particle = null;
	public bool _followPlayer = false;
	public bool _followPlayerAll = false;

	[Anchor]
	public Transform _pos = null;
	/// <summary>
	/// Holds -1 when the entry has no ParticleManager slot.
	/// </summary>
	private int _pid = -1;
	
	public int Pid {
		get {
			return _pid;
		}
		set {
			_pid = value;
		}
	}
}
