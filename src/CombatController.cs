using System;
using System.Collections;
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
		StartLevel();
	}

	void Update()
	{
		UpdateLevel();
		if (_inPause)
		{
			return;
		}
		_levelTime += Time.deltaTime;
		if (!_waveTimerStopped)
		{
			_hud.SetTimer(_levelTime);
		}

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
	/// The block button held during the block lesson, which drops the other presses: the lesson
	/// is done, its arrow goes and the block it asked for begins.
	/// </summary>
	public void PressBlockButton()
	{
		TutorialManager.Instance.IsTutorialBlock = false;
		TutorialManager.Instance.IsTutorialBlockFinish = true;
		_buttonInput.DestroyBlockArrow();
		_buttonInput.ButtonAction(true, ButtonInput.BUTTONID.SKILL2);
	}

	/// <summary>
	/// Shows the rage a parry gave back, floating up from the player.
	/// </summary>
	public void ShowFloatUpRageRecover(float rage)
	{
		StartCoroutine(FloatUpRageRecover(rage));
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

	/// <summary>
	/// The doors under the trigger close and its wave spawns; once the wave is beaten the doors open.
	/// </summary>
	public static void CloseDoorTrigger(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		CombatController controller = Instance;
		me.BroadcastMessage("OnDoorClose");
		int before = controller._enemys.Count;
		controller.SpawnEnemies(me.transform);
		controller._closedDoors.Add(me.gameObject, controller._enemys.GetRange(before, controller._enemys.Count - before));
	}

	/// <summary>
	/// Entering wakes the mechanisms under the trigger; leaving a loop trigger puts them back.
	/// </summary>
	public static void ActiveMechanismTrigger(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		foreach (Mechanism mechanism in me.GetComponentsInChildren<Mechanism>())
		{
			if (state == TRIGGER_STATE.ENTER)
			{
				mechanism.OnActive();
			}
			else
			{
				mechanism.OnDeactive();
			}
		}
	}

	/// <summary>
	/// A lesson trigger that also starts the block lesson, until that lesson is finished.
	/// </summary>
	public static void OnTutorialBlock(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		TutorialManager tutorial = TutorialManager.Instance;
		if (!tutorial.IsTutorialBlockFinish)
		{
			tutorial.IsTutorialBlock = true;
			Instance._buttonInput.ShowBlockArrow();
		}
		TutorialManager.HandleTrigger(me, other, triggerId, state);
	}

	/// <summary>
	/// Pauses the fight behind the pause window.
	/// </summary>
	public void Pause()
	{
		_inPause = true;
		Time.timeScale = 0f;
		_pauseWindow.Show();
	}

	public PauseWindow _pauseWindow;
	public CombatBag _combatBag;
	public float _backHomeDelay = 3f;
	public bool MissionFinishInvoded = false;
	public bool isShowingResurgeWindow = false;

	bool _waveTimerStopped;
	float _lastHitPoint;
	bool _waveEventSent;
	Arrow _doorArrow;
	Dictionary<GameObject, List<ActionController>> _closedDoors = new Dictionary<GameObject, List<ActionController>>();

	/// <summary>
	/// A fight starts: the tutorial's lessons, the HUD's potion counts and the score counters of
	/// the level's first map.
	/// </summary>
	void StartLevel()
	{
		_inPause = false;
		_buttonInput.ConnectionFunction(OnButtonAction);
		ShowPotionCount(0);
		ShowPotionCount(1);
		TutorialManager.Instance.BeginTutorial();
		if (MapIndex <= 0)
		{
			GameManager.Instance.ResetScoreCounter();
		}
	}

	/// <summary>
	/// Each frame, paused or not: Escape pauses; the player's death offers a revive; a beaten wave
	/// opens its doors, and the last one ends the map.
	/// </summary>
	void UpdateLevel()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && !_inPause && !MissionFinishInvoded)
		{
			Pause();
		}
		ActionController player = _playerControllers[0];
		if (player.HitPoint < _lastHitPoint)
		{
			GameManager.Instance.DamageTotal += (int)(_lastHitPoint - player.HitPoint);
		}
		_lastHitPoint = player.HitPoint;
		if (player._charInfo._totalHp > 0f && player.HitPoint <= 0f && !isShowingResurgeWindow && !MissionFinishInvoded)
		{
			OnPlayerDie();
		}
		foreach (KeyValuePair<GameObject, List<ActionController>> doors in _closedDoors)
		{
			if (!doors.Value.Exists(enemy => _enemys.Contains(enemy)))
			{
				_closedDoors.Remove(doors.Key);
				doors.Key.BroadcastMessage("OnDoorActive");
				break;
			}
		}
		if (!MissionFinishInvoded && _enemys.Count == 0 && AllWavesSpawned())
		{
			FinishMap();
		}
	}

	/// <summary>
	/// Whether each wave of the map's trunk has come: a trigger with spawn points turns itself off
	/// when entered. A side road's branches (which share an id) are not waited for; the enemies
	/// of one entered are beaten as any.
	/// </summary>
	bool AllWavesSpawned()
	{
		List<int> waiting = new List<int>();
		List<int> spawned = new List<int>();
		foreach (ShowPointPos points in FindObjectsOfType(typeof(ShowPointPos)))
		{
			Trigger trigger = points.transform.parent.GetComponent<Trigger>();
			if (trigger != null && trigger.Type != Trigger.TYPE.BRANCH_ENEMY_SPAWN && points.GetComponentsInChildren<Transform>(true).Length > 1)
			{
				(trigger.collider.enabled ? waiting : spawned).Add(trigger.TriggerId);
			}
		}
		return spawned.Count > 0 && waiting.TrueForAll(id => spawned.Contains(id));
	}

	/// <summary>
	/// The index of the level's map being played, -1 outside a level.
	/// </summary>
	int MapIndex
	{
		get
		{
			MapData[] maps = GameManager.Instance.CombatConfig._map;
			return maps == null ? -1 : Array.FindIndex(maps, map => GameObject.Find(map._sceneId) != null);
		}
	}

	/// <summary>
	/// The map's last wave is beaten: the level goes on in its next map, or the mission finishes.
	/// </summary>
	void FinishMap()
	{
		GameManager gameManager = GameManager.Instance;
		gameManager.LevelPlayTime += _levelTime;
		_levelTime = 0f;
		int next = MapIndex + 1;
		MapData[] maps = gameManager.CombatConfig._map;
		if (next > 0 && next < maps.Length)
		{
			MissionFinishInvoded = true;
			gameManager._sceneManager.GotoScene(SceneManager.LoadingIndication.QUICK_LOAD, SceneManager.LoadingMode.UNLOAD_CURRENT, maps[next]._sceneId, new string[] { "combatScene" });
			return;
		}
		MissionFinishInvoded = true;
		string rank;
		int timeScore, combatScore, levelScore, comboScore, totalScore, passTime;
		gameManager.CountFinalScore(out timeScore, out combatScore, out levelScore, out comboScore, out totalScore, out rank, out passTime);
		SaveLevelResult(gameManager.CurLvlData.CurrentLevelData, rank);
		CheckSendWaveEvent("finish");
		FlurryManager.Instance.SendEvent_FloorClear(gameManager.PlayerProfile.CurrentLevel, gameManager.GetPlayerCount(), gameManager.SelectedStageId);
		_combatBag.Show();
		StartCoroutine(BackHomeLater());
	}

	/// <summary>
	/// Keeps the level's best rank, unlocks the next floor (or the next tower after the last
	/// floor), moves the loot into the inventory and its equipment into the loot bag; the tutorial
	/// level is marked finished.
	/// </summary>
	void SaveLevelResult(LevelData level, string rank)
	{
		GameManager gameManager = GameManager.Instance;
		PlayerProfile profile = gameManager.PlayerProfile;
		GameConst gameConst = gameManager.LateGameConst;
		int rankIndex = Array.IndexOf(new string[] { gameConst.GS_RANK_1, gameConst.GS_RANK_2, gameConst.GS_RANK_3,
			gameConst.GS_RANK_4, gameConst.GS_RANK_5, gameConst.GS_RANK_6 }, rank) + 1;
		int best;
		if (!profile.LevelUnlocked.TryGetValue(level._levelId, out best) || best == 0 || rankIndex < best)
		{
			profile.UnlockLevel(level._levelId, rankIndex);
		}
		List<LevelData> floors = gameManager.LevelManager.GetSortedLevelList(level._towerId);
		int floor = floors.FindIndex(each => each._levelId == level._levelId);
		string towerId = level._towerId;
		if (floor + 1 >= floors.Count)
		{
			towerId = gameManager.GetNextTowerId(level._towerId);
			profile.UnlockTower(towerId);
			floors = gameManager.LevelManager.GetSortedLevelList(towerId);
			floor = -1;
		}
		if (floor + 1 < floors.Count && !profile.IsLevelUnLocked(floors[floor + 1]._levelId))
		{
			profile.UnlockLevel(floors[floor + 1]._levelId, 0);
		}

		foreach (ItemInventory item in profile.TempInventory.Inventory)
		{
			ItemData.ItemType type = ItemData.GetItemType(item.ItemData);
			if (type == ItemData.ItemType.Weapon || type == ItemData.ItemType.Armor)
			{
				int count;
				LootBag._equipmentList.TryGetValue(item.ItemData._nameId, out count);
				LootBag._equipmentList[item.ItemData._nameId] = count + 1;
			}
		}
		profile.PlayerInventory.AddPlayerInventory(profile.TempInventory);

		TutorialManager tutorial = TutorialManager.Instance;
		if (tutorial.IsTutorialLevel)
		{
			tutorial.IsTutorialLevelFinish = true;
			tutorial.IsTutorialLevel = false;
			tutorial.FinishTutorialLevel(0f);
		}
		gameManager.Save();
	}

	IEnumerator BackHomeLater()
	{
		yield return new WaitForSeconds(_backHomeDelay);
		BackHome();
	}

	/// <summary>
	/// Leaves the fight for the world map.
	/// </summary>
	public void BackHome()
	{
		PopupManager.Instance.Close();
		_inPause = false;
		Time.timeScale = 1f;
		GameManager.Instance.GotoState(GameManager.State.HOME);
	}

	public void Resume()
	{
		_inPause = false;
		Time.timeScale = 1f;
		_pauseWindow.MoveOut();
	}

	/// <summary>
	/// Sends, once a fight, the wave reached and why the fight ends.
	/// </summary>
	public void CheckSendWaveEvent(string reason)
	{
		if (_waveEventSent)
		{
			return;
		}
		_waveEventSent = true;
		FlurryManager.Instance.SendEvent_DungeonWave(GameManager.Instance.CurLvlData.CurrentLoopCount, reason, GameManager.Instance.SelectedStageId);
	}

	public void StopTimer(EW_Timer timer)
	{
		_waveTimerStopped = true;
	}

	/// <summary>
	/// An arrow at the screen's edge points to the open door.
	/// </summary>
	public void SetDoorArrow(Transform door)
	{
		RemoveDoorArrow();
		_doorArrow = GameObjectPool.Instance.AcquireLocal(ArrowManager.Instance.Door, Vector3.zero, Quaternion.identity).GetComponent<Arrow>();
		_doorArrow.IsDoor = true;
		_doorArrow.Self = door;
		_doorArrow.PlayerTransform = Player.transform;
	}

	public void RemoveDoorArrow()
	{
		if (_doorArrow != null)
		{
			_doorArrow.Dismiss();
			_doorArrow = null;
		}
	}

	/// <summary>
	/// The coins picked up float over the HUD's coin panel for a moment.
	/// </summary>
	public void PopupPickupSc(int count)
	{
		PopupManager.Instance.ShowHcScPopup(0, count, _hud._sc.transform.position);
	}

	/// <summary>
	/// The HUD's buttons that are the fight's and not the player's: the potions, the bag and pause.
	/// </summary>
	void OnButtonAction(bool isPress, ButtonInput.BUTTONID buttonId)
	{
		if (!isPress)
		{
			return;
		}
		if (buttonId == ButtonInput.BUTTONID.POWER)
		{
			UsePotion(0);
		}
		else if (buttonId == ButtonInput.BUTTONID.POWER2)
		{
			UsePotion(1);
		}
		else if (buttonId == ButtonInput.BUTTONID.BAG)
		{
			_combatBag.Show();
		}
		else if (buttonId == ButtonInput.BUTTONID.PAUSE)
		{
			Pause();
		}
	}

	/// <summary>
	/// A potion from the inventory fills the player's hit points (0) or rage (1); with none left
	/// nothing is used.
	/// </summary>
	void UsePotion(int drugId)
	{
		GameManager gameManager = GameManager.Instance;
		ActionController player = _playerControllers[0];
		if (gameManager.PlayerProfile.PlayerInventory.GetDrugCount(drugId) <= 0 || !player.IsAlive)
		{
			return;
		}
		gameManager.PlayerProfile.PlayerInventory.ChangeDrugCount(drugId, -1);
		if (drugId == 0)
		{
			player.Hit_Params[(int)EW_HIT_PARAMS.HP] = player._charInfo._totalHp;
			FlurryManager.Instance.SendEvent_UseHealth(gameManager.PlayerProfile.CurrentLevel, gameManager.GetPlayerCount(), gameManager.SelectedStageId);
		}
		else
		{
			player.PowerPoint = player.Hit_Params[(int)EW_HIT_PARAMS.MANAPOINT];
			FlurryManager.Instance.SendEvent_UseRage(gameManager.PlayerProfile.CurrentLevel, gameManager.GetPlayerCount(), gameManager.SelectedStageId);
		}
		ShowPotionCount(drugId);
	}

	/// <summary>
	/// The potion button shows the count left, or the credits icon when there is none.
	/// </summary>
	void ShowPotionCount(int drugId)
	{
		_buttonInput.SetHCIconState(drugId, GameManager.Instance.PlayerProfile.PlayerInventory.GetDrugCount(drugId) > 0);
	}

	/// <summary>
	/// The player has fallen: the revive window (the popup) offers a revive for a hit-point potion,
	/// or gives up, and the tutorial may show its revive hint.
	/// </summary>
	void OnPlayerDie()
	{
		isShowingResurgeWindow = true;
		GameManager gameManager = GameManager.Instance;
		FlurryManager.Instance.SendEvent_PlayerDie(gameManager.PlayerProfile.CurrentLevel, gameManager.GetPlayerCount(), gameManager.SelectedStageId, string.Empty);
		TutorialManager.Instance.OnPlayerDie();
		ButtonConfig revive = null;
		if (gameManager.PlayerProfile.PlayerInventory.GetDrugCount(0) > 0)
		{
			revive = new ButtonConfig();
			revive._text = LanguageTextManager.GetString("IDS_BUTTON_REVIVE");
			revive.script = this;
			revive._method = "OnRevive";
		}
		ButtonConfig giveUp = new ButtonConfig();
		giveUp._text = LanguageTextManager.GetString("IDS_BUTTON_GIVE_UP");
		giveUp.script = this;
		giveUp._method = "OnGiveUp";
		PopupManager.Instance.ShowPopup(string.Empty, LanguageTextManager.GetString("IDS_POPUP_REVIVE"), string.Empty, string.Empty, null, revive, null, giveUp, null);
	}

	void OnRevive()
	{
		PopupManager.Instance.Close();
		isShowingResurgeWindow = false;
		TutorialManager.Instance.OnReviveButton(true);
		GameManager.Instance.PlayerProfile.PlayerInventory.ChangeDrugCount(0, -1);
		ShowPotionCount(0);
		_playerControllers[0].Revive();
		foreach (ActionController enemy in _enemys) enemy.AI_NPC.InitThreatManager();
	}

	/// <summary>
	/// Dying without a revive ends the level, failed.
	/// </summary>
	void OnGiveUp()
	{
		PopupManager.Instance.Close();
		TutorialManager.Instance.OnReviveButton(false);
		MissionFinishInvoded = true;
		GameManager gameManager = GameManager.Instance;
		FlurryManager.Instance.SendEvent_FloorFailed(gameManager.PlayerProfile.CurrentLevel, gameManager.GetPlayerCount(), gameManager.SelectedStageId);
		CheckSendWaveEvent("die");
		BackHome();
	}

	public SpriteText _rageRecoverText;

	/// <summary>
	/// The text "+rage", on the UI camera, rises from over the player's head by a metre in a
	/// second, then hides.
	/// </summary>
	IEnumerator FloatUpRageRecover(float rage)
	{
		_rageRecoverText.Text = "+" + rage;
		_rageRecoverText.Hide(false);
		for (float time = 0f; time < 1f; time += Time.deltaTime)
		{
			Vector3 pos = Camera.main.WorldToViewportPoint(Player.transform.position + Vector3.up * (2.5f + time));
			pos.z = 1f;
			_rageRecoverText.transform.position = UIManager.mainCamera.ViewportToWorldPoint(pos);
			yield return null;
		}
		_rageRecoverText.Hide(true);
	}
}
