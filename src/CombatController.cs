using System;
using UnityEngine;

/// <summary>
/// The fight of the combat scene: its player, enemies and HUD.
/// </summary>
public class CombatController : MonoBehaviour
{
	public static bool _inPause = false;

	public GameObject Player;
	public EnemyManager EnemyManager = new EnemyManager();
	public ButtonInput _buttonInput;
	public Joystick _joyStick;

	public static CombatController Instance
	{
		get { return FindObjectOfType(typeof(CombatController)) as CombatController; }
	}

	public void SetHudState(HudState hudState)
	{
		throw new NotImplementedException();
	}

	public void PressBlockButton()
	{
		throw new NotImplementedException();
	}

	public void Pause()
	{
		throw new NotImplementedException();
	}
}
