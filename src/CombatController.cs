using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight of the combat scene: its player, enemies and HUD. It puts the player on the map's
/// start point, joins the HUD's buttons and joystick to it, keeps the HUD's bars and level timer
/// on its values, and spawns the enemies of a spawn trigger at the trigger's spawn points (each
/// point named after the enemy id it spawns).
/// </summary>
public class CombatController : MonoBehaviour
{
	public static bool _inPause = false;
	public static float BULLET_RANDOM_SEED = 0f;

	public GameObject Player;
	public EnemyManager EnemyManager = new EnemyManager();
	public ButtonInput _buttonInput;
	public Joystick _joyStick;
	public HUD _hud;
	public bool BoxIsOpen = false;

	List<ActionController> _playerControllers = new List<ActionController>();
	List<ActionController> _enemys = new List<ActionController>();
	List<int> _spawnedBranches = new List<int>();
	float _levelTime;

	public static CombatController Instance
	{
		get { return FindObjectOfType(typeof(CombatController)) as CombatController; }
	}

	public List<GameObject> Players
	{
		get { return _playerControllers.ConvertAll(player => player.gameObject); }
	}

	public List<ActionController> PlayerControllers
	{
		get { return _playerControllers; }
	}

	public List<ActionController> Enemys
	{
		get { return _enemys; }
	}

	void Awake()
	{
		_playerControllers.Add(Player.GetComponent<ActionController>());
	}

	void Start()
	{
		ActionController player = _playerControllers[0];
		GameObject start = GameObject.Find("player_start");
		if (start != null)
		{
			Player.transform.position = start.transform.position;
			Player.transform.rotation = start.transform.rotation;
			// Turned off and on, the character controller takes the new place as its own.
			player._charController.enabled = false;
			player._charController.enabled = true;
		}
		_buttonInput.ConnectionFunction(player.ButtonAction);
		_joyStick.ConnectionFunction(player.PadAction);
		_hud.playersHudInfo[0].Observer = player;
		_hud.setHpValue(0, 1f);
		_hud.setEnergyValue(0, 0f);
		if (SceneSettings.g_lightInfo != null)
		{
			SceneSettings.g_lightInfo.BindLightingData();
		}
	}

	void Update()
	{
		if (_inPause)
		{
			return;
		}
		_levelTime += Time.deltaTime;
		_hud.SetTimer(_levelTime);

		ActionController player = _playerControllers[0];
		if (player._charInfo._totalHp > 0f)
		{
			_hud.changeHpValue(0, player.HitPoint / player._charInfo._totalHp);
		}
		float maxPower = player.Hit_Params[(int)EW_HIT_PARAMS.MANAPOINT];
		if (maxPower > 0f)
		{
			_hud.changeEnergyValue(0, player.PowerPoint / maxPower);
		}
	}

	public void SetHudState(HudState hudState)
	{
		_buttonInput.SetHudState(hudState);
		_hud.SetHudState(hudState);
	}

	public void ForceLockButton(ButtonInput.BUTTONID buttonId, float time)
	{
		_buttonInput.ForceLockButton(buttonId, time);
	}

	/// <summary>
	/// The block button held during the block lesson.
	/// </summary>
	public void PressBlockButton()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Shows the rage a parry gave back, floating up from the player.
	/// </summary>
	public void ShowFloatUpRageRecover(float rage)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Spawns the enemy of each spawn point under the trigger.
	/// </summary>
	void SpawnEnemies(Transform trigger)
	{
		foreach (ShowPointPos points in trigger.GetComponentsInChildren<ShowPointPos>())
		{
			foreach (Transform point in points.transform)
			{
				GameObject enemy = GameManager.Instance.SpawnEnemy(point.name, point.position, point.rotation);
				if (enemy != null)
				{
					_enemys.Add(enemy.GetComponent<ActionController>());
				}
			}
		}
	}

	public static void EnemySpawnTrigger(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		Instance.SpawnEnemies(me.transform);
	}

	/// <summary>
	/// The triggers of the branches of a road share an id: the first one entered spawns, the
	/// others do not.
	/// </summary>
	public static void BranchEnemySpawnTrigger(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		CombatController controller = Instance;
		if (controller._spawnedBranches.Contains(triggerId))
		{
			return;
		}
		controller._spawnedBranches.Add(triggerId);
		controller.SpawnEnemies(me.transform);
	}

	public static void CloseDoorTrigger(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		throw new NotImplementedException();
	}

	public static void ActiveMechanismTrigger(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		throw new NotImplementedException();
	}

	public static void OnTutorialBlock(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Pauses the fight behind the pause window.
	/// </summary>
	public void Pause()
	{
		throw new NotImplementedException();
	}
}
