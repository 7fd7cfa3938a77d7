using UnityEngine;

/// <summary>
/// A skill an enemy can choose, with its weight and range, as AI.InitSkillModule reads them.
/// </summary>
public class SkillBase : MonoBehaviour
{
	public int _attackWeight = 50;
	public float _attackDistanceMin;
	public float _attackDistanceMax;
}
