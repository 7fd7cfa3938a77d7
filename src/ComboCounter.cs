using UnityEngine;

/// <summary>
/// Counts the player's hits in a row; a pause longer than _resetTime ends the combo. Each level
/// reached (_levelCombo, ascending) raises the player's critical chance and damage.
/// </summary>
public class ComboCounter : MonoBehaviour
{
	public float _resetTime = 2f;
	public int[] _levelCombo = new int[0];
	public float[] _criChaIncrease = new float[0];
	public float[] _criDamIncrease = new float[0];

	int _comboCount;
	float _lastHitTime;

	static ComboCounter _instance;
	public static ComboCounter Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ComboCounter)) as ComboCounter;
			}
			return _instance;
		}
	}

	/// <summary>
	/// 0 below the first level, else the number of levels reached.
	/// </summary>
	public int CurrentCriLevel
	{
		get
		{
			int level = 0;
			while (level < _levelCombo.Length && _comboCount >= _levelCombo[level])
			{
				level++;
			}
			return level;
		}
	}

	public float CurrentCriChaIncrease
	{
		get { return CurrentCriLevel > 0 ? _criChaIncrease[CurrentCriLevel - 1] : 0f; }
	}

	public float CurrentCriDamIncrease
	{
		get { return CurrentCriLevel > 0 ? _criDamIncrease[CurrentCriLevel - 1] : 0f; }
	}

	public void AddCombo()
	{
		_comboCount++;
		_lastHitTime = Time.time;
		GameManager.Instance.MaxComboHit = Mathf.Max(GameManager.Instance.MaxComboHit, _comboCount);
	}

	void Update()
	{
		if (_comboCount > 0 && Time.time - _lastHitTime > _resetTime)
		{
			_comboCount = 0;
		}
	}
}
