/*
 * Sends gameplay, store and purchase analytics events to Flurry through a scene singleton, and
 * echoes each event to ConsoleManager when that console is active. The public SendEvent_ methods
 * name an event and build its parameters with EventParameter as "key||value" strings. They then
 * use one of three routes: LogEvent, which sends through AStats.Flurry only while _isCrack is
 * false; LogEvent_Force, which always sends through CFlurry; and LogEvent_IAP, which picks between
 * those two from a game setting. Awake starts the session and then sets _isCrack from
 * AJavaTools.IsRooted, and OnDestroy ends the session.
 */
using UnityEngine;

// ----------------------------------------------------------------------------
// ----------------------------------------------------------------------------
public class FlurryManager : MonoBehaviour {

	// ------------------------------------------------------------------------
    #region Constants
	// ------------------------------------------------------------------------
	
    const string PLAYER_LEVEL				= "player_level";
	/// <summary>
	/// Parameter keys passed to EventParameter; changing one renames that parameter in every event
	/// that uses the constant.
	/// </summary>
	const string CURRENT_SC					= "current_sc" ;
	const string CURRENT_HC					= "current_hc" ;
    const string IAP_ID						= "iap_id";
    const string STORE_ID					= "store_id";
	const string ITEM_ID					= "item_id" ;
	const string LEVEL_ID					= "level_id";
	const string ENEMY_ID					= "enemy_id";
	const string MULTI_PLAYER_COUNT			= "multi_player_count" ;
	const string WEAPON_ID					= "weapon_id";
	const string UNLOCKED_LEVEL_ID			= "unlocked_level_id" ;
    const string DUNGEON_01					= "dungeon_01";
    const string DUNGEON_02                 = "dungeon_02";
    const string WEAPON_UPGRADED_TIMES      = "weapon_upgraded_times";
    const string TOTAL_SC = "total_sc";
    const string WAVE = "wave";
    const string WAVE_EXIT = "exit";
    const string SKILL_ID = "skill_id";
    const string QUEST_ID = "quest_id";
    const string NETWORK = "network";
    const string MULTI_EXIT = "multi_exit";
	
	/// <summary>
	/// Joins key to value in every parameter string, and LogEvent also looks for it to tell a
	/// prepared "key||value" string from a bare value that needs a generated key.
	/// </summary>
	const string kKeyValueSeparator			= "||";

	// ------------------------------------------------------------------------
    #endregion
	// ------------------------------------------------------------------------

	// ------------------------------------------------------------------------
	#region Variables
	// ------------------------------------------------------------------------

    private bool _isCrack;

    // ------------------------------------------------------------------------
	#endregion
	// ------------------------------------------------------------------------
	
	// ------------------------------------------------------------------------
    #region Properties
	// ------------------------------------------------------------------------
    static FlurryManager _instance = null;
    /// <summary>
    /// Returns the live FlurryManager, first searching the scene and, if none exists, creating one
    /// on a new GameObject kept across scene loads; AddComponent runs Awake at once, so a created
    /// component has already started its session when it is returned.
    /// </summary>
    public static FlurryManager Instance
    {
        get
        {
            // A destroyed component compares as null under Unity's overloaded operators, so a
            // stale reference left after its object is destroyed leads to a fresh search.
            if (_instance == null || !_instance)
			{
                _instance = FindObjectOfType(typeof(FlurryManager)) as FlurryManager;
			
				// Script added to empty game object
				if ( _instance == null )
				{
					GameObject obj = new GameObject( "FlurryManager" );
					_instance = obj.AddComponent<FlurryManager>();
					// Without DontDestroyOnLoad the created object would be removed on the next
					// scene load, and its OnDestroy would end the session.
					DontDestroyOnLoad( obj );
				}
			}
			
            return _instance;
        }
    }
	// ------------------------------------------------------------------------
    #endregion
	// ------------------------------------------------------------------------
	
	// ------------------------------------------------------------------------
	#region Event Handlers
	// ------------------------------------------------------------------------

    void Awake()
    {
        // Both setup calls come before StartSession below, and the version is only set when
        // AppManager.Instance and its BuildInfo are both present.
        CFlurry.SetDebugLogEnabled(false);
        if (AppManager.Instance != null)
        {
            // Update the version name
            if (AppManager.Instance.BuildInfo != null)
                CFlurry.SetAppVersion(AppManager.Instance.BuildInfo.AppVersion);
        }

        string FlurryKey = "XXXXXXXXXXXXXXXXXXXX";
        // StartSession below receives the value returned by LocalizationHelper.getFlurryKey.
        FlurryKey = LocalizationHelper.getFlurryKey;

        // AStats debug output follows Unity's debug-build flag, so it is on in development builds
        // and off in release builds.
        AStats.SetDebug(UnityEngine.Debug.isDebugBuild);
        AStats.Flurry.StartSession(FlurryKey);
		AJavaTools.LogFlurryOBB();
		AJavaTools.LogFlurryDataRestored();

        // _isCrack is held false while SendEvent_JailBroken runs so LogEvent does not drop that
        // one event; the root check after it sets the flag that gates every later LogEvent send
        // and turns on the "JB_" console prefix on all routes.
        _isCrack = false;
        SendEvent_JailBroken();
        _isCrack = AJavaTools.IsRooted();
        // Setting _instance here makes a component placed in the scene the one Instance returns,
        // without a search.
        _instance = this;
    }

    public void SendEvent_JailBroken()
    {
        // A bool converts to no int overload, so this goes to the params overload, where the
        // non-string value is wrapped as "info1||True" or "info1||False".
        LogEvent("ew2_jailbroken_detect", AJavaTools.IsRooted());
    }

    public void SendEvent_DownloadingStart()
    {
        // These bundle events carry no parameters and go through the single-argument LogEvent, so
        // each is dropped when _isCrack is true.
        LogEvent("ew2_bundle_downloading_start");
    }

    public void SendEvent_DownloadingFinish()
    {
        LogEvent("ew2_bundle_downloading_finish");
    }

    public void SendEvent_LoadingStart()
    {
        LogEvent("ew2_bundle_loading_start");
    }

    public void SendEvent_LoadingFinish()
    {
        LogEvent("ew2_bundle_loading_finish");
    }

    public void SendEvent_TutorialUI(string tutorialId)
    {
        // Each tutorial id becomes its own event name, e.g. tutorialId "3" gives
        // "ew2_tutorial_ui_3", rather than a parameter on one shared event.
        string eventId = "ew2_tutorial_ui_" + tutorialId;
        LogEvent(eventId); 
    }

    public void SendEvent_TutorialLevel(string tutorialId)
    {
        string eventId = "ew2_tutorial_level_" + tutorialId;
        LogEvent(eventId); 
    }

    public void SendEvent_enterpointScene_loaded()
    {
        LogEvent("ew2_enterpoint_loaded");
    }
	
	// 1.1 GameMainMenuGUI
	// - iPhone / Android (Kindle) / ODIN
	// - ew2_game_main_menu 
    public void SendEvent_mainmenu()
    {
        LogEvent("ew2_game_main_menu"); 
    }
	
	// 2.4 SkillWindowGUI
	// - iPhone / Android (Kindle) / ODIN
	// - ew2_sc_consume_skill_upgrade
	public void SendEvent_SkillUpgrade_sc(
		int playerLevel,
		string skill_id
		)
	{
		// Parameters arrive already formatted, e.g. level 12 and skill "fire" give
		// "player_level||12" and "skill_id||fire", so LogEvent forwards both unchanged.
		LogEvent
		(
			"ew2_sc_consume_skill_upgrade",
			EventParameter( PLAYER_LEVEL , playerLevel ) ,
			EventParameter( SKILL_ID , skill_id )
		) ;
        
    }
	// - iPhone / Android (Kindle) / ODIN
	// - ew2_hc_consume_skill_upgrade
	public void SendEvent_SkillUpgrade_hc(
		int playerLevel,
		string skill_id
		)
	{
		LogEvent
		(
			"ew2_hc_consume_skill_upgrade",
			EventParameter( PLAYER_LEVEL , playerLevel ) ,
			EventParameter( SKILL_ID , skill_id )
		) ;
			
	}

    // ****** //

	// 3.1 ConjureItemGroupGUI
	// - iPhone / Android (Kindle) / ODIN
	// - ew2_posion_health
    public void SendEvent_UseHealth(
		int playerLevel,
		int playerCount,
		string levelId
		)
    {
		// The count stays an int until EventParameter turns it into text, e.g. 2 players gives
		// "multi_player_count||2".
		LogEvent
		(
			"ew2_posion_health",
			EventParameter( PLAYER_LEVEL , playerLevel ) ,
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( LEVEL_ID , levelId )
		) ;
    }
	
	// - iPhone / Android (Kindle) / ODIN
	// - ew2_posion_rage
    public void SendEvent_UseRage(
		int playerLevel,
		int playerCount,
		string levelId
		)
    {
		LogEvent
		(
			"ew2_posion_rage",
			EventParameter( PLAYER_LEVEL , playerLevel ) ,
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( LEVEL_ID , levelId )
		) ;
    }

    // ****** //

	// 4.2 MultiMenu
	// iPhone / Android (Kindle) / ODIN
	// - ew2_multiplayer_network
    public void SendEvent_Network(string netWork)
    {
        // Sent through LogEvent_Force, so it reaches CFlurry even when _isCrack is true, and the
        // flag itself goes along as "JailBroken||True" or "JailBroken||False".
        LogEvent_Force("ew2_multiplayer_network",
            EventParameter(NETWORK, netWork),
            EventParameter("JailBroken", _isCrack)
		) ;
    }

    //Event Name: ew2_multiplayer_start
    //Type: iphone, android
    //Direction: StartMPLevel
    //param: jailbreaking (Y/N), level id
    public void SendEvent_MultiplayerStart(string levelId)
    {
        // Like the network event, this bypasses the _isCrack gate and reports the flag as a
        // parameter.
        LogEvent_Force("ew2_multiplayer_start",
            EventParameter("JailBroken", _isCrack),
            EventParameter(LEVEL_ID, levelId)
		);
    }

    //Event Name: ew2_multiplayer_end
    //Type: iphone, android
    //Direction: Exit MP level
    //param: jailbreaking (Y/N), level id, exit
    public void SendEvent_MultiplayerEnd(string levelId, string exit) // Mulitplayer
    {
        // A null exit is sent as an empty value by EventParameter, giving "multi_exit||".
        LogEvent_Force("ew2_multiplayer_end",
            EventParameter("JailBroken", _isCrack),
            EventParameter(LEVEL_ID, levelId),
            EventParameter(MULTI_EXIT, exit)
            );
    }

	// 4.7 DungeonWaveGUI
	// iPhone / Android (Kindle) / ODIN
	// - ew2_dungeon_wave
    public void SendEvent_DungeonWave(int waveNumber, string exit, string levelId)
    {
        // This goes through plain LogEvent, so unlike the multiplayer events it is dropped when
        // _isCrack is true; wave 7 is sent as "wave||7".
        LogEvent("ew2_dungeon_wave",
            EventParameter(WAVE, waveNumber),
            EventParameter(WAVE_EXIT, exit),
            EventParameter(LEVEL_ID, levelId)
        ); 
	}

	// 6.4 EnterPointSceneGui
	// - iPhone / Android (Kindle) 
	// - ew2_floor_start
    public void SendEvent_FloorStart(int playerLevel, int playerCount, string levelId)
    {
        // Floor start, clear and failed share one parameter layout, so only the event name tells
        // them apart.
        LogEvent("ew2_floor_start",
			EventParameter( PLAYER_LEVEL , playerLevel ) ,
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( LEVEL_ID , levelId )
        ); 
    }

	// - iPhone / Android (Kindle) 
	// - ew2_floor_Clear
    public void SendEvent_FloorClear(int playerLevel, int playerCount, string levelId)
    {
        LogEvent("ew2_floor_Clear",
			EventParameter( PLAYER_LEVEL , playerLevel ) ,
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( LEVEL_ID , levelId )
        ); 
    }

	// - iPhone / Android (Kindle) 
	// - ew2_floor_failed
    public void SendEvent_FloorFailed(int playerLevel, int playerCount, string levelId)
    {
        LogEvent("ew2_floor_failed",
			EventParameter( PLAYER_LEVEL , playerLevel ) ,
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( LEVEL_ID , levelId )
        ); 
    }

    // ****** //
	// iPhone / Android (Kindle) /
	// ew2_player_LevelUp
    public void SendEvent_PlayerLevelUp(int playerLevel, int sc, int totalSc)
    {	
        // One level-up produces two events: the level alone, then "ew2_sc_inflation", which also
        // carries sc and totalSc under current_sc and total_sc.
        LogEvent("ew2_player_LevelUp",
			EventParameter( PLAYER_LEVEL , playerLevel )
		) ;

        LogEvent("ew2_sc_inflation",
            EventParameter(PLAYER_LEVEL, playerLevel),
            EventParameter(CURRENT_SC, sc),
            EventParameter(TOTAL_SC, totalSc)
		) ;        
    }

	// - iPhone / Android (Kindle) 
	// - ew2_player_die
    public void SendEvent_PlayerDie(int playerLevel, int playerCount, string levelId, string enemyId)
    {
        // enemyId is sent under enemy_id, and a null enemyId becomes an empty value.
        LogEvent("ew2_player_die",
			EventParameter( PLAYER_LEVEL , playerLevel ),
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( LEVEL_ID , levelId ),
            EventParameter(ENEMY_ID, enemyId)
		) ;
    }

    // ****** //
	// 5.2 Receipt Validate Error
	// ios / android 
	// ew2_iap_verify_fail 
    public void SendEvent_IapVerifyFail(string iapId) 
    {
        // Verification failures use LogEvent_Force so they are sent whatever _isCrack holds.
        LogEvent_Force("ew2_iap_verify_fail",
			EventParameter( IAP_ID , iapId )
		) ;
    }

	// - IAP_Completed
    public void SendEvent_IAPCompleted(int eventValue, string price, string externalRef)
    {
		// LogEvent_IAP picks the route at call time from EnableIAPVerifyReceipt; eventValue 1 and
		// price "0.99" are sent as "IAP_number||1" and "Price||0.99".
		LogEvent_IAP("IAP_Completed",
            EventParameter("IAP_number", eventValue),
            EventParameter("Price", price),
            EventParameter("IAP_id", externalRef)
		) ;
    }

	// 5.1 iPhone / Android (Kindle) / ODIN
	// - ew2_iap_store_hc_purchase_succeed
    public void SendEvent_IapStoreHcPurchaseSuccess(
		int playerLvl,
		string iapId,
		string unlockedLevelId,
        string dungeon_01,
        string dungeon_02
		)
    {
		// The four purchase-succeeded events go through LogEvent_IAP and so share one rule: forced
		// when receipt verification is enabled, gated by _isCrack otherwise.
		LogEvent_IAP
		(
			"ew2_iap_store_hc_purchase_succeed",
			EventParameter( IAP_ID , iapId ) , 
			EventParameter( UNLOCKED_LEVEL_ID , unlockedLevelId ) , 
            EventParameter(PLAYER_LEVEL, playerLvl),
            EventParameter(DUNGEON_01, dungeon_01),
            EventParameter(DUNGEON_02, dungeon_02)
		) ;
    }

	// iPhone / Android (Kindle) / ODIN
	// - ew2_iap_store_sc_purchase_succeed
    public void SendEvent_IapStoreScPurchaseSuccess(
		int playerLvl ,
		string iapId,
		string unlockedLevelId,
        string dungeon_01,
        string dungeon_02
		)
    {
		LogEvent_IAP
		(
			"ew2_iap_store_sc_purchase_succeed",
			EventParameter( IAP_ID , iapId ) , 
			EventParameter( UNLOCKED_LEVEL_ID , unlockedLevelId ) ,
            EventParameter(PLAYER_LEVEL, playerLvl),
            EventParameter(DUNGEON_01, dungeon_01),
            EventParameter(DUNGEON_02, dungeon_02)
		) ;
    }

	// iPhone / Android (Kindle) / ODIN
	// - ew2_iap_popup_hc_purchase_succeed
    public void SendEvent_IapInGameHcPurchaseSuccess(int playerLvl, string iapId, string levelId)
    {
		// Parameter order differs from the store events, but each value carries its own key, so
		// the order does not change what a key holds.
		LogEvent_IAP
		(
			"ew2_iap_popup_hc_purchase_succeed",
			EventParameter( IAP_ID , iapId ) ,
			EventParameter( LEVEL_ID , levelId ),
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }

	// - iPhone / Android (Kindle) / ODIN
	// - ew2_iap_popup_sc_purchase_succeed
    public void SendEvent_IapInGameScPurchaseSuccess(int playerLvl, string iapId, string levelId)
    {
		LogEvent_IAP
		(
			"ew2_iap_popup_sc_purchase_succeed",
			EventParameter( IAP_ID , iapId ) ,
			EventParameter( LEVEL_ID , levelId ),
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }

    public void SendEvent_WeaponUpgradeSuccess(
        int playerLvl, 
        int weaponUpgradedTime, 
        string weaponId)
    {
        // The upgrade count is formatted by ToString, e.g. 3 gives "weapon_upgraded_times||3".
        LogEvent("ew2_weapon_upgrade_succeed",
            EventParameter(WEAPON_ID, weaponId ),
            EventParameter(WEAPON_UPGRADED_TIMES, weaponUpgradedTime),
            EventParameter( PLAYER_LEVEL , playerLvl )
        ); 
    }

	// 5.1 Iap store
	// - iPhone / Android (Kindle) / ODIN
	// - ew2_iap_sc_purchase_attempt
    public void SendEvent_IapStoreScPurchaseAttempt(int playerLvl , string iapId)
    {
		// Purchase attempts, unlike the succeeded events, use plain LogEvent and so are dropped
		// when _isCrack is true.
		LogEvent
		(
			"ew2_iap_sc_purchase_attempt",
			EventParameter( IAP_ID , iapId ) , 
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }
	
	// - iPhone / Android (Kindle) / ODIN
	// - ew2_iap_hc_purchase_attempt
    public void SendEvent_IapStoreHcPurchaseAttempt(int playerLvl , string iapId)
    {
		LogEvent
		(
			"ew2_iap_hc_purchase_attempt",
			EventParameter( IAP_ID , iapId ) , 
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }

    /// <summary>
    /// HUD attempts use their own event names with the same two parameters as the store attempts
    /// above.
    /// </summary>
    public void SendEvent_IapHudScPurchaseAttempt(int playerLvl, string iapId)
    {
        LogEvent("ew2_iap_hud_sc_purchase_attempt",
            EventParameter(IAP_ID, iapId),
            EventParameter(PLAYER_LEVEL, playerLvl)
        );
    }

    public void SendEvent_IapHudHcPurchaseAttempt(int playerLvl, string iapId)
    {
        LogEvent("ew2_iap_hud_hc_purchase_attempt",
            EventParameter(IAP_ID, iapId),
            EventParameter(PLAYER_LEVEL, playerLvl)
        );
    }
	
	// 5.3

	// 1. iPhone / Android (Kindle) / ODIN
	// - ew2_iap_popup_hc_purchase_attempt
    public void SendEvent_IapInGameHcPurchaseAttempt(int playerLvl, int playerCount, string levelId)
    {
		// Popup attempts carry the level and the player count but no iap id, unlike the popup
		// succeeded events.
		LogEvent
		(
			"ew2_iap_popup_hc_purchase_attempt",
			EventParameter( LEVEL_ID , levelId ),
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }

	// 2. iPhone / Android (Kindle) / ODIN
	// - ew2_iap_popup_sc_purchase_attempt
    public void SendEvent_IapInGameScPurchaseAttempt(int playerLvl, int playerCount, string levelId)
    {
		LogEvent
		(
			"ew2_iap_popup_sc_purchase_attempt",
			EventParameter( LEVEL_ID , levelId ),
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }

	// ****** //

	// iPhone / Android (Kindle) / ODIN
	// - ew2_hc_consume_in_store
    public void SendEvent_HcConsumeInStore(int playerLvl, string storeId)
    {
		// Store consumption events identify the store by store_id, and storeId is sent as given.
		LogEvent
		(
			"ew2_hc_consume_in_store",
			EventParameter( STORE_ID , storeId ),
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }

	// iPhone / Android (Kindle) / ODIN
	// - ew2_sc_consume_in_store
    public void SendEvent_ScConsumeInStore(int playerLvl, string storeId)
    {
		LogEvent
		(
			"ew2_sc_consume_in_store",
			EventParameter( STORE_ID , storeId ),
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }
	
	// ****** //

	// 1. iPhone / Android (Kindle) / ODIN
	// - ew2_hc_consume_health_potion
    public void SendEvent_HcConsumeHealthPotion(int playerLvl, int playerCount, string levelId)
    {
		// The potion and revive consumption events share this layout of level id, player count and
		// player level.
		LogEvent
		(
			"ew2_hc_consume_health_potion",
			EventParameter( LEVEL_ID , levelId ),
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }
	
	// 2. iPhone / Android (Kindle) / ODIN
	// - ew2_hc_consume_rage_potion
    public void SendEvent_HcConsumeRagePotion(int playerLvl, int playerCount, string levelId)
    {
		LogEvent
		(
			"ew2_hc_consume_rage_potion",
			EventParameter( LEVEL_ID , levelId ),
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }
	
	// 3. iPhone / Android (Kindle) / ODIN
	// - ew2_hc_consume_revive
    public void SendEvent_HcConsumeRevive(int playerLvl, int playerCount, string levelId)
    {
		LogEvent
		(
			"ew2_hc_consume_revive",
			EventParameter( LEVEL_ID , levelId ),
			EventParameter( MULTI_PLAYER_COUNT , playerCount ) ,
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }
	
	// 4. iPhone / Android (Kindle) / ODIN
	// - ew2_hc_consume_weapon_upgrade_attempt - Equip upgrade panel
    public void SendEvent_HcConsumeWeaponUpgradeAttempt(int playerLvl, string itemId)
    {
		// Weapon upgrade attempts are split into hc and sc event names that have the same item_id
		// and player_level parameters.
		LogEvent
		(
			"ew2_hc_consume_weapon_upgrade_attempt",
			EventParameter( ITEM_ID , itemId ),
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }

    public void SendEvent_ScConsumeWeaponUpgradeAttempt(int playerLvl, string itemId)
    {
        LogEvent("ew2_sc_consume_weapon_upgrade_attempt",
            EventParameter(ITEM_ID, itemId),
            EventParameter(PLAYER_LEVEL, playerLvl)
        );
    }
	
	// 5. iPhone / Android (Kindle) / ODIN
	// - ew2_hc_consume_purchase_element_in_upgrading
    public void SendEvent_HcConsumePurchaseElementInUpgrading(int playerLvl, string itemId)
    {
		LogEvent
		(
			"ew2_hc_consume_purchase_element_in_upgrading",
			EventParameter( ITEM_ID , itemId ),
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
    }
	
	//Buy reconmmend gear in inventory. event name: ew2_hc_consume_buy_reconmmend_weapon|item_id|playerlevel
	public void SendEvent_SendEvent_HcConsumeBuyRecommendWeapon(int playerLevel, string itemId) {
	// Built like the other item events, with item_id and then player_level.
	LogEvent("ew2_hc_consume_buy_reconmmend_weapon",
       		 EventParameter(ITEM_ID, itemId),
        	 EventParameter(PLAYER_LEVEL, playerLevel)
		);
	}

	// ****** //
	// QuestGUI
	public void SendEvent_QuestGetReward(int playerLvl, string questId)
	{
		// Quest rewards go through plain LogEvent, so they too are dropped when _isCrack is true.
		LogEvent
		(
			"ew2_quest_get_reward",
			EventParameter( QUEST_ID , questId ),
			EventParameter( PLAYER_LEVEL , playerLvl )
		) ;
	}

	// ****** //

	

    private void OnDestroy()
    {
        // Ends the session and clears _instance, so the next Instance access searches again or
        // creates an object whose Awake starts a new session.
        AStats.Flurry.EndSession();
        _instance = null;
    }

    // ------------------------------------------------------------------------
	#endregion
	// ------------------------------------------------------------------------
	
	// ------------------------------------------------------------------------
    #region Private Helpers
	// ------------------------------------------------------------------------

    private string EventParameter(string parameterKey, object parameterValue) 
	{
        // Formats one parameter as key, "||", value, with a null key or value becoming empty, e.g.
        // ("wave", 7) gives "wave||7" and ("wave", null) gives "wave||".
        return string.Format("{0}{1}{2}",
			parameterKey ?? string.Empty,
			kKeyValueSeparator,
			(parameterValue ?? string.Empty).ToString()
		);
    }

    private void LogEvent(string eventTypeId, int eventValue)
    {
		if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
		{
			string msg = eventTypeId + " / " + eventValue.ToString();
            if (!_isCrack)
			    ConsoleManager.Instance.OutputToConsole(msg, EW_OUTPUT_TYPE.FLURRY);
            else
                ConsoleManager.Instance.OutputToConsole("JB_" + msg, EW_OUTPUT_TYPE.FLURRY);
		}

        if (!_isCrack)
            AStats.Flurry.LogEvent(eventTypeId);
        else
        {

        }
    }

    /// <summary>
    /// Used for events without parameters: it has the same _isCrack gate and console echo as the
    /// params overload, but it sends only the id.
    /// </summary>
    private void LogEvent(string eventTypeId)
    {
        if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
        {
            string msg = eventTypeId;
            if (!_isCrack)
                ConsoleManager.Instance.OutputToConsole(msg, EW_OUTPUT_TYPE.FLURRY);
            else
                ConsoleManager.Instance.OutputToConsole("JB_" + msg, EW_OUTPUT_TYPE.FLURRY);
        }
        if (!_isCrack)
        {
            AStats.Flurry.LogEvent(eventTypeId);
        }
        else
        {
        }
    }

	/// <summary>
	/// Chooses the route for purchase events from
	/// GameManager.Instance._gameConst.EnableIAPVerifyReceipt: when true the event bypasses the
	/// _isCrack gate through LogEvent_Force, otherwise it is dropped on flagged devices like any
	/// LogEvent.
	/// </summary>
	private void LogEvent_IAP( string eventTypeId , params object[] eventParams )
	{
		if ( GameManager.Instance._gameConst.EnableIAPVerifyReceipt == true )
		{
			LogEvent_Force( eventTypeId , eventParams ) ;
		}
		else
		{
			LogEvent( eventTypeId , eventParams ) ;
		}
	}
	
	/// <summary>
	/// Echoes the id and parameters when the console is active, then always sends to CFlurry with
	/// the parameters as given, without the positional keys that LogEvent adds.
	/// </summary>
	private void LogEvent_Force( string eventTypeId , params object[] eventParams )
	{
        if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
		{
			string msg = eventTypeId ;
			// Prepared parameters appear in the echo as they are, e.g. "ew2_multiplayer_start /
			// JailBroken||False / level_id||L1".
			for ( int i = 0 ; i < eventParams.Length ; ++i )
			{
				msg += " / " + eventParams[ i ] ;
			}
            if (!_isCrack)
                ConsoleManager.Instance.OutputToConsole(msg, EW_OUTPUT_TYPE.FLURRY);
            else
                ConsoleManager.Instance.OutputToConsole("JB_" + msg, EW_OUTPUT_TYPE.FLURRY);
		}

		CFlurry.LogEvent( eventTypeId , eventParams ) ;
	}

    /// <summary>
    /// Main route for events with parameters: when _isCrack is false it rewrites the parameters
    /// into "key||value" strings and sends them with AStats.Flurry; when it is true only the "JB_"
    /// console echo happens.
    /// </summary>
    private void LogEvent(string eventTypeId , params object[] eventParams)
    {
        if (ConsoleManager.Instance != null && ConsoleManager.Instance.IsActive)
        {
            string msg = eventTypeId;
            for (int i = 0; i < eventParams.Length; ++i)
            {
                msg += " / " + eventParams[i];
            }
            if (!_isCrack)
                ConsoleManager.Instance.OutputToConsole(msg, EW_OUTPUT_TYPE.FLURRY);
            else
                ConsoleManager.Instance.OutputToConsole("JB_" + msg, EW_OUTPUT_TYPE.FLURRY);
        }

        if (!_isCrack)
        {
            string[] eventNewParams = null;
            if (eventParams != null)
            {
                // The new array keeps the same positions as eventParams, so a generated key
                // reflects the parameter's place in the call.
                eventNewParams = new string[eventParams.Length];

                for (int i = 0; i < eventParams.Length; i++)
                {
                    bool is_key_value = false;
                    // Only string parameters can be prepared pairs; any string containing "||"
                    // passes unchanged, including a plain value that happens to contain it.
                    if (eventParams[i].GetType().Equals(kKeyValueSeparator.GetType()))
                    {
                        string str = eventParams[i] as string;
                        is_key_value = !string.IsNullOrEmpty(str) && str.Contains(kKeyValueSeparator);
                        if (is_key_value)
                        {
                            eventNewParams[i] = str;
                        }
                    }

                    if (!is_key_value)
                    {
                        // Anything else gets a positional key counted from one, e.g. a bool at
                        // index 0 becomes "info1||True" and an empty string at index 1 becomes
                        // "info2||".
                        eventNewParams[i] = EventParameter("info" + (i + 1).ToString(), eventParams[i]);
                    }
                }
            }
            // A null eventParams leaves eventNewParams null, and that null is what reaches
            // AStats.Flurry.LogEvent.
            AStats.Flurry.LogEvent(eventTypeId, eventNewParams);
        }
        else
        {
        }
    }
	// ------------------------------------------------------------------------
    #endregion
	// ------------------------------------------------------------------------
}
