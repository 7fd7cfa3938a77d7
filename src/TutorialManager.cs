/*
 * Runs three kinds of tutorial: scripted level tutorials from _tutorialDataLevel, one-shot game
 * tips such as the revive prompt from _tutorialDataGame, and screen overlays from _tutorialDataUI
 * chosen by id. One instance survives scene loads and is reached through Instance. BeginTutorial
 * must run before Update ticks level tutorials, and it also resets the game-tip counters. Gameplay
 * code reports deaths, pickups, triggers and button presses, which either drive game tips directly
 * or are forwarded through the public Action fields. Completion flags and per-tip show counts are
 * static and round-trip through Save and Load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	public TutorialDataLevel _tutorialDataLevel;
	public TutorialDataGame _tutorialDataGame;
    public TutorialDataUI _tutorialDataUI;
	public TutorialTip _tutorialTip;

	/// <summary>
	/// Id of the last overlay requested through EnterTutorialUI; exiting does not clear it.
	/// </summary>
	private string _curTutoriaUIId = string.Empty;

	/// <summary>
	/// Each Is... flag is per instance and marks a tutorial mode as active; the matching ...Finish
	/// flags are static, shared by every instance, and are what Save writes.
	/// </summary>
	private bool _isTutorialUpgradeFail = false;
	private static bool _isTutorialUpgradeFailFinish = false;
    private bool _isTutorialBlock = false;
    private static bool _isTutorialBlockFinish = false;
    private bool _isTutorialSkill = false;
	private static bool _isTutorialSkillFinish = false;
	private bool _isTutorialUI = false;
	private static bool _isTutorialUIFinish = false;
	private bool _isTutorialLevel = false;
	private static bool _isTutorialLevelFinish = false;
	/// <summary>
	/// _uiObject is shared by level, game and UI overlays. Spawning one replaces the reference to
	/// another, and each hide coroutine destroys whatever the field holds when its wait ends.
	/// </summary>
	private GameObject _textObject;
	private SpriteText _spriteText;
	private GameObject _uiObject;
	private bool _start = false;
	/// <summary>
	/// Counts kills since ResetTutorialLevel, which runs from Start.
	/// </summary>
	private int _totalKill = 0;
	
	private TutorialGame _currentTutorialGame = null;
	private int _playerDieTimes = 0;
	private int _playerHpPercentTimes = 0;

    /// <summary>
    /// When false, BeginTutorial, Update, EnterTutorialUI and ExitTutorialUI return at once; the
    /// other handlers still run.
    /// </summary>
    private bool _enable = true;

	public string CurTutorialUIId
	{
		get { return _curTutoriaUIId; }
	}
	
	public bool IsTutorialUpgradeFail
	{
		get { return _isTutorialUpgradeFail; }
		set { _isTutorialUpgradeFail = value; }
	}
	public bool IsTutorialUpgradeFailFinish
	{
		get { return _isTutorialUpgradeFailFinish;	}
		set { _isTutorialUpgradeFailFinish = value; }
	}
    
    public bool IsTutorialBlock
    {
        get { return _isTutorialBlock; }
        set { _isTutorialBlock = value; }
    }
    public bool IsTutorialBlockFinish
    {
        get { return _isTutorialBlockFinish;    }
        set { _isTutorialBlockFinish = value; }
    }

	public bool IsTutorialSkill
	{
		get { return _isTutorialSkill; }
		set { _isTutorialSkill = value; }
	}
	public bool IsTutorialSkillFinish
	{
		get { return _isTutorialSkillFinish;	}
		set { _isTutorialSkillFinish = value; }
	}

	public bool IsTutorialUI
	{
		set { _isTutorialUI = value; }
		get
		{
			// Once the overlay tutorial is finished, reading this also clears the instance flag,
			// so it reads false even if set again later.
			if(_isTutorialUIFinish)
				_isTutorialUI = false;
			return _isTutorialUI;
		}
	}
	public bool IsTutorialUIFInish
	{
		get { return _isTutorialUIFinish;	}
		set { _isTutorialUIFinish = value; }
	}
	public bool IsTutorialLevelFinish
	{
		get { return _isTutorialLevelFinish;	}
		set { _isTutorialLevelFinish = value; }
	}

	public bool IsTutorialLevel
	{
		set { _isTutorialLevel = value; }
		get { return _isTutorialLevel; }
	}

	public int TotalKill
	{
		get { return _totalKill; }
	}

	/// <summary>
	/// Raised by the On... methods below. FinishTutorialLevel clears all five, and OnTrigger with
	/// an id of 3 or more clears OnEventPickMoney.
	/// </summary>
	public System.Action OnEventDestroyChest;
	public System.Action OnEventPickMoney;
	public System.Action OnEventPickWeapon;
	public System.Action<int> OnEventTrigger;
	public System.Action<int> OnEventPressButton;

	private static TutorialManager _instance = null;
	public static TutorialManager Instance
	{
		get
		{
			// The second test catches an instance Unity has destroyed, which tests false through
			// Unity's overloaded bool. Either way the scene is searched again, and null is
			// returned if none exists.
			if(_instance == null || !_instance)
				_instance = GameObject.FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
			return _instance;
		}
	}

	/// <summary>
	/// Per-tip progress keyed by TutorialGame._id; static, so it outlives instances and is written
	/// and read by Save and Load.
	/// </summary>
	private static Dictionary<string, TutorialGameSave> _tutorialGameSave = new Dictionary<string, TutorialGameSave>();

	public void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this);
	}

	public void OnDestroy()
	{
		// Clears the cache so the next Instance read searches again.
		_instance = null;
	}

	void Start()
	{
		ResetTutorialLevel();
	}

	void ResetTutorialLevel(){
		// Disabled tutorials are skipped here and in BeginTutorial, Update and IsFinish alike.
		_totalKill = 0;

		foreach(Tutorial tutorial in _tutorialDataLevel.Tutorials)
        {
            if (!tutorial._enable)
                continue;

			tutorial.Reset();
		}
	}

	public void BeginTutorial()
	{
        if (!_enable)
            return;
		
		_start = true;

		// Level mode starts enter checks on every enabled, unfinished tutorial. Otherwise game
		// mode forgets any showing tip and re-arms the revive tip.
		if(_isTutorialLevel)
		{
			foreach(Tutorial tutorial in _tutorialDataLevel.Tutorials)
            {
                if (!tutorial._enable)
                    continue;

                if (tutorial.Finish)
					continue;
		
				tutorial.BeginEnterCheck();
			}
		}
		else
		{
			_currentTutorialGame = null;
			_playerDieTimes = 0;
			_playerHpPercentTimes = 0;
		}
	}

	public void OnPlayerDie()
	{
		// The revive tip is considered only outside level mode, while no tip is showing, and on
		// the first death since BeginTutorial. The counter is bumped before the search, so later
		// deaths are ignored even when no tip was shown.
		if(_isTutorialLevel)
			return;
		
		if(_currentTutorialGame != null)
			return;
		
		if(_playerDieTimes > 0)
			return;

		_playerDieTimes ++;

		foreach(TutorialGame tutorialGame in _tutorialDataGame._tutorials)
        {
            if (!tutorialGame._enable)
                continue;

            // Only the first enabled revive entry matters: the method returns after it whether or
            // not a tip is shown. A null save means the tip was never shown, and EnterTutorialGame
            // creates one.
            if (tutorialGame._type == TutorialGameType.revive)
			{
				TutorialGameSave gameSave = GetTutorialGameSave(tutorialGame._id);
				if(gameSave != null)
				{
					if(gameSave._finish)
						return;

					EnterTutorialGame(tutorialGame, gameSave);
					return;
				}
				else
				{
					EnterTutorialGame(tutorialGame, gameSave);
					return;
				}
			}
		}
	}

	public TutorialGameSave GetTutorialGameSave(string id)
	{
		if(_tutorialGameSave.ContainsKey(id))
			return _tutorialGameSave[id];
		else
			return null;
	}

	public void EnterTutorialGame(TutorialGame tutorialGame, TutorialGameSave gameSave)
	{
		// A fresh record starts at 1 and an existing one is incremented. With _maxTimes 2, the
		// first showing gives times 1; the second gives times 2 and sets finish, so later deaths
		// return early in OnPlayerDie. A _maxTimes of 1 or less finishes on the first showing.
		if(gameSave == null)
		{
			gameSave = new TutorialGameSave();
			gameSave._finish = false;
			gameSave._times = 1;
		}
		else
		{
			gameSave._times ++;
		}

		if(gameSave._times >= tutorialGame._maxTimes)
		{
			gameSave._finish = true;
		}

		// Stored before _currentTutorialGame is set, so OnReviveButton and OnPressButton can index
		// the dictionary by its id.
		_tutorialGameSave[tutorialGame._id] = gameSave;

		_currentTutorialGame = tutorialGame;

		ShowTutorialGame(tutorialGame);
	}

	public void OnReviveButton(bool revive)
	{
		if(_isTutorialLevel)
			return;
		
		if(_currentTutorialGame == null)
			return;

		if(_currentTutorialGame._type == TutorialGameType.revive)
		{
			// Hides the revive tip at once. A confirmed revive also marks it finished, so it is
			// not offered again whatever count remains.
			StartCoroutine(HideTutorialGame(0f));

			if(revive)
			{
				_tutorialGameSave[_currentTutorialGame._id]._finish = true;
			}
		}
	}
	
	public void OnDestroyChest()
	{
		if(OnEventDestroyChest != null)
		{
			OnEventDestroyChest();
		}
	}

	public void OnPickupMoeny()
	{
		if(OnEventPickMoney != null)
		{
			OnEventPickMoney();
		}
	}

	public void OnPickupWeapon()
	{
		if(OnEventPickWeapon != null)
		{
			OnEventPickWeapon();
		}
	}

	public void OnTrigger(int id)
	{
		if(OnEventTrigger != null)
		{
			OnEventTrigger(id);
			// Runs only when a trigger handler exists; ids of 3 or more then drop the money-pickup
			// hook.
			if(id >= 3)
				OnEventPickMoney = null;
		}
	}
	
	public void OnKillEnemy()
	{
		_totalKill ++;
	}

	public static void HandleTrigger(Collider me, Collider other, int triggerId, TRIGGER_STATE state)
	{
		// Reads _instance directly rather than Instance, so Awake must have run and the object
		// must not have been destroyed.
		_instance.OnTrigger(triggerId);
	}

	public void OnPressButton(int id)
	{
		// Button 3 while the revive tip shows acts as a confirmed revive: hide now and mark
		// finished. The press is then forwarded to subscribers either way.
		if(!_isTutorialLevel && id == 3 && _currentTutorialGame != null && _currentTutorialGame._type == TutorialGameType.revive)
		{
			StartCoroutine(HideTutorialGame(0f));
			_tutorialGameSave[_currentTutorialGame._id]._finish = true;
		}

		if(OnEventPressButton != null)
		{
			OnEventPressButton(id);
		}
	}

	void Update()
	{
        if (!_enable)
            return;

        // Level tutorials tick only after BeginTutorial, in level mode, and while GameManager is
        // in COMBAT.
        if (_start && _isTutorialLevel && GameManager.Instance.CurrentState == GameManager.State.COMBAT)
		{
			foreach(Tutorial tutorial in _tutorialDataLevel.Tutorials)
            {
                if (!tutorial._enable)
                    continue;

                if (tutorial.Finish)
					continue;
				
				tutorial.Update();
			}
		}
	}

	public bool IsFinish(string id)
	{
		foreach(Tutorial tutorial in _tutorialDataLevel.Tutorials)
        {
            if (!tutorial._enable)
                continue;

            // Returns Finish of the first enabled tutorial with this id; an unknown or disabled id
            // reads as unfinished.
            if (tutorial._id.Equals(id))
            {
                return tutorial.Finish;
            }
		}

		return false;
	}

    public void EnterTutorialLevel(Tutorial tutorial)
    {
        DoActions(tutorial._enterActions);
    }

    public void ExitTutorialLevel(Tutorial tutorial)
    {
		// Reports the tutorial id through FlurryManager before running its exit actions.
		FlurryManager.Instance.SendEvent_TutorialLevel(tutorial._id);
		
        DoActions(tutorial._exitActions);
    }
    public void DoActions(TutorialAction[] _actions)
    {
        // Actions run in array order, and types not matched below are ignored. destroy_skill1 and
        // destroy_attack both call the same StopPartilce.
        foreach (TutorialAction action in _actions)
        {
            if (action._type == ActionType.hud)
            {
                SetHudState(action._hud);
            }
            else if (action._type == ActionType.show_text)
            {
                MessageController.Instance.AddMessage(LanguageTextManager.GetString(action._strId), action._time);
            }
            else if (action._type == ActionType.show_ui)
            {
                ShowTutorialLevel(action._uiPrefab, action._time);
            }
            else if (action._type == ActionType.destroy_text)
            {
                MessageController.Instance.RemoveMessage(LanguageTextManager.GetString(action._strId));
            }
            else if (action._type == ActionType.destroy_ui)
            {
                StartCoroutine(HideTutorialLevel(action._time));
            }
			else if(action._type == ActionType.show_move)
			{
				CombatController.Instance._joyStick.TutorialShow();
			}
			else if(action._type == ActionType.hide_move)
			{
				CombatController.Instance._joyStick.TutourialHide();
			}
			else if(action._type == ActionType.show_skill1)
			{
				CombatController.Instance._buttonInput.PlayParticle(ButtonInput.BUTTONID.SKILL1);
			}
			else if(action._type == ActionType.destroy_skill1)
			{
				CombatController.Instance._buttonInput.StopPartilce();
			}
			else if(action._type == ActionType.show_attack)
			{
				CombatController.Instance._buttonInput.PlayParticle(ButtonInput.BUTTONID.ATTACK);
			}
			else if(action._type == ActionType.destroy_attack)
			{
				CombatController.Instance._buttonInput.StopPartilce();
			}
        }
    }

    private void SetHudState(HudState hudState)
    {
        // Skipped when CombatController.Instance is null.
        if (CombatController.Instance != null)
        {
            CombatController.Instance.SetHudState(hudState);
        }
    }

    private void ShowTutorialLevel(GameObject uiPrefab, float time)
	{
		if(uiPrefab != null)
		{
			_uiObject = Instantiate(uiPrefab) as GameObject;
			
			// A positive time schedules removal; otherwise the overlay stays until a destroy_ui
			// action or FinishTutorialLevel.
			if(time > 0f)
			{
				StartCoroutine(HideTutorialLevel(time));
            }
		}
	}
		
	IEnumerator HideTutorialLevel(float time)
	{
		yield return new WaitForSeconds(time);
		
		// Unity's bool test is false for an unset or destroyed object, so a repeated hide does
		// nothing.
		if(_uiObject)
		{
			Destroy(_uiObject);
		}
	}

    public void FinishTutorialLevel(float time)
    {
        // Besides scheduling the overlay's removal, this drops every event subscriber, so later
        // pickups, triggers and presses reach no handler.
        StartCoroutine(HideTutorialLevel(time));
        OnEventDestroyChest = null;
        OnEventPickMoney = null;
        OnEventPickWeapon = null;
        OnEventTrigger = null;
        OnEventPressButton = null;
    }

    private void ShowTutorialGame(TutorialGame tutorialGame)
	{
		// The message is shown only for a non-null, non-empty string id.
		if(tutorialGame._strId != null && !tutorialGame._strId.Equals(string.Empty))
		{
			MessageController.Instance.AddMessage(LanguageTextManager.GetString(tutorialGame._strId), tutorialGame._time);
		}

		if(tutorialGame._uiPrefab != null)
		{
			_uiObject = Instantiate(tutorialGame._uiPrefab) as GameObject;
		}

		// With no positive time, the tip stays until OnReviveButton or button 3 hides it.
		if(tutorialGame._time > 0f)
		{
			StartCoroutine(HideTutorialGame(tutorialGame._time));
		}
	}

	IEnumerator HideTutorialGame(float time)
	{
		yield return new WaitForSeconds(time);
		
		if(_uiObject)
		{
			Destroy(_uiObject);
        }
		
		// Clearing the current tip makes OnReviveButton and OnPressButton ignore further presses.
		// OnPlayerDie stays closed until BeginTutorial resets its counter.
		_currentTutorialGame = null;
	}

	public void EnterTutorialUI(string id)
	{
        if (!_enable)
            return;

		// Skips all overlays once these three lessons are finished.
		if(_isTutorialUIFinish && _isTutorialSkillFinish && _isTutorialUpgradeFailFinish)
			return;

		// Every entry with a matching id starts its own delayed show. Each one destroys the
		// previous overlay first, so only the last remains.
		foreach(TutorialUI tutorialUI in _tutorialDataUI.Tutorials)
		{
			if(tutorialUI._id.Equals(id))
			{
				EnterTurorialUIAction(tutorialUI);
			}
		}
	}

	public void ExitTutorialUI(string id)
	{
        if (!_enable)
            return;

        if(_isTutorialUIFinish && _isTutorialSkillFinish && _isTutorialUpgradeFailFinish)
			return;

		// These four ids exit without an analytics event; every other id is reported.
		if(id == "skill_10" || id == "skill_20" || id == "upgradeFail_10" || id == "upgradeFail_20")
		{

		}
		else
		{
			FlurryManager.Instance.SendEvent_TutorialUI(id);
		}

		foreach(TutorialUI tutorialUI in _tutorialDataUI.Tutorials)
		{
			if(tutorialUI._id.Equals(id))
			{
				ExitTurorialUIAction(tutorialUI);
			}
		}
	}

	void EnterTurorialUIAction(TutorialUI tutorialUI)
	{
		_curTutoriaUIId = tutorialUI._id;
		// The old overlay is torn down and the new one built only after this 0.1 second delay.
		StartCoroutine(ShowTutorialUI(tutorialUI, 0.1f));
	}

	void ExitTurorialUIAction(TutorialUI tutorialUI)
	{
		StartCoroutine(HideTutorialUI(0f));
	}

	IEnumerator ShowTutorialUI(TutorialUI tutorialUI, float time)
	{
		yield return new WaitForSeconds(time);

		if(_textObject != null)
		{
			Destroy(_textObject);
		}
		if(_uiObject != null)
		{
			Destroy(_uiObject);
		}
		
		if(tutorialUI._textPrefab != null)
		{
            _textObject = Instantiate(tutorialUI._textPrefab) as GameObject;
		}

		if(_textObject != null)
		{
			_spriteText = _textObject.GetComponentInChildren<SpriteText>();
		}

		if(_spriteText != null)
		{
			// Sets the localized text on the first SpriteText found in the text prefab's
			// hierarchy.
			_spriteText.Text = LanguageTextManager.GetString(tutorialUI._strId);
		}

		if(tutorialUI._uiPrefab != null)
		{
			_uiObject = Instantiate(tutorialUI._uiPrefab) as GameObject;
		}
	}

	IEnumerator HideTutorialUI(float time)
	{
		// Even with time 0, WaitForSeconds resumes on a later frame, not immediately.
		yield return new WaitForSeconds(time);
		
		if(_textObject != null)
		{
			Destroy(_textObject);
		}

		if(_uiObject != null)
		{
			Destroy(_uiObject);
		}
	}

	public void FinishTutorialUI()
    {
		StartCoroutine(HideTutorialUI(0.2f));
    }

	public static void CheatFinishTutorial()
	{
		// Instance must exist here, since the active flags are cleared through it.
		_isTutorialLevelFinish = true;
		_isTutorialUIFinish = true;
		_isTutorialSkillFinish = true;
		_isTutorialUpgradeFailFinish = true;
		_isTutorialBlockFinish = true;

		Instance.IsTutorialUI = false;
		Instance.IsTutorialBlock = false;
		Instance.IsTutorialLevel = false;
		Instance.IsTutorialSkill = false;
		Instance.IsTutorialUpgradeFail = false;
	}

	public static void FixVersion_13()
	{
		// When GameManager's recorded versions include VER_1 or VER_3, every tutorial is marked
		// finished.
		if(GameManager.Instance.Versions.Contains(GameManager.VER_1) 
			|| GameManager.Instance.Versions.Contains(GameManager.VER_3) )
		{
			CheatFinishTutorial();
		}
	}
		
	public static void Save(SaveObject saveObject, SaveDocument document)
	{
		saveObject["TutorialLevelFinish"] = _isTutorialLevelFinish;
		saveObject["TutorialUIFinish"] = _isTutorialUIFinish;
		saveObject["TutorialSkillFinish"] = _isTutorialSkillFinish;
		saveObject["TutorialUpgradeFailFinish"] = _isTutorialUpgradeFailFinish;
		saveObject["TutorialBlockFinish"] = _isTutorialBlockFinish;
        
		SaveDictionary(saveObject, _tutorialGameSave, "TutorialGameSave");
	}
	
	public static void Load(SaveObject saveObject, SaveDocument document)
	{
		if(saveObject == null)
			return;
		
		// TutorialLevelFinish is cast without a presence check, so it must be in every save. The
		// other flags keep their current values when absent.
		_isTutorialLevelFinish = (bool)saveObject["TutorialLevelFinish"];
		
		if(saveObject["TutorialUIFinish"] != null)
		{
			_isTutorialUIFinish = (bool)saveObject["TutorialUIFinish"];
		}
		
		if(saveObject["TutorialSkillFinish"] != null)
		{
			_isTutorialSkillFinish = (bool)saveObject["TutorialSkillFinish"];
		}

		if(saveObject["TutorialUpgradeFailFinish"] != null)
		{
			_isTutorialUpgradeFailFinish = (bool)saveObject["TutorialUpgradeFailFinish"];
		}

        if (saveObject["TutorialBlockFinish"] != null)
        {
            _isTutorialBlockFinish = (bool)saveObject["TutorialBlockFinish"];
        }

        // Cleared first because LoadDictionary uses Add, which throws on a key already present.
        _tutorialGameSave.Clear();
		LoadDictionary(saveObject, _tutorialGameSave, "TutorialGameSave");
		
		// Runs after loading, so the version check overrides the loaded flags.
		FixVersion_13();
	}
    
		
	static void SaveDictionary(SaveObject saveObject, Dictionary<string, TutorialGameSave> dictionary, string name)
	{
		// Each entry becomes an object with Key, Finish and Times fields.
		SaveArray array = new SaveArray();
		foreach(string key in dictionary.Keys)
		{
			SaveObject obj = new SaveObject();

			obj["Key"] = key;
			obj["Finish"] = dictionary[key]._finish;
			obj["Times"] = dictionary[key]._times;
			
			array.Add(obj);
		}
		saveObject[name] = array;
	}
	
	static void LoadDictionary(SaveObject saveObject, Dictionary<string, TutorialGameSave> dictionary, string name)
	{
		// A missing array leaves the dictionary as it is. Every present entry must carry all three
		// fields with their saved types, since each is cast directly.
		if(saveObject[name] != null)
		{
			SaveArray array = saveObject[name] as SaveArray;
			foreach(SaveObject obj in array)
			{
				string key = (string)obj["Key"];
				
				bool finish = (bool)obj["Finish"];
				int times = (int)obj["Times"];
				
				TutorialGameSave gameSave = new TutorialGameSave();
				gameSave._finish = finish;
				gameSave._times = times;

				dictionary.Add(key, gameSave);
			}
		}
	}
}
