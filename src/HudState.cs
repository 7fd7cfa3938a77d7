/// <summary>
/// Which parts of the combat HUD are shown: the buttons and the currency panels.
/// </summary>
[System.Serializable]
public class HudState
{
	public bool _attack = true;
	public bool _skill_1 = true;
	public bool _skill_2 = true;
	public bool _skill_3 = true;
	public bool _hp = true;
	public bool _mana = true;
	public bool _pause = true;
	public bool _sc = true;
	public bool _hc = true;
}
