/// <summary>
/// What a forge adds, one row per forge from the first.
/// </summary>
[System.Serializable]
public class ForgeEffectData
{
	public float _basicEffect;
	public float _extraAttack;
	public bool _hasNewAttribute;
}
