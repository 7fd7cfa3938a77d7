/*
 * Acts as the game's central singleton: it builds the data managers from inspector-assigned
 * tables, loads or creates the save, picks device quality settings, and drives a three-state flow
 * (INTRO, COMBAT, HOME) that loads scenes. A state change is requested with GotoState, applied in
 * LateUpdate, which calls OnStateChanged to start a scene load, and finished in OnLevelWasLoaded,
 * which calls OnEnterState and then notifies EventOnEnterState. Saving is also deferred: Save only
 * raises a flag and LateUpdate writes the file on the next frame, while pausing and destruction
 * write at once. Enemy spawning, end-of-level scoring, skill-upgrade hints and store or reward
 * callbacks all read the shared PlayerProfile and CurrentLvlData that Awake creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;
using System;
using System.IO;

public partial class GameManager: MonoBehaviour
{
    public delegate void ICloudResult(bool results);

    /// <summary>
    /// Chosen mode; InstanceObject binds network components only when this is Multiplay.
    /// </summary>
    public enum GameMode {
        SinglePlay,
        Multiplay
    }

    /// <summary>
    /// States handled by GotoState, OnStateChanged and OnEnterState; INTRO loads no scene and has
    /// no enter behaviour.
    /// </summary>
    public enum State {
        INTRO,
        COMBAT,
        HOME
    }

    private GameMode _gameMode = GameMode.SinglePlay;
    public GameMode SelectedGameMode {
        set { _gameMode = value; }
        get { return _gameMode; }
    }
    public SceneManager _sceneManager;
    private bool _backToLevelSelect;
    public bool BackToLevelSelect {
        get { return _backToLevelSelect; }
        set { _backToLevelSelect = value; }
    }
    
    /// <summary>
    /// Starts true and is set again when Start goes to HOME; it is cleared when a new game goes
    /// straight into the tutorial level.
    /// </summary>
    private bool _needShowPlayHaven = true;
    public bool NeedShowPlayHaven {
        get { return _needShowPlayHaven; }
        set { _needShowPlayHaven = value; }
    }

    /// <summary>
    /// Set while the full-version popup is open and cleared by either of its exit paths,
    /// GoToDownload or BackToCurrent.
    /// </summary>
    public bool isShowingFullVersion = false;
    /// <summary>
    /// Shows a popup with a single close button whose callback is looked up by method name on this
    /// object, so renaming BackToCurrent would break the button.
    /// </summary>
    public void NoticeDownloadFullVersion() {
        this.isShowingFullVersion = true;
        ButtonConfig mBtn = new ButtonConfig();
        mBtn._text = LanguageTextManager.GetString("IDS_BUTTON_CLOSE");
        mBtn.script = this;
        mBtn._method = "BackToCurrent";
        PopupManager.Instance.ShowPopup(string.Empty, LanguageTextManager.GetString("IDS_BUTTON_DOWNFULL_TEXT"),  
					string.Empty, string.Empty, null, null, mBtn, null, null);
    }

    /// <summary>
    /// Opens the store detail page first, then clears the flag and closes the popup through
    /// BackToCurrent.
    /// </summary>
    public void GoToDownload() {
        this.isShowingFullVersion = false;
        CZalvodorIAPInterface.ShowTVDetail();
        this.BackToCurrent();
    }

    public void BackToCurrent() {
        this.isShowingFullVersion = false;
        PopupManager.Instance.Close();
    }

    private bool _firstEnterMainMenu = true;
    public bool FirstEnterMainMenu {
        get { return _firstEnterMainMenu; }
        set { _firstEnterMainMenu = value; }
    }
    // 设定重新启动戏的最短允许时间限制，60秒
    public float _pauseRestartMinimumTime = 60f;
    /// <summary>
    /// Counterpart of the 60-second limit above, holding 10 seconds.
    /// </summary>
    public float _developmentPauseRestartMinimumTime = 10f;

    /// <summary>
    /// Version tags written into every save; Load replaces its contents with the saved list, and
    /// Save appends curVersion when it is missing.
    /// </summary>
    List<string> _versions = new List<string>();
    public static string VER_1 = "1";
    public static string VER_3 = "3";
    public static string VER_4 = "4";
    /// <summary>
    /// Static and assignable, so changing it at runtime changes the tag that the next save appends.
    /// </summary>
    public static string curVersion = VER_4;
    public List<string> Versions {
        get { return _versions; }
    }

    /// <summary>
    /// Adds curVersion only if no equal string is already present, so saving many times keeps a
    /// single entry per version, e.g. ["1","3"] becomes ["1","3","4"] and stays so.
    /// </summary>
    private void AddCurrentVersion() {
        foreach(string v in _versions) {
            if (v.Equals(curVersion)) {
                return;
            }
        }
        _versions.Add(curVersion);
    }

    /// <summary>
    /// Copies the strings in order into a new SaveArray and stores it on saveObject under the given
    /// key; an empty list yields an empty array.
    /// </summary>
    public void SaveList(SaveObject saveObject, List<string> list, string name) {
        SaveArray array = new SaveArray();
        foreach(string value in list) {
            array.Add(value);
        }
        saveObject[name] = array;       
    }

    /// <summary>
    /// Filled by Awake, found lazily by Instance if it is read before Awake, and set back to null
    /// in OnDestroy.
    /// </summary>
    static GameManager _instance = null;

    /// <summary>
    /// Falls back to a scene search only while the cached reference is null, so the first read may
    /// return null if no GameManager exists yet.
    /// </summary>
    public static GameManager Instance {
        get {
            if (_instance == null) {
                _instance = UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return _instance;
        }
    }
		
    #region ItemEquipment
    /// <summary>
    /// Size of the slot array handed to the PlayerProfile constructor in Awake; this class creates
    /// the array but never fills it.
    /// </summary>
    private const int EQUIP_MAX = 10;
    private GameObject[] _equipmentPrefabs = new GameObject[EQUIP_MAX];
    #endregion

    [HideInInspector]
    public bool _playerWithDual = true;

    #region Player and all data
    PlayerProfile _playerProfile = null;
    public PlayerProfile PlayerProfile {
        get { return _playerProfile; }
    }
    #endregion

    float _pauseStartTime;

    public ItemDataList[] _itemDataList;

    #region Enemy
    /// <summary>
    /// Enemy manager.
    /// </summary>
    public EnemyManager EnemyManager {
        get {
            return CombatController.Instance.EnemyManager;
        }
    }

    /// <summary>
    /// The first table feeds the one-player enemy manager and the second feeds the two-player one;
    /// see GetEnemyDataManager.
    /// </summary>
    public EnemyDataBase _enemyDataList = null;
    public EnemyDataBase _enemyDataList2 = null;
    EnemyDataManager _enemyDataManager2 = null;
    EnemyDataManager _enemyDataManager = null;
    public EnemyDataManager EnemyDataManager2 {
        get { return _enemyDataManager2; }
    }
    public EnemyDataManager EnemyDataManager {
        get { return _enemyDataManager; }
    }

    public void ClearEnemyList()
    {
        if (AppManager.Instance != null && AppManager.Instance.BundlesEnabled)
        {
        }
    }

    /// <summary>
    /// Releases cached sound clips only when asset bundles are enabled.
    /// </summary>
    public void ClearSoundClip()
    {
        if (AppManager.Instance != null && AppManager.Instance.BundlesEnabled) 
        {
           SoundManager.Instance.ClearSoundClipResource();
        }
    }

    /// <summary>
    /// When bundles are enabled, drops the four prefab references on every item in every list, so
    /// those assets are no longer held by the item data.
    /// </summary>
    public void ClearItemList()
    {
        if (AppManager.Instance != null && AppManager.Instance.BundlesEnabled)
        {
            foreach (ItemDataList itemDataList in _itemDataList)
            {
                foreach (ItemData itemData in itemDataList.Items)
                {
                    itemData._picPrefab = null;
                    itemData._instancePrefab = null;
                    itemData._dropPrefab = null;
                    itemData._maskPrefab = null;
                }
            }
        }
    }

    /// <summary>
    /// When bundles are enabled, drops the icon reference of each store entry.
    /// </summary>
    public void ClearStoreDataList()
    {
        if (AppManager.Instance != null && AppManager.Instance.BundlesEnabled)
        {
            foreach (StoreData storeData in IAPManager.Instance._storeDataList._dataTable)
            {
                storeData._storeIcon = null;
            }
        }
    }
    #endregion

    #region LevelCacheEnemyConfig
    /// <summary>
    /// Per-level cache settings; the current entry is read by IsEnemyNeedCache, and a null entry
    /// means no level-based caching.
    /// </summary>
    public LevelEnemyCacheConfig _levelCacheEnemyCfg;
        LevelCacheEnemyData _currlevelCacheEnemyData;
        public LevelCacheEnemyData CurrlevelCacheEnemyData
        {
        get { return _currlevelCacheEnemyData;}
        set { _currlevelCacheEnemyData = value; }
        }
    #endregion

    #region Level
    public LevelDataBase _levelDataBase = null;
    LevelManager _levelManager = null;
    public LevelManager LevelManager {
        get {
            return _levelManager;
        }
    }
    #endregion

    #region Map
    public MapDataBase[] _mapDataBaseList = null;
    MapManager _mapManager = null;
    public MapManager MapManager {
        get {
            return _mapManager;
        }
    }
    #endregion

    #region Tower
    public TowerDataBase _towerDataBase = null;
    #endregion

    #region Combat Config
    CombatConfig _combatConfig = new CombatConfig();
    public CombatConfig CombatConfig {
        get { return _combatConfig; }
    }
    #endregion

    #region SAVE (iCloud+Save&Load)
    public SaveDocumentAsset _initialGameSave = null;
    private static string SaveFilePath {
        get { return Path.Combine(AJavaTools.GetFilesPath(), "savegame"); }
    }
    #endregion

    #region Player
    GameObject _player;
    ActionController _playerController;
    public PlayerLevelConfigDataBase _levelTable = null;
    #endregion

    #region Endless level
    public EndlessDataBase _endlessDataTable;
    #endregion

    CurrentLvlData _currentLvlData = null;
    public CurrentLvlData CurLvlData
    {
        get { return _currentLvlData; }
    }

    public DeviceLODSetting _lodSettings;
    public GameConst _gameConst;
    public GameConst LateGameConst
    {
        get { return _gameConst; }
    }
    public EquipmentUpdateCostDataList _equipmentUpdateCostDataList;
    EquipmentUpdateCostDataBase _equipmentUpdateCostDataBase;
    public EquipmentUpdateCostDataBase EquipmentUpdateCostDataBase {
        get { return _equipmentUpdateCostDataBase; }
    }

    public SkillUpgradeDataBase[] _skillUpgradeDataBase = new SkillUpgradeDataBase[0];

	/// <summary>
	/// True if any of nine upgrades can be bought next: the three dash upgrades are always checked,
	/// while the defense and charge ones count only once the matching skill id is present in the
	/// profile's SkillUnlock map.
	/// </summary>
	public bool IsShowNewSkillUpgradeTip()
	{
        if (IsNextSkillUpgradeUnlocked("dash_special"))
        {
            return true;
        }
        if (IsNextSkillUpgradeUnlocked("dash_damage"))
        {
            return true;
        }
        if (IsNextSkillUpgradeUnlocked("dash_rage"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_DEFENSE")
            && IsNextSkillUpgradeUnlocked("defense_special"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_DEFENSE")
            && IsNextSkillUpgradeUnlocked("defense_damage"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_DEFENSE")
            && IsNextSkillUpgradeUnlocked("defense_rage"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_CHARGE")
            && IsNextSkillUpgradeUnlocked("charge_special"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_CHARGE")
            && IsNextSkillUpgradeUnlocked("charge_damage"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_CHARGE")
            && IsNextSkillUpgradeUnlocked("charge_rage"))
        {
            return true;
        }
		return false;
	}

    /// <summary>
    /// Same dash checks as the combined tip above, with no unlock requirement.
    /// </summary>
    public bool IsNewDashSkillUpgradeTip()
    {
        if (IsNextSkillUpgradeUnlocked("dash_special"))
        {
            return true;
        }
        if (IsNextSkillUpgradeUnlocked("dash_damage"))
        {
            return true;
        }
        if (IsNextSkillUpgradeUnlocked("dash_rage"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Defense upgrades count only once the defense skill is unlocked; each check repeats the
    /// unlock test, so a locked skill always gives false.
    /// </summary>
    public bool IsNewBlockSkillUpgradeTip()
        {
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_DEFENSE")
            && IsNextSkillUpgradeUnlocked("defense_special"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_DEFENSE")
            && IsNextSkillUpgradeUnlocked("defense_damage"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_DEFENSE")
            && IsNextSkillUpgradeUnlocked("defense_rage"))
        {
            return true;
        }
		return false;
	}

    /// <summary>
    /// Charge upgrades count only once the charge skill is unlocked, in the same way as the defense
    /// check.
    /// </summary>
    public bool IsNewChargeSkillUpgradeTip()
        {
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_CHARGE")
            && IsNextSkillUpgradeUnlocked("charge_special"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_CHARGE")
            && IsNextSkillUpgradeUnlocked("charge_damage"))
        {
            return true;
        }
        if (Instance.PlayerProfile.SkillUnlock.ContainsKey("IDS_SKILL_CHARGE")
            && IsNextSkillUpgradeUnlocked("charge_rage"))
        {
            return true;
        }
		return false;
	}

	/// <summary>
	/// True when the skill is below its cap of 4 and the player's level meets the level lock of
	/// the next upgrade row. A key with no matching row returns false.
	/// </summary>
	public bool IsNextSkillUpgradeUnlocked(string upgradeKey)
	{
		int curLv = Instance.PlayerProfile.GetSkillUpgradLevel(upgradeKey);
		if (curLv >= 4)
		{
			return false;
		}

		// The next row to look for has index curLv + 1, e.g. level 2 searches for index 3.
		int nextLv = curLv + 1;
		string strTmp = upgradeKey + "_" + nextLv;
		
		// Every table is scanned in order and the first row matching both the attribute id and the
		// index decides the result, so any later duplicate rows are ignored.
		foreach (SkillUpgradeDataBase databBase in _skillUpgradeDataBase)
		{
			foreach (SkillUpgradeData data in databBase._dataTable)
			{
				if (upgradeKey == data._attributeId && data._index == curLv + 1)
				{
					if (Instance.PlayerProfile.CurrentLevel >= data._levelLock )
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
		}
		return false;
	}


    #region Score Counter
	// 战斗时通关时间记录
	float _levelPlayTime = 0.0f;
    /// <summary>
    /// Elapsed level time used by CountFinalScore for the time score and pass time; reset by
    /// ResetScoreCounter.
    /// </summary>
    public float LevelPlayTime
    {
        get
        {
            return _levelPlayTime;
        }

        set
        {
            _levelPlayTime = value;
        }
    }

	// 战斗时伤害总值记录
	int _damageTotal = 0;
	/// <summary>
	/// Accumulated value that CountFinalScore multiplies by GSPerHitReduce to get the combat score.
	/// </summary>
	public int DamageTotal
	{
        get
        {
		    return _damageTotal;
        }

        set
        {
            _damageTotal = value;
        }
    }
    #region State Messages

    string _popupMessage;
    ButtonConfig _midButtonConfig;
    ButtonConfig _closeButtonConfig;

    /// <summary>
    /// Stops any pending wait before starting a new one, so when several messages arrive before the
    /// popup manager is ready only the last one is shown.
    /// </summary>
    public void ShowStateMessagePopup(
        string message, ButtonConfig midButtonConfig, ButtonConfig closeButtonConfig) {
        StopCoroutine("WaitShowMessagePopup");
        _popupMessage = message;
        _midButtonConfig = midButtonConfig;
        _closeButtonConfig = closeButtonConfig;
        StartCoroutine("WaitShowMessagePopup");
    }

    /// <summary>
    /// Polls once per second until the popup manager exists and reports Started, then shows the
    /// stored message with the stored buttons.
    /// </summary>
    IEnumerator WaitShowMessagePopup() {
        while (null == StateMessagePopupManager.Instance || !StateMessagePopupManager.Instance.Started) {
            yield return new WaitForSeconds(1.0f);
        }
        StateMessagePopupManager.Instance.ShowGeneralPopup(_popupMessage, _midButtonConfig, _closeButtonConfig);
    }

    public void PlayerIsHit()
    {
    }
    #endregion


    #region endless level
    /// <summary>
    /// Compares with the exact casing "Endless", while the SelectedStageId setter upper-cases the
    /// difficulty before comparing.
    /// </summary>
    public bool IsEndlessLevel()
    {
        return LevelManager[SelectedStageId]._difficulty == "Endless";
    }
    #endregion

    #region FOV
    /// <summary>
    /// Picks the high- or low-resolution factor from the flag that Awake sets from screen width or
    /// machine name.
    /// </summary>
    public float GetFovFactor()
    {
        return (_deviceInfo.isHighResolution ?_gameConst.FovFactorForHightRes : _gameConst.FovFactorForLowRes);
    }
    #endregion

    public int GetDeviceLevel()
    {
        return _deviceInfo.DeviceLevel;
    }

    public int GetShadowLevel()
    {
        return _deviceInfo.shadowLevel;
    }

    /// <summary>
    /// Clears the three counters read by CountFinalScore; call it before a level starts so previous
    /// totals are not carried over.
    /// </summary>
    public void ResetScoreCounter()
    {
        MaxComboHit = 0;
        LevelPlayTime = 0f;
        DamageTotal = 0;
    }

    const string SAVE_TAG_PLAYER_PROFILE = "PlayerProfile";

    #region ComboScore
	/// <summary>
	/// Highest combo reached in the level, scored as MaxComboHit times GSPerComboIncrease.
	/// </summary>
	int _maxComboHit = 0;
	public int MaxComboHit
	{
		get { return _maxComboHit; }
		set { _maxComboHit = value; }
	}
	
	/// <summary>
	/// 计算结算分数
	/// </summary>
	public void CountFinalScore(out int timeScore, out int combatScore, out int lvlScore, out int comboScore, out int totalScore, 
		out string rank, out int lvlPassTime)
	{
		// Computes four partial scores, sums them, and derives a rank from the ratio of that sum
		// to a reference score built from the level's reward, time goal and the maximum combo
		// constant.
		totalScore = 0;
		int score = 0;
		// With no positive time goal the time score stays 0.
		if (CurLvlData.CurrentLevelData._timeGoal > 0)
		{
			// The cast truncates the difference before it is multiplied, e.g. goal 100,
			// GSFullTimeScore 0.5, play time 80, GSPerSecond 10 gives (100 - (80 - 50)) * 10 =
			// 700.
			score = (int) (CurLvlData.CurrentLevelData._timeGoal - (LevelPlayTime - CurLvlData.CurrentLevelData._timeGoal * LateGameConst.GSFullTimeScore)) 
				* LateGameConst.GSPerSecond;
		}
		// A negative time score is raised to 0 before the loop multiplier is applied, so slow runs
		// add nothing rather than subtracting.
		if (score < 0)
		{
			score = 0;
		}
		// In endless levels the loop count scales the time and reward parts, e.g. a loop count of
		// 2 doubles them; a count of 0 leaves them unchanged.
		if (CurLvlData.CurrentLoopCount > 0)
		{
			score = score * CurLvlData.CurrentLoopCount;
		}
		timeScore = score;
		totalScore += score;
		
		// Combo score needs no clamp; the combo count and constant decide its sign.
		score = MaxComboHit * LateGameConst.GSPerComboIncrease;
		comboScore = score;
		totalScore += score;
		
		score = CurLvlData.CurrentLevelData._reward;
		if (CurLvlData.CurrentLoopCount > 0)
		{
			score = score * CurLvlData.CurrentLoopCount;
		}
		lvlScore = score;
		totalScore += score;
		
		// Combat score takes its sign from GSPerHitReduce, and only the final total is clamped, so
		// this part can lower the other three.
		score = DamageTotal * LateGameConst.GSPerHitReduce;
		combatScore = score;
		totalScore += score;
		
		// Only the sum is clamped at zero; the individual outputs are returned as computed.
		if (totalScore < 0)
		{
			totalScore = 0;
		}

		lvlPassTime = (int)LevelPlayTime;

		// Reference score used as 100 percent: reward plus the constant maximum combo bonus plus
		// the time goal at full rate, with reward and time scaled by the loop count in endless
		// levels.
		int standard = 0;
		if (CurLvlData.CurrentLoopCount > 0)
		{
			standard = CurLvlData.CurrentLevelData._reward * CurLvlData.CurrentLoopCount + 
				LateGameConst.GSMaxComboCount * LateGameConst.GSPerComboIncrease +
				CurLvlData.CurrentLevelData._timeGoal * LateGameConst.GSPerSecond * CurLvlData.CurrentLoopCount;
		}
		else
		{
            standard = CurLvlData.CurrentLevelData._reward +
				LateGameConst.GSMaxComboCount * LateGameConst.GSPerComboIncrease +
				CurLvlData.CurrentLevelData._timeGoal * LateGameConst.GSPerSecond;
        }
		// Percentage of the reference, e.g. total 900 against a reference of 1200 gives 75; a zero
		// reference makes the float division give infinity, or NaN when the total is also zero,
		// which fails every comparison below and falls to the last rank.
		float ratio = (float)totalScore / (float)standard * 100.0f;
        
		// Thresholds are tested from highest to lowest with a strict greater-than, so a ratio
		// exactly equal to a threshold drops to the next rank down.
		if (ratio > LateGameConst.GS_SSS_STANDARD)
		{
			rank = LateGameConst.GS_RANK_1;
		}
		else if (ratio > LateGameConst.GS_SS_STANDARD)
		{
			rank = LateGameConst.GS_RANK_2;
		}
		else if (ratio > LateGameConst.GS_S_STANDARD)
		{
			rank = LateGameConst.GS_RANK_3;
		}
		else if (ratio > LateGameConst.GS_A_STANDARD)
		{
			rank = LateGameConst.GS_RANK_4;
		}
		else if (ratio > LateGameConst.GS_B_STANDARD)
		{
			rank = LateGameConst.GS_RANK_5;
		}
		else
		{
			rank = LateGameConst.GS_RANK_6;
		}

        if (ConsoleManager.Instance.IsActive)
        {
            ConsoleManager.Instance.OutputToConsole("Time Score = " + timeScore.ToString(), EW_OUTPUT_TYPE.SCORE);
            ConsoleManager.Instance.OutputToConsole("Combat score = " + combatScore.ToString(), EW_OUTPUT_TYPE.SCORE);
            ConsoleManager.Instance.OutputToConsole("Level score = " + lvlScore.ToString(), EW_OUTPUT_TYPE.SCORE);
            ConsoleManager.Instance.OutputToConsole("Combo score = " + comboScore.ToString(), EW_OUTPUT_TYPE.SCORE);
            ConsoleManager.Instance.OutputToConsole("Total score = " + totalScore.ToString(), EW_OUTPUT_TYPE.SCORE);
            ConsoleManager.Instance.OutputToConsole("rank = " + rank.ToString(), EW_OUTPUT_TYPE.SCORE);
            ConsoleManager.Instance.OutputToConsole("level pass time = " + lvlPassTime.ToString(), EW_OUTPUT_TYPE.SCORE);
        }
	}
    #endregion
    #endregion

    /// <summary>
    /// The current state changes only in LateUpdate; previous is the state that was current before
    /// the last applied change and next is the pending target.
    /// </summary>
    protected State _currentState = State.INTRO;
    protected State _previousState = State.INTRO;
    protected State _nextState = State.INTRO;
    /// <summary>
    /// Set by GotoState and consumed by LateUpdate, so any number of requests within one frame
    /// apply only the last target.
    /// </summary>
    bool _changeState = false;
    public State CurrentState {
        get { return _currentState; }
    }

    #region SinglePlayMode&MultiplyPlayMode
    bool _isSinglePlayer = true;
    public bool IsSinglePlayer {
        get { return _isSinglePlayer; }
        set { _isSinglePlayer = value; }
    }
	#endregion

    string _selectedStageId;
    /// <summary>
    /// Setting a stage also fills CurLvlData, so LevelManager and CurLvlData must exist already
    /// (Awake creates both) and the id must resolve to a level.
    /// </summary>
    public string SelectedStageId {
        get { return _selectedStageId; }
        set {
            _selectedStageId = value;
            LevelData data = Instance.LevelManager[_selectedStageId];
            
            CurLvlData.CurrentLevelData = data;
            // Endless detection upper-cases the difficulty, so any casing of "endless" matches
            // here.
            if (data._difficulty.ToUpper() == "ENDLESS")
            {
                CurLvlData.CurrentEndlessData = GetEndLessLevelData(_selectedStageId);
                // The loop count is one less than the floor, e.g. floor 3 gives a loop count of 2
                // and floor 1 gives 0, which turns off all endless scaling.
                CurLvlData.CurrentLoopCount = data._floor_Id - 1;
            }
            else
            {
                CurLvlData.CurrentEndlessData = null;
                CurLvlData.CurrentLoopCount = 0;
            }
        }
    }

    string _selectedTowerId = "tower_01";
    public string SelectedTowerId {
        get { return _selectedTowerId; }
        set { _selectedTowerId = value; }
    }

    bool _fromMultiPlayer = false;
    public bool FromMultiPlayer
    {
        get { return _fromMultiPlayer; }
        set { _fromMultiPlayer = value; }
    }

    /// <summary>
    /// Reads exactly the first three entries of both arrays, so each needs at least three elements;
    /// an id the item database does not resolve adds nothing.
    /// </summary>
    public void cheatAddItemToInventory(String itemId, string[] paramType, float[] paramValue)
    {
        ItemData data = ItemDatabase[itemId];

        if (data != null)
        {
            EquipAttList modfiyParam = ScriptableObject.CreateInstance<EquipAttList>();            
            for (int i = 0; i < 3; i++)
            {
                modfiyParam.AddParam(paramType[i], paramValue[i], true);
            }
            PlayerProfile.PlayerInventory.AddItem(data, null, modfiyParam);
        }
    }

    /// <summary>
    /// Writes the save before clearing the singleton reference; SaveImmediately returns false
    /// without writing when the profile is null or saving is disabled.
    /// </summary>
    public void OnDestroy()
    {
        SaveImmediately();
        _instance = null;
    }

    /// <summary>
    /// Unlocks every level with the value 1 and every tower in the tower table.
    /// </summary>
    public void CheatUnlockAllLevel()
    {
        foreach (LevelData levelData in _levelDataBase._dataTable)
        {
            _playerProfile.UnlockLevel(levelData._levelId, 1);
        }
        foreach (TowerData towerData in _towerDataBase._dataTable)
        {
            _playerProfile.UnlockTower(towerData._towerId);
        }
    }

    /// <summary>
    /// Case-insensitive match on level id; the first match wins and null is returned if none
    /// matches.
    /// </summary>
    public EndlessData GetEndLessLevelData(string levelId)
    {
        EndlessData result = null;
        EndlessData[] table = _endlessDataTable._dataTable;
        foreach (EndlessData endlessData in table)
        {
            if (endlessData._levelId.ToUpper() == levelId.ToUpper())
            {
                result = endlessData;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Clears the item database, level manager and profile before destroying this object, so the
    /// save in OnDestroy finds no profile and writes nothing.
    /// </summary>
    public void CheatCrash()
    {
        _itemDatabase = null;
        _levelManager = null;
        _playerProfile = null;
        UnityEngine.Object.DestroyImmediate(gameObject);
    }

    #region GoTo flag
    bool _gotoInventory;
    bool _gotoStore;
    bool _gotoLevelSelect;
    bool _gotoLobby = false;
    bool _gotoTowerSelect;
    bool _gotoSkill;
    bool _gotoOption;
    /// <summary>
    /// One-shot navigation requests read by other screens; this class only sets GoToInventory
    /// itself, in Start.
    /// </summary>
    public bool GoToInventory {
        get { return _gotoInventory; }
        set { _gotoInventory = value; }
    }
    public bool GoToStore {
        get { return _gotoStore; }
        set { _gotoStore = value; }
    }
    public bool GoToLevelSelect {
        get { return _gotoLevelSelect; }
        set { _gotoLevelSelect = value; }
    }
    public bool GoToLobby
    {
        get { return _gotoLobby; }
        set { _gotoLobby = value; }
    }
    public bool GotoTowerSelect {
        get { return _gotoTowerSelect; }
        set { _gotoTowerSelect = value; }
    }
    public bool GoToSkill{
        get { return _gotoSkill; }
        set { _gotoSkill = value; }
    }
    public bool GoToOption {
        get { return _gotoOption; }
        set { _gotoOption = value; }
    }
    #endregion

    /// <summary>
    /// Inspector pairing of a state with the clip to play on entering it.
    /// </summary>
    [System.Serializable]
    public class StateTransitionSounds {
        public AudioClip _onEnter;
        public State _state;
        public State State {
            get { return _state; }
        }
        public AudioClip OnEnter {
            get { return _onEnter; }
        }
    }

    /// <summary>
    /// Runs the platform checks, builds every data manager, loads the save, then chooses quality
    /// settings; the order matters because Load and showFeaturedApp both use the profile created
    /// here.
    /// </summary>
    public void Awake()
    {
        AJavaTools.SetDebug(Debug.isDebugBuild);
        AJavaTools.RequestRestoreIfNoData();
        AJavaTools.VerifySignature();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        AAds.SetDebug(Debug.isDebugBuild);

        // On first launch a missing preference counts as enabled; afterwards only a stored value
        // of exactly "true" enables notifications, as written by onAlertClick.
        bool notificationsEnabled = false;
        if ( AJavaTools.IsFirstLaunch() ) {
            if(PlayerPrefs.GetString("AndroidNotifications","true")=="true") {
                notificationsEnabled = true;
            }
        } else if ( PlayerPrefs.GetString("AndroidNotifications")=="true" ) {
            notificationsEnabled = true;
        } else {
            notificationsEnabled = false;
        }
        
        ANotificationManager.Init(notificationsEnabled,Debug.isDebugBuild,LocalizationHelper.getServerNotificationURL,LocalizationHelper.getServerNotificationSKU);
        
        if ( AJavaTools.IsFirstLaunch() && !AJavaTools.WasRestored() ) {
			
		}


		Application.targetFrameRate = 60;
		_playerWithDual = true;

        // Assigned before the data managers are built so that code they reach through Instance
        // finds this object.
        _instance = this;

        _itemDatabase = new ItemDatabase(_itemDataList);
        _enemyDataManager = new EnemyDataManager(_enemyDataList);
        _enemyDataManager2 = new EnemyDataManager(_enemyDataList2);
        _levelManager = new LevelManager(_levelDataBase);
        _mapManager = new MapManager(_mapDataBaseList);

        // The profile must exist before Load, which fills it from the save file or from the
        // initial save asset.
        _playerProfile = new PlayerProfile(_equipmentPrefabs, _levelTable);

        _currentLvlData = new CurrentLvlData();

        _equipmentUpdateCostDataBase = new EquipmentUpdateCostDataBase(_equipmentUpdateCostDataList);

        // Falls back to NewGame when no save file can be read.
        Load();

        #region For level detect
        string device = DeviceNameChecker.GetMachineName();
        int level = DeviceNameChecker.GetDeviceLevelFromSetting(_lodSettings);

        if( SystemInfo.processorCount > 2 ) {
            Shader.globalMaximumLOD = 250;
            QualitySettings.antiAliasing = 0;
            _lodLevel = 2;
        } else if( SystemInfo.processorCount == 2 ) {
            Shader.globalMaximumLOD = 450;
            QualitySettings.antiAliasing = 2;
            _lodLevel = 1;
        } else {
            if (Debug.isDebugBuild) {
                Debug.Log("SystemInfo.graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
            }

            switch(SystemInfo.graphicsDeviceName) {
                case "PowerVR SGX 543": // iPad2
                case "Mali-400 MP": // google transformer
                case "Adreno 205": // tmobile pulse
                case "Adreno (TM) 220": // htc wildfire s
                case "Adreno 220": // htc wildfire s
				case "ULP GeForce": // asus/google NEXUS 7 (2013-03-14)
                case "NVIDIA Tegra":
				case "NVIDIA Tegra 3":
                    Shader.globalMaximumLOD = 250;
                    QualitySettings.antiAliasing = 0;
                    _lodLevel = 2;
                break;
                default:
                    Shader.globalMaximumLOD = 250;
                    QualitySettings.antiAliasing = 0;
                    _lodLevel = 1;
                    break;
            }
        }

        // These settings are applied last, so they are the ones in effect: LOD cap 250, no
        // anti-aliasing and LOD level 1, which then becomes the device level below.
        Shader.globalMaximumLOD = 250;
        QualitySettings.antiAliasing = 0;
        _lodLevel = 1;
        if (Debug.isDebugBuild) {
            Debug.Log("QualitySettings.antiAliasing: " + QualitySettings.antiAliasing);
            Debug.Log("Shader.globalMaximumLOD: " + Shader.globalMaximumLOD);
            Debug.Log("_lodLevel: " + _lodLevel);
        }
        
        // The level read from the LOD settings is replaced by the LOD level chosen above.
        level = _lodLevel;

        if(Debug.isDebugBuild) Debug.Log("Device:" + device + "   Level:" + level);

        // High resolution means a screen wider than 1000 pixels, e.g. 1280 qualifies and 960 does
        // not, or a machine name containing "standalone".
        if (Screen.width > 1000 || device.Contains("standalone")) {
			if (Debug.isDebugBuild) {
		        Debug.Log ("isHighResolution is set to true for core = " + SystemInfo.processorCount);
			}
            _deviceInfo.isHighResolution = true;
        } else {
			if (Debug.isDebugBuild) {
		        Debug.Log ("isHighResolution is set to false for core = " + SystemInfo.processorCount);
			}
            _deviceInfo.isHighResolution = false;
        }

        // not use shadow system
        _deviceInfo.shadowLevel = 0;
        // The device level feeds GetDeviceLevel and the blade-slide effect check, which is on only
        // when the level reaches BladeSlideEnableLevel.
        _deviceInfo.DeviceLevel = level;
        if(Debug.isDebugBuild) Debug.Log("_deviceInfo.shadowLevel: " + _deviceInfo.shadowLevel);
        
    // 高端机开启血花碎片效果，低端机关闭该效果
        BladeSlide.isEffectOn = level >= _gameConst.BladeSlideEnableLevel;
        #endregion
        
        // Featured-app prompts are counted and shown only on the "google" build type, here and
        // again on every resume.
        if ("google" == AJavaTools.GetBuildType()) {
            showFeaturedApp();
        }
        
        // Fetches the player's ad points and then clears them.
        AAds.Tapjoy.GetPoints();
        AAds.Tapjoy.ClearPoints();

        // Signs in to the active social platform only when the local user is not yet
        // authenticated; the result is only logged.
        if (Social.Active != null) {
            if (!Social.localUser.authenticated) {
                Social.localUser.Authenticate((bool success) => {
                    if (success) {
                        Debug.Log ("SocialPlatform Authentication successful");
                    } else {
                        Debug.Log ("SocialPlatform Authentication failed");
                    }
                });
            }
        }
    }

    /// <summary>
    /// Two players select the second enemy table; any other count, including 0 or 3, falls back to
    /// the single-player table.
    /// </summary>
    public EnemyDataManager GetEnemyDataManager(int playerCount)
    {
        if (playerCount == 1)
        {
            return _enemyDataManager;
        }
        else if (playerCount == 2)
        {
            return _enemyDataManager2;
        }
        return _enemyDataManager;
    }

    /// <summary>
    /// Outside multiplayer this is always 1; in multiplayer it is the count recorded when the level
    /// started.
    /// </summary>
    public int GetPlayerCount()
    {
        if (NetworkManager.Instance.IsMultiplayerEnabled)
        {
            return NetworkManager.Instance.PlayerCountStartLevel;
        }
        return 1;
    }

    /// <summary>
    /// Can only set the enemy's flag to true, never clear it, and returns the flag unchanged when
    /// the level has no cache config; prefab names must match exactly.
    /// </summary>
    public bool IsEnemyNeedCache(ref Enemy enemy)
    {
        if (CurrlevelCacheEnemyData != null)
        {
            if (CurrlevelCacheEnemyData._cacheAll == true)
            { enemy.IsNeedCache = true; }
            else
            {
                for (int i = 0; i < CurrlevelCacheEnemyData._cacheEnemyPrefabNameGroup.Length; i++)
                {
                    if (CurrlevelCacheEnemyData._cacheEnemyPrefabNameGroup[i].Equals(enemy.PrefabName))
                    { enemy.IsNeedCache = true; }
                }
            }
        }
        return enemy.IsNeedCache;
    }

    /// <summary>
    /// Acquires a pooled instance of the enemy's prefab and binds its data either through a network
    /// RPC or through the local OnBind coroutine; a missing data entry logs an error and returns
    /// null before anything is acquired.
    /// </summary>
    public GameObject SpawnEnemy(string _id, Vector3 pos, Quaternion rotation)
    {
        Enemy enemy = EnemyManager.GetEnemyWithId(_id);

        // get enemy data
        EnemyDataManager enemyDataManager = GetEnemyDataManager(GetPlayerCount());
        EnemyData data = enemyDataManager[_id];
        if (data == null)
        {
            Logger.logError(LOG_TYPE.GameManager, "SpawnEnemy:" + _id);
            return null;
        }

        // The enemy's own cache flag decides whether the pool keeps the object for reuse.
        GameObject go = GameObjectPool.Instance.Acquire(enemy.Prefab, pos, rotation,enemy._isNeedCache);
        IObjectEW iObject = go.GetComponent<IObjectEW>();
        // Network-synced enemies in multiplayer are bound through the RPC sent to all peers
        // instead of the local coroutine, so OnBind is not started here for them.
        if (NetworkManager.Instance.IsMultiplayerEnabled && iObject.IsNetworkSyncEnabled)
        {
            // 等待服务器端initialize enemy variables，再启动
            iObject.SendRPC("OnRPCBind", RPCMode.All, _id);
        }
        else
        {
            StartCoroutine(OnBind(go,_id));
        }

        return go;
    }

    /// <summary>
    /// Looks up the data again because it can run later than SpawnEnemy, then spawns the controller
    /// and attaches a direction arrow, a health bar and, for elites, a name label.
    /// </summary>
    public IEnumerator OnBind(GameObject go,string _id)
    {

        EnemyDataManager enemyDataManager = GetEnemyDataManager(GetPlayerCount());
        EnemyData data = enemyDataManager[_id];
        if (data == null)
        {
            Logger.logError(LOG_TYPE.GameManager, "SpawnEnemy:" + _id);
            yield break;
        }

        // Attribute list
        AttributeList aList = ScriptableObject.CreateInstance<AttributeList>();
        aList.setData(data);

        ActionController enemyController = go.GetComponent<ActionController>();

        // Spawn runs a frame later, after Unity has run Start on a newly instantiated object.
        yield return null;

        // Elite status is a case-sensitive substring test on the data type, e.g. "boss_elite"
        // counts and "Elite" does not.
        bool isElite = false;
        if (data._type.Contains("elite")) {
            isElite = true;
        }
        enemyController.IsElite = isElite;
        enemyController.Spawn(aList, _id);
        
        // 指示线
        GameObject arrowPrefab = ArrowManager.Instance.ArrowUp; ;
        GameObject arrowObj = GameObjectPool.Instance.AcquireLocal(arrowPrefab, Vector3.zero, Quaternion.identity);// 缓存指示线业务不大，不缓存
        Arrow arrow = arrowObj.GetComponent<Arrow>();
        arrow.PlayerTransform = CombatController.Instance.Player.transform;
        enemyController.SetArrow(arrow);

        // 血条
        GameObject bloorBarPrefab = BloodBarManager.Instance.GetBloodBar(isElite ? 1 : 0); //普通怪或猛兽
        // Health bar prefab 1 is used for elites and 0 for normal enemies.
        GameObject bloorBarObj = GameObjectPool.Instance.AcquireLocal(bloorBarPrefab, Vector3.zero, Quaternion.identity);// 血条业务不大，不缓存

        EZBloodBar bloorBar = bloorBarObj.GetComponent<EZBloodBar>();
        enemyController.SetBloodBar(bloorBar);

        // 怪物名称，只有elite才显示名称，目前所有elite都显示名称
        if (isElite)
        {
            GameObject monsterNameObj = GameObjectPool.Instance.AcquireLocal(MonsterNameManager.Instance.GetNamePrefab(), Vector3.zero, Quaternion.identity);
            MonsterName monsterName = monsterNameObj.GetComponent<MonsterName>();
            monsterName.SetName(LanguageTextManager.GetString(data._name));
            enemyController.SetMonsterName(monsterName);
        }

    }

    // for FloatingMessage, in Attack effect, etc
    public GameObject InstanceObjectLocal(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
    }

    /// <summary>
    /// In Multiplay mode, objects carrying an IObjectEW of the null or enemy type also get a
    /// network component bound under the prefab's name; other objects stay local.
    /// </summary>
    public GameObject InstanceObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;

        IObjectEW iObject = go.GetComponent<IObjectEW>();
        if (this.SelectedGameMode == GameMode.Multiplay && iObject)
        {
            if (iObject.ObjectType == EW_OBJECT_TYPE.OBJNULL || iObject.ObjectType == EW_OBJECT_TYPE.OBJ_ENEMY)
            {
                NetworkManager.Instance.BindNetworkComponent(go, prefab.name, position, rotation);
            }
        }
        return go;
    }

    /// <summary>
    /// Unity destroys the object after the given delay in seconds; the one-argument overload passes
    /// 0.
    /// </summary>
    public void DestoryObject(GameObject obj, float timer)
    {
        UnityEngine.Object.Destroy(obj, timer);
    }

    public void DestoryObject(GameObject obj)
    {
        DestoryObject(obj, 0f);
    }

    /// <summary>
    /// Waits one frame before choosing the first state, then sets defaults and sends finished
    /// players HOME and new players into the tutorial level in COMBAT.
    /// </summary>
    public IEnumerator Start()
    {
		yield return null;

	    FlurryManager.Instance.SendEvent_enterpointScene_loaded();
		
        // Makes the first state change use the full loading screen in OnStateChanged.
        _isFirstLoading = true;
        
        // Default tower and stage; the stage setter also fills CurLvlData.
        SelectedTowerId = "tower_01";
        SelectedStageId = "tower_01_level_01_normal";

        #region Guide Detect
        // A finished tutorial level with an unfinished UI tutorial opens the inventory on arriving
        // HOME.
        if (TutorialManager.Instance.IsTutorialLevelFinish)
        {
            TutorialManager.Instance.IsTutorialLevel = false;
            if (!TutorialManager.Instance.IsTutorialUIFInish)
            {
                TutorialManager.Instance.IsTutorialUI = true;
                Instance.GoToInventory = true;
            }

            Instance.GotoState(State.HOME);

            FlurryManager.Instance.SendEvent_mainmenu();
            Instance.NeedShowPlayHaven = true;
        }
        else
        {
            // in new game, single play
            Instance.NeedShowPlayHaven = false;
            Instance.IsSinglePlayer = true;
            if (NetworkManager.Instance)
            {
                NetworkManager.Instance._isServer = false;
            }

            TutorialManager.Instance.IsTutorialLevel = true;
            // Replaces the default stage with the tutorial level before COMBAT builds its config
            // from SelectedStageId.
            SelectedStageId = this.LevelManager.GetTutorialLevel();
            Instance.GotoState(State.COMBAT);
        }
        #endregion

	}

    /// <summary>
    /// Enter handling runs only once the scene manager has finished its own loading, so the
    /// intermediate loading scene does not trigger it.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        if (_sceneManager.IsLoadingScene() == false)
        {
            OnEnterState(_currentState);
		}
    }

	int _lodLevel = 0;
    public int LodLevel {
        get { return _lodLevel; }
    }

	bool _isFirstLoading = false;

    bool _dontSave = false;

    private struct DeviceInfo {
        public bool isHighResolution;
        public int DeviceLevel;
        public int shadowLevel;
    }

    private DeviceInfo _deviceInfo;

    /// <summary>
    /// Any result other than "OK" turns notifications off and stores "false", the value that Awake
    /// reads on later launches; both branches log an analytics event.
    /// </summary>
    private void onAlertClick(string Result)
    {
        if (Result != "OK") {
            ANotificationManager.ToggleEnabled(false);
            PlayerPrefs.SetString("AndroidNotifications","false");
            PlayerPrefs.Save();
            AStats.Flurry.LogEvent("NOTIFICATIONS_TOGGLED","false");
        } else {
            PlayerPrefs.SetString("AndroidNotifications","true");
            PlayerPrefs.Save();
            AStats.Flurry.LogEvent("NOTIFICATIONS_TOGGLED","true");
        }
    }


    /// <summary>
    /// Static, so the timer keeps counting across scene loads.
    /// </summary>
    private static float m_timeSinceUnload = 0f;
	private void LateUpdate() 
    {
	    // Applies at most one pending change per frame, and OnStateChanged sees the new current
	    // state.
	    if (_changeState) {
	        _changeState = false;
            _previousState = _currentState;
	        _currentState = _nextState;
		    OnStateChanged(_currentState);
	    }
        // save at an other time to avoid lags
        if (_savePending) {
            // Clearing the flag first means a Save call made during this save schedules another
            // one for the next frame.
            _savePending = false;
            SaveImmediately();
        }

	    // Time.deltaTime is in seconds, so unused assets are unloaded roughly once per hour of
	    // play and the timer restarts.
	    if (m_timeSinceUnload >= 3600)
	    {
	        Resources.UnloadUnusedAssets();
	        m_timeSinceUnload = 0;
            Debug.LogError("devuser. Release Resource!");
	    }
	    else
	    {
	        m_timeSinceUnload += Time.deltaTime;
	    }
	}

	/// <summary>
	/// On resume it may show a featured app and fetches and clears ad points; on pause it saves at
	/// once, because the deferred save in LateUpdate may not run again.
	/// </summary>
	private void OnApplicationPause(bool pause)
    {
		if (pause == false) {
            string sOemId = AJavaTools.GetBuildType();
            if( sOemId == "google" ) {
                showFeaturedApp();
            }

            AAds.Tapjoy.GetPoints();
            AAds.Tapjoy.ClearPoints();
		}

        // On resume a pending app restart takes priority; otherwise the launch ad shows only
        // outside INTRO, with both tutorials done and no purchase in progress.
        if (pause == true)
        {
            this.SaveImmediately();
        }
        else if (AppManager.Instance != null && AppManager.Instance.RestartNeeded)
        {
            AppManager.Instance.RestartIfNeeded();
        }
        else if (_currentState != State.INTRO
            && TutorialManager.Instance.IsTutorialLevelFinish
            && TutorialManager.Instance.IsTutorialUIFInish
            && !IAPManager.Instance._isPurchaseTransactionning)
        {
            PluginManager.Instance.ShowPlayHaven_LaunchGame();
        }
	}

    /// <summary>
    /// Requests a change only when the target differs from the current state, and switches the home
    /// UI immediately, ahead of the scene change applied in LateUpdate.
    /// </summary>
    public void GotoState(State state)
    {
        if (_currentState != state) {
            _nextState = state;
            _changeState = true;
            if(state == State.COMBAT){
                HomeUI.GoToState(HomeUI.GameState.Combat);
            }else if(state == State.HOME){
                HomeUI.GoToState(HomeUI.GameState.MainMenu);
            }
        }
        // Hiding the ad on INTRO happens even when INTRO is already current.
        if (state == State.INTRO) {
            if (null != PluginManager.Instance) {
                PluginManager.Instance.ShowAd(false);
            }
        }
    }

    /// <summary>
    /// Queues the target even if it is already current, and does not switch the home UI.
    /// </summary>
    public void GotoState(State state, bool force)
    {
        _nextState = state;
        _changeState = true;
        if (state == State.INTRO) {
            if (null != PluginManager.Instance) {
                PluginManager.Instance.ShowAd(false);
            }
        }
    }
    
    private string[] addScenes;
    
    /// <summary>
    /// Clears profile actions and materials every time; the enemy, item, sound and store clears act
    /// only when asset bundles are enabled.
    /// </summary>
    public void ClearResource()
    {
        Instance.PlayerProfile.ClearAction();
        MaterialManager.Instance.Clear();
        Instance.ClearEnemyList();
        Instance.ClearItemList();
        Instance.ClearSoundClip();
        Instance.ClearStoreDataList();
    }

    /// <summary>
    /// Starts the scene load for the new state; enter handling waits for OnLevelWasLoaded.
    /// </summary>
    private void OnStateChanged(State state)
    {
        switch (state)
        {
		case State.INTRO:
			break;
        case State.COMBAT:
            // With no stage selected nothing loads and the state stays COMBAT without a scene.
            if (SelectedStageId == null)
                return;

            // Clear resource
            ClearResource(); // 由于有切场景操作，场景中首先要看到的界面必须优先加载出来，先清除资源，解决乱入问题。

            // Builds the combat config from the selected level and resolves each map id in its map
            // group, in order.
            _combatConfig._level = LevelManager[SelectedStageId];
            int mapCount = _combatConfig._level._mapGroup.Length;
            _combatConfig._map = new MapData[mapCount];
            for (int i = 0; i < mapCount; ++i)
            {
                _combatConfig._map[i] = MapManager[_combatConfig._level._mapGroup[i]];
            }
            // The first map's scene is the main scene and combatScene is loaded alongside it.
            addScenes = new string[1];
            addScenes[0] = "combatScene";
            string _sceneName = _combatConfig._map[0]._sceneId;
            
			// Only the first transition after Start uses the full loading screen; later combats
			// use the quick one.
			if (_isFirstLoading) {
				_isFirstLoading = false;
                _sceneManager.GotoScene(SceneManager.LoadingIndication.FULL_LOAD, SceneManager.LoadingMode.UNLOAD_CURRENT, _sceneName, addScenes);
			} else {
                _sceneManager.GotoScene(SceneManager.LoadingIndication.QUICK_LOAD, SceneManager.LoadingMode.UNLOAD_CURRENT, _sceneName, addScenes);
			}

            break;

        // Home always loads the world map scene with no extra scenes, using the full screen the
        // first time and the menu loader afterwards.
        case State.HOME:
            ClearResource(); // 由于有切场景操作，场景中首先要看到的界面必须优先加载出来，先清除资源，解决乱入问题。

            if (_isFirstLoading)
            {
                _isFirstLoading = false;
                string[] scenes = new string[0];
                _sceneManager.GotoScene(SceneManager.LoadingIndication.FULL_LOAD, SceneManager.LoadingMode.UNLOAD_CURRENT, "WorldMap_first_playable", scenes);
			}
			else
			{
				string[] scenes = new string[0];
                _sceneManager.GotoScene(SceneManager.LoadingIndication.MENU_LOAD, SceneManager.LoadingMode.UNLOAD_CURRENT, "WorldMap_first_playable", scenes);
			}

            break;
        }
    }

    /// <summary>
    /// Runs after the state's scene has loaded, then invokes EventOnEnterState with the same state.
    /// </summary>
    private void OnEnterState(State state)
    {
        switch (state) {
		case State.INTRO:
			break;
        case State.HOME:
            SoundManager.Instance.PlayBGM("map_full.mp3",0.5f);

            break;

        case State.COMBAT:

            TutorialManager.Instance.IsTutorialUI = false;

            break;
        }

        if (EventOnEnterState != null) {
            EventOnEnterState(state);
        }
    }

    /// <summary>
    /// Subscribers run after the built-in enter handling for every state, INTRO included.
    /// </summary>
    public System.Action<State> EventOnEnterState;

    // Back to previous state
    private void BackToPreviousState()
    {
        // Goes through GotoState, so it does nothing when the previous state equals the current
        // one.
        GotoState(_previousState);
    }

    ItemDatabase _itemDatabase = null;
    public ItemDatabase ItemDatabase {
        get { return _itemDatabase; }
    }

    /// <summary>
    /// Comes from the item database, so it is null until Awake has built it.
    /// </summary>
    public StoreDatabase StoreDatabase {
        get { return _itemDatabase.StoreDatabase; }
    }

    public State PreviousState {
        get { return _previousState; }
    }

#region save and load
    /// <summary>
    /// Loads the initial save asset into the existing profile and tutorial state without writing a
    /// file.
    /// </summary>
    [ContextMenu("New Game")]
    public void NewGame() {
        SaveDocument document = _initialGameSave.Document;
        Load(document.Root, document);
	}
    
	/// <summary>
	/// Defers the write to the next LateUpdate, so repeated calls within a frame cost a single
	/// save.
	/// </summary>
	public void Save() {
        _savePending = true;
    }
    
    public bool DontSave {
        get { return _dontSave; }
        set { _dontSave = value; }
    }

    bool _savePending = false;

    /// <summary>
    /// Returns false without writing when there is no profile or saving is disabled; on a
    /// successful write it signals the platform that data changed.
    /// </summary>
    [ContextMenu("Save Game")]
    public bool SaveImmediately() {

        if (_playerProfile == null) {
            return false;
        }

        if (_dontSave) {
            return false;
        }
        
        SaveDocument document = new SaveDocument();
        document.Version = 0;
        Save(document.Root, document);
        // Both outcomes are reported to the console only when it is active.
        if (document.Save(SaveFilePath)) {
			// triger all-file save cache on Android
			AJavaTools.DataChanged();
            if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
                ConsoleManager.Instance.OutputToConsole("save success", EW_OUTPUT_TYPE.SAVE);
            return true;
        } else {
            if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
                ConsoleManager.Instance.OutputToConsole("save fail", EW_OUTPUT_TYPE.SAVE);
            return false;
        }
    }
    
    /// <summary>
    /// Builds the same document as SaveImmediately and writes it to the same local path; only the
    /// console messages differ.
    /// </summary>
    public bool SaveToICloud() {
        if (_dontSave) {
            return false;
        }
        
        SaveDocument document = new SaveDocument();
        document.Version = 0;
        Save(document.Root, document);
        if (document.Save(SaveFilePath)) {
			// triger all-file save cache on Android
			AJavaTools.DataChanged();
            if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
                ConsoleManager.Instance.OutputToConsole("icloud save success", EW_OUTPUT_TYPE.SAVE);
            return true;
        } else {
            if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
                ConsoleManager.Instance.OutputToConsole("icoud save fail", EW_OUTPUT_TYPE.SAVE);

            return false;
        }
    }

    /// <summary>
    /// Returns true when the file loaded; otherwise it starts a new game from the initial save
    /// asset and returns false.
    /// </summary>
    [ContextMenu("Load Save Game")]
    public bool Load() {
        SaveDocument document = SaveDocument.Load(SaveFilePath);
        if (document != null) {
            Load(document.Root, document);

            return true;
        }
        NewGame();

        return false;
    }

    /// <summary>
    /// Writes three keys: the version list (with the current version appended first), the player
    /// profile and the tutorial state.
    /// </summary>
    protected void Save(SaveObject saveObject, SaveDocument document) {
        AddCurrentVersion();

        SaveList(saveObject, _versions,  "Versions");

        // Player Profile
        SaveObject profileObject = new SaveObject();
        _playerProfile.Save(profileObject, document);
        saveObject[SAVE_TAG_PLAYER_PROFILE] = profileObject;

        // Guide state
        SaveObject guideStateObject = new SaveObject();
        TutorialManager.Save(guideStateObject, document);
        saveObject["Tutorial"] = guideStateObject;
    }
    
    protected void Load(SaveObject saveObject, SaveDocument document) {
        // load Version
        _versions.Clear();
        // Clearing first means versions in the loaded save replace the list rather than adding to
        // it.
        LoadList(saveObject, _versions, "Versions");
        // Player Profile
        _playerProfile.Load(saveObject[SAVE_TAG_PLAYER_PROFILE] as SaveObject, document);

        // Guide state
        TutorialManager.Load(saveObject["Tutorial"] as SaveObject, document);
    }

#endregion save and load

    /// <summary>
    /// With no break, the last element item at that level wins, unlike GetElementData which returns
    /// the first; 0 means no match.
    /// </summary>
    public int GetElementHcPrice(int level)
    {
        int premium = 0;
        foreach (ItemData data in this.ItemDatabase)
        {
            ItemData.ItemType type = ItemData.GetItemType(data);
            if (type == ItemData.ItemType.Element && data._level == level)
            {
                premium = data._buyPriceHc;
            }
        }

        return premium;
    }

    /// <summary>
    /// Returns the first element item at the given level, or null.
    /// </summary>
    public ItemData GetElementData(int level)
    {
        ItemData d = null;
        foreach (ItemData data in this.ItemDatabase)
        {
            ItemData.ItemType type = ItemData.GetItemType(data);
            if (type == ItemData.ItemType.Element && data._level == level)
            {
                d = data;
                break;
            }
        }

        return d;
    }

    /// <summary>
    /// In endless levels multiplies HP, physical damage and physical resist by 1 + factor × loop
    /// count, e.g. HP 100 with factor 0.2 and loop 2 becomes 140; it always returns true.
    /// </summary>
    public bool GetCurrentEndlessInfo(float[] hitParams)
    {
        if (CurLvlData.CurrentLoopCount > 0)
        {
            hitParams[(int)EW_HIT_PARAMS.HP] = hitParams[(int)EW_HIT_PARAMS.HP] * (1 + CurLvlData.CurrentEndlessData._hp * CurLvlData.CurrentLoopCount);
            hitParams[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE] = hitParams[(int)EW_HIT_PARAMS.PHYSICAL_DAMAGE] * (1 + CurLvlData.CurrentEndlessData._attack * CurLvlData.CurrentLoopCount);
            hitParams[(int)EW_HIT_PARAMS.PHYSICAL_RESIST] = hitParams[(int)EW_HIT_PARAMS.PHYSICAL_RESIST] * (1 + CurLvlData.CurrentEndlessData._defence * CurLvlData.CurrentLoopCount);
        }

        return true;
    }

    /// <summary>
    /// Returns false with a null level when the id does not resolve.
    /// </summary>
    public bool ResolveLevelData(string level_id, out LevelData level_data)
    {
        level_data = Instance.LevelManager[level_id];

        if (level_data == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// On success fills localised tower and level names and a difficulty label, e.g. "Normal"
    /// becomes "Normal Mode"; on failure all three are null.
    /// </summary>
    public bool ResolveLevelInfo(string level_id, out string strTowerName, out string strLevelName, out string strDifficulty)
    {
        LevelData data = Instance.LevelManager[level_id];
        if (data == null)
        {
            strTowerName = null;
            strLevelName = null;
            strDifficulty = null;
            return false;
        }
        
        strTowerName = LanguageTextManager.GetString(data._towerName);
        strLevelName = LanguageTextManager.GetString(data._name);
        strDifficulty = data._difficulty + " Mode";
        return true;
    }
    
    /// <summary>
    /// Returns the localised name of the first tower with a matching id, or an empty string.
    /// </summary>
    public string GetTowerName(string towerId)
    {
        string towerName = string.Empty;
        foreach (TowerData data in _towerDataBase._dataTable) {
			if (data._towerId.Equals(towerId)) {
				towerName = LanguageTextManager.GetString(data._towerName);
				break;
			}
		}
		return towerName;
	}

	/// <summary>
	/// Dereferences the level directly, so the id must resolve.
	/// </summary>
	public string GetLevelName(string levelId)
	{
		return LanguageTextManager.GetString(LevelManager[levelId]._name);
	}

    /// <summary>
    /// Returns the first tower whose id matches, or null.
    /// </summary>
    public TowerData GetTowerData(string towerId)
    {
        foreach (TowerData data in _towerDataBase._dataTable) {
            if (data._towerId.Equals(towerId)) {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Next means index plus one, e.g. index 2 looks for a non-dungeon tower with index 3; an empty
    /// string means there is none.
    /// </summary>
    public string GetNextTowerId(string curTowerId)
    {
        int index = GetTowerIndex(curTowerId);
        int nextIndex = index + 1;

        return GetTowerId(nextIndex);
    }

    /// <summary>
    /// Returns 0 for an unknown id, so GetNextTowerId then looks up index 1.
    /// </summary>
    public int GetTowerIndex(string towerId)
    {
        foreach (TowerData data in _towerDataBase._dataTable) {
            if (data._towerId.Equals(towerId)) {
                return data._index;
            }
        }

        return 0;
    }

    /// <summary>
    /// Dungeon towers are skipped, and with no break the last matching entry wins; an empty string
    /// means no match.
    /// </summary>
    public string GetTowerId(int index)
    {
        string towerId = "";
        foreach (TowerData data in _towerDataBase._dataTable) {
            if (data._index == index && data._isDungeon == false) {
                towerId = data._towerId;
            }
        }

        return towerId;
    }

    #region Tapjoy
    public void CheckTapjoyPoint() {
    }

    /// <summary>
    /// Converts the reported point count, clears the remote points, credits that much hard currency
    /// and shows a popup whose OK button calls ClosePop by name.
    /// </summary>
    void onTapjoyPointsReceived(string info)
    {
        int pointNumber = System.Convert.ToInt32(info);
        Debug.Log("Unity: onTapjoyPointsReceived: " + pointNumber);
        AAds.Tapjoy.ClearPoints();

        _playerProfile.AddHardCurrency(pointNumber);
        PopupManager.Instance.ShowGeneralPopup(pointNumber + " " + LanguageTextManager.GetString("IDS_TAPJOY_AWARDED"),
                                               LanguageTextManager.GetString("IDS_BUTTON_OK"), this, "ClosePop");

        // The popup flags set here are cleared again in ClosePop.
        if(HomeUIController.Instance) HomeUIController.Instance.isShowingAnyPopUp = true;
        if(HomeUI.Instance) HomeUI.Instance.isShowingAnyPopUp = true;
    }

    void ClosePop() {
        PopupManager.Instance.Close();
        if(HomeUIController.Instance) HomeUIController.Instance.isShowingAnyPopUp = false;
        if(HomeUI.Instance) HomeUI.Instance.isShowingAnyPopUp = false;
    }

    /// <summary>
    /// Expects "seat|name|x|y", e.g. "top|banner|1.5|2", and only logs the parsed values.
    /// </summary>
    void onCustomTap(string info)
    {
        string[] infos = info.Split('|');

        string seat = infos[0];
        string name = infos[1];
        float x = float.Parse(infos[2]);
        float y = float.Parse(infos[3]);

        Debug.Log("Unity: onCustomTap [" + seat + "] " + name + " at (" + x + "," + y + ")");
    }

    /// <summary>
    /// Expects "name|amount" and only logs it.
    /// </summary>
    void onAdColonyV4VCResult( string info ) {
        string[] infos = info.Split('|');
        string name = infos[0];
        int amount = System.Convert.ToInt32(infos[1]);
        Debug.Log("Unity: onAdColonyV4VCResult: " + name + ": " + amount);
    }

    void onBrandBoostItemReady( string itemKey ) {
        Debug.Log("Unity: onBrandBoostItemReady: " + itemKey);
    }

    /// <summary>
    /// Shows a featured app every third call in debug builds and every eighth in release builds,
    /// resetting the profile's counter each time one is shown.
    /// </summary>
    void showFeaturedApp() {
        _playerProfile.FeaturedAppCount = _playerProfile.FeaturedAppCount + 1;
        if (Debug.isDebugBuild) {
            if (_playerProfile.FeaturedAppCount == 3) {
                _playerProfile.FeaturedAppCount = 0;
                AAds.Tapjoy.ShowFeaturedApp();
            }
        } else {
            if (_playerProfile.FeaturedAppCount == 8) {
                _playerProfile.FeaturedAppCount = 0;
                AAds.Tapjoy.ShowFeaturedApp();
            }
        }
    }
    #endregion

    /// <summary>
    /// Passes the completed product id straight to the IAP manager.
    /// </summary>
    public void BuyComplete(string strProduct)
    {
        IAPManager.Instance.BuyComplete(strProduct);
    }

    /// <summary>
    /// The first character selects the currency and the rest is the amount, e.g. "A500" adds 500
    /// soft currency and "b20" adds 20 hard; shorter strings or other prefixes are ignored, and a
    /// non-numeric amount makes int.Parse throw.
    /// </summary>
    public void GoodsComplete(string strItem)
    {
        if(strItem.Length<2)
            return;
        string strValue =strItem.Substring(1);
        if(strItem[0]=='A' || strItem[0]=='a')
        {
            Instance.PlayerProfile.AddSoftCurrency(int.Parse(strValue));
            // Each credit schedules a deferred save.
            Instance.Save();
        }
        else if(strItem[0]=='B' || strItem[0]=='b')
        {
            Instance.PlayerProfile.AddHardCurrency(int.Parse(strValue));
            Instance.Save();
        }
    }
};
