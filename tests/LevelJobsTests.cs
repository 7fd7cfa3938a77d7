/*
 * Drives the game's first level and a tower floor through scripted host commands (taps, axis
 * input, frame counts and "show" screen dumps), then checks the live controllers, the profile and
 * the save file. Walk holds an axis for a number of frames and then releases it. BeatTheWave and
 * Kill shortcut fights by dropping enemy hit points. EnterTowerLevel unlocks a floor, saves,
 * reboots and taps through the menus into it. Every position comes from walking, so the player's
 * speed and the map layout decide where each later step of a test lands. Most tests first run
 * "frames 10" so the scene settles before Player or Profile is read.
 */
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelJobsTests : HostTest
    {
        const string Attack = "tap combatScene/HUD/Buttons(Clone)/AttackButton";

        /// <summary>
        /// Looked up on every access instead of cached, so after SaveAndBoot or a revive it reads
        /// whatever CombatController.Instance holds at that moment.
        /// </summary>
        static ActionController Player { get { return CombatController.Instance.PlayerControllers[0]; } }
        static PlayerProfile Profile { get { return GameManager.Instance.PlayerProfile; } }

        /// <summary>Runs at speed 5: a metre is 6 frames.</summary>
        static void Walk(string axis, int value, int frames)
        {
            // The axis goes back to 0 as the last command, so the player stops where the frames
            // ran out; for example, Walk("Horizontal", 1, 60) moves 60 / 6 = 10 metres to the
            // right.
            Run("axis " + axis + " " + value, "frames " + frames, "axis " + axis + " 0");
        }

        /// <summary>The enemies of the fight at 1 hit point, hit until none is left.</summary>
        static void BeatTheWave()
        {
            // At 1 hit point any landed hit kills, so the loop below only has to reach each enemy,
            // not wear it down.
            foreach (ActionController enemy in CombatController.Instance.Enemys) enemy.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            // Capped at 60 attacks of 16 frames each, so a wave that never empties fails at the
            // assertion below instead of running forever.
            for (int i = 0; i < 60 && CombatController.Instance.Enemys.Count > 0; i++) Run(Attack, "frames 16");
            Assert.Empty(CombatController.Instance.Enemys);
        }

        /// <summary>A continued game, booted again, which enters the tower's first floor from the floor select.</summary>
        void EnterTowerLevel()
        {
            // The last test reads this entry again and expects it to no longer be 6 once the floor
            // is beaten.
            Profile.UnlockLevel("tower_01_level_01_normal", 6);
            // Saving before the boot makes the fresh game load the profile with this unlock in it.
            SaveAndBoot();
            Run("frames 10", "tap WorldMap/Home/Play", "tap WorldMap/StageSelect/tower_01", "tap WorldMap/LevelSelect/panel/_levelSelectButtons0", "frames 30");
        }

        [Fact]
        public void TrapsHurtOnTheirTimerAHealSpotHealsAOnceTrapFiresOnceAndABrokenChestOpens()
        {
            Run("frames 10");
            // Ten metres right and then four down puts the player on the timed trap.
            Walk("Horizontal", 1, 60);
            Walk("Vertical", -1, 24);
            Run("frames 10");
            float first = Player.HitPoint;
            // The trap has already hit once: 300 full hit points minus 14 is 286.
            Assert.Equal(286f, first);
            // For 100 frames the trap is between attacks and does no damage; by 220 frames it has
            // hit a second time for another 14.
            Run("frames 100");
            Assert.Equal(first, Player.HitPoint);
            Run("frames 120");
            Assert.Equal(first - 14f, Player.HitPoint);

            // Twenty metres back to the left is the heal spot, which restores full hit points.
            Walk("Horizontal", -1, 120);
            Run("frames 5");
            Assert.Equal(300f, Player.HitPoint);
            // Dropping to 100 and then stepping off the spot and on again checks a fresh entry:
            // 100 plus 30 gives 130.
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 100f;
            Walk("Vertical", 1, 24);
            Walk("Vertical", -1, 24);
            Run("frames 5");
            Assert.Equal(130f, Player.HitPoint);

            // The once trap lies eight metres up and twenty to the right of the heal spot; its
            // single hit takes 130 to 116.
            Walk("Vertical", 1, 48);
            Walk("Horizontal", 1, 120);
            Run("frames 10");
            Assert.Equal(116f, Player.HitPoint);
            // Stepping off and back on, with 200 frames after each move, leaves 116, so the trap
            // does not fire a second time.
            Walk("Vertical", -1, 24);
            Run("frames 200");
            Walk("Vertical", 1, 24);
            Run("frames 200");
            Assert.Equal(116f, Player.HitPoint);

            // The chest is reached from here; a single attack breaks it, and 60 frames later the
            // trigger's mechanism object is gone.
            Walk("Vertical", -1, 12);
            Walk("Horizontal", -1, 108);
            Assert.False(CombatController.Instance.BoxIsOpen);
            Run(Attack, "frames 20");
            Assert.True(CombatController.Instance.BoxIsOpen);
            Run("frames 60");
            Assert.Null(GameObject.Find("map_forest/trigger6/mechanism"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ATrapOnItsTimerStartsEachOfItsAttacksAlike()
        {
            Run("frames 10");
            Mechanism trap = GameObject.Find("map_forest/trigger3/mechanism").GetComponent<Mechanism>();
            List<int> starts = new List<int>();
            for (int attack = 0; attack < 3; attack++)
            {
                // Waits up to 200 frames for the trap to enter its attack state, then counts how
                // far EW_CONST.ATTACK_ID advanced while it stayed there.
                for (int i = 0; i < 200 && (EW_STATE_LIST)trap.CurrentState != EW_STATE_LIST.STATE_ATTACK; i++) Run("frames 1");
                int before = EW_CONST.ATTACK_ID;
                for (int i = 0; i < 200 && (EW_STATE_LIST)trap.CurrentState == EW_STATE_LIST.STATE_ATTACK; i++) Run("frames 1");
                starts.Add(EW_CONST.ATTACK_ID - before);
            }
            // All three attack phases must have started the same number of attacks as the first
            // one.
            Assert.Equal(new[] { starts[0], starts[0], starts[0] }, starts.ToArray());
        }

        /// <summary>Walks from the start to the chest and breaks it.</summary>
        static void BreakTheChest()
        {
            // Two metres up and about nine to the left from the start puts the chest in reach; the
            // 5 frames let the player stop before attacking.
            Walk("Vertical", 1, 12);
            Walk("Horizontal", -1, 55);
            Run("frames 5", Attack, "frames 20");
        }

        [Fact]
        public void LootIsPickedUpByWalkingOverItCoinsAreSavedAndEquipmentIsRolledIntoTheBag()
        {
            Run("frames 10");
            BreakTheChest();
            // The new game starts with 500 soft currency, so the remainder is the chest's coins;
            // for example, 524 leaves 24.
            int coins = Profile.CurrentSoftCurrency - 500;
            Assert.InRange(coins, 20, 30);
            Assert.Contains("GameManager/CountPop: @ " + coins, Run("show"));
            // After 40 frames the chest's equipment drop has been collected into TempInventory.
            Run("frames 40");
            ItemInventory sword = Assert.Single(Profile.TempInventory.Inventory);
            Assert.Equal("sword_02", sword.ItemData._nameId);
            // The first rolled attribute must be physical damage between 20 and 29, and the second
            // the fire_att attribute between 3 and 5.
            EquipAttributes[] rolled = sword.EquipAttList._equipAttributes;
            Assert.Equal(EW_HIT_PARAMS.PHYSICAL_DAMAGE, rolled[0].HitParames);
            Assert.InRange(rolled[0].HitValues, 20f, 29f);
            Assert.Equal(CraftManager.ParseAttribute("fire_att"), rolled[1].HitParames);
            Assert.InRange(rolled[1].HitValues, 3f, 5f);
            Assert.Contains("[#3399FF]Flame Sword[#FFFFFF] found", Run("show"));

            // Back along the chest path and then three metres up brings the player to the first
            // enemy.
            Walk("Horizontal", 1, 55);
            Walk("Vertical", 1, 18);
            Run("frames 6");
            ActionController goblin = CombatController.Instance.Enemys[0];
            // Forcing an element_01 drop at rate 1 and putting the goblin 1.5 units ahead in z
            // makes both the drop and the attack range certain.
            goblin.GetComponent<LootTrigger>()._itemIds = new[] { "element_01" };
            goblin.GetComponent<LootTrigger>()._itemRate = 1f;
            goblin.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            goblin.transform.position = Player.transform.position + new Vector3(0, 0, 1.5f);
            for (int i = 0; i < 10 && goblin.IsAlive; i++) Run(Attack, "frames 16");
            // Killing the goblin leaves exactly two loot objects on the ground.
            Assert.Equal(2, Object.FindObjectsOfType(typeof(LootObject)).Length);
            // A 1.5 metre walk forward crosses both loot objects; the 40 frames let them be
            // collected, leaving two entries in the bag.
            Walk("Vertical", 1, 9);
            Run("frames 40");
            Assert.Empty(Object.FindObjectsOfType(typeof(LootObject)));
            Assert.Equal(2, Profile.TempInventory.Inventory.Count);

            CombatBag bag = CombatController.Instance._combatBag;
            Assert.False(bag.IsShowing());
            // Tapping the bag button opens the bag, whose list shows one row for each of the two
            // entries, the first marked x1.
            Assert.Contains("combatScene/CombatBag/_scollList/panel(Clone)/Icon/number(Clone): x1", Run("tap combatScene/HUD/BagButton", "frames 1", "show"));
            Assert.True(bag.IsShowing());
            List<ItemInventory> listed = Profile.TempInventory.Inventory;
            Assert.Equal(2, bag._scollList.GetComponentsInChildren<UIListItem>().Length);
            // The listed items run in non-decreasing score order.
            Assert.True(listed[0].GetScore() <= listed[1].GetScore());
            Run("tap combatScene/CombatBag/_fullScreenButton");
            Assert.False(bag.IsShowing());

            int total = Profile.CurrentSoftCurrency;
            // Quitting writes the save, which must hold the soft currency total read just before.
            Run("quit");
            Assert.Contains("\"SoftCurrency\" : " + total, File.ReadAllText(Path.Combine(DataDir, "savegame")));
        }

        [Fact]
        public void TheHitPointPotionFillsTheHitPointsAndCountsDownAndWithNoneLeftDoesNothing()
        {
            const string potion = "tap combatScene/HUD/Buttons(Clone)/potionButton";
            // The game starts with two potions.
            Assert.Contains("potionButton/countText: 2", Run("frames 10", "show"));
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 100f;
            // Using a potion at 100 hit points fills them to 300 and counts the button down to 1.
            Assert.Contains("potionButton/countText: 1", Run(potion, "frames 1", "show"));
            Assert.Equal(300f, Player.HitPoint);
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 100f;
            // The second use spends the last potion.
            Run(potion, "frames 1");
            Assert.Equal(0, Profile.PlayerInventory.GetDrugCount(0));
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 100f;
            // With no potions left, a tap leaves the hit points at 100 and the count text is no
            // longer shown.
            string screen = Run(potion, "frames 1", "show");
            Assert.Equal(100f, Player.HitPoint);
            Assert.Equal(0, Profile.PlayerInventory.GetDrugCount(0));
            Assert.DoesNotContain("potionButton/countText", screen);
        }

        [Fact]
        public void PauseStopsTheFightResumeGoesOnAndQuitToTheMenuGoesHome()
        {
            // The Vertical axis is held from here on, so the player would keep walking unless
            // paused.
            Run("frames 10", "axis Vertical 1", "frames 5");
            PauseWindow window = CombatController.Instance._pauseWindow;
            Assert.False(window.IsShowing());
            Run("tap combatScene/HUD/PauseButton", "frames 1");
            Assert.True(window.IsShowing());
            // Over 60 paused frames neither the position nor any screen text changes.
            Vector3 at = Player.transform.position;
            string before = Run("show");
            Run("frames 60");
            Assert.Equal(at, Player.transform.position);
            Assert.Equal(before, Run("show"));

            // The third button toggles the music, and its label follows; it is toggled back before
            // the first button resumes.
            Assert.Contains("_button3Text: Music Off", Run("tap combatScene/PauseWindow/_button3", "show"));
            Run("tap combatScene/PauseWindow/_button3", "tap combatScene/PauseWindow/_button1", "frames 10");
            Assert.False(window.IsShowing());
            // The held axis carries the player forward again once resumed.
            Assert.True(Player.transform.position.z > at.z);

            // Escape opens the same pause window as the HUD button.
            Run("axis Vertical 0", "key Escape down", "frames 1", "key Escape up", "frames 1");
            Assert.True(window.IsShowing());
            // Leaving asks for confirmation: button4 cancels and keeps the pause window, and
            // button2 goes home.
            Run("tap combatScene/PauseWindow/_button2");
            Assert.Contains("GameManager/Popup/text: Leave the fight for the main menu?", Run("show"));
            Run("tap GameManager/Popup/button4");
            Assert.True(window.IsShowing());
            Run("tap combatScene/PauseWindow/_button2", "tap GameManager/Popup/button2", "frames 30");
            Assert.Equal(GameManager.State.HOME, GameManager.Instance.CurrentState);
            Assert.NotNull(GameObject.Find("WorldMap"));
        }

        [Fact]
        public void EnteringAMusicZoneChangesTheMusic()
        {
            Assert.Contains("playing: battle_01", Run("frames 10", "show"));
            // Six metres down enters the music zone, which replaces the battle track.
            Walk("Vertical", -1, 36);
            string screen = Run("frames 5", "show");
            Assert.Contains("playing: peace_01", screen);
            Assert.DoesNotContain("playing: battle_01", screen);
        }

        static void Kill(ActionController enemy)
        {
            enemy.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            // Calling OnHurtRegion directly with the player's first weapon kills an enemy at 1 hit
            // point without walking up to it.
            enemy.OnHurtRegion((Attacker)Player._currentWeapon[0], EW_HIT_TYPE.NORMAL);
        }

        [Fact]
        public void TheTutorialLessonsFollowThePlayersMovesAndTheLevelsEndMarksItFinishedInTheSave()
        {
            Assert.Contains("GameManager/Messages: Drag the stick to move.", Run("frames 10", "show"));
            // Five metres of walking completes the move lesson, and the attack lesson replaces it.
            Walk("Vertical", 1, 30);
            string screen = Run("frames 6", "show");
            Assert.DoesNotContain("Drag the stick", screen);
            Assert.Contains("GameManager/Messages: Tap the sword to attack.", screen);

            // Copied because a dead enemy leaves Enemys, which would shift the indices used below.
            List<ActionController> enemies = new List<ActionController>(CombatController.Instance.Enemys);
            Kill(enemies[0]);
            Assert.DoesNotContain("Tap the sword", Run("frames 2", "show"));
            Walk("Vertical", 1, 12);
            // Two metres up and ten to the left reaches the block lesson, which sets
            // IsTutorialBlock and shows BlockArrow.
            Walk("Horizontal", -1, 60);
            Assert.Contains("GameManager/Messages: Hold the shield to block.", Run("frames 2", "show"));
            Assert.True(TutorialManager.Instance.IsTutorialBlock);
            Assert.NotNull(GameObject.Find("BlockArrow(Clone)"));

            Kill(enemies[1]);
            Kill(enemies[2]);
            // Killing the last two enemies marks the tutorial level finished; 100 more frames
            // return to the world map, and quitting saves the flag.
            Run("frames 60");
            Assert.True(TutorialManager.Instance.IsTutorialLevelFinish);
            Run("frames 100");
            Assert.NotNull(GameObject.Find("WorldMap"));
            Run("quit");
            Assert.Contains("\"TutorialLevelFinish\" : true", File.ReadAllText(Path.Combine(DataDir, "savegame")));
        }

        [Fact]
        public void ASideRoadTakenFirstKeepsItsEnemyButDoesNotEndTheTutorialLevel()
        {
            Run("frames 10");
            // Fifteen metres left from the start is the side road with its single orc_guard.
            Walk("Horizontal", -1, 90);
            Run("frames 6");
            Assert.Equal("orc_guard", Assert.Single(CombatController.Instance.Enemys).name.Replace("(Clone)", ""));
            BeatTheWave();
            Run("frames 60");
            // Beating that wave finishes neither the mission nor the tutorial level.
            Assert.False(CombatController.Instance.MissionFinishInvoded);
            Assert.False(TutorialManager.Instance.IsTutorialLevelFinish);
        }

        [Fact]
        public void BeatingATowerLevelsLastWaveRanksItUnlocksTheNextFloorAndGoesHomeThroughItsDoor()
        {
            EnterTowerLevel();
            Assert.Equal("tower_01_level_01_normal", GameManager.Instance.CombatConfig._level._levelId);
            // Five metres up meets the first wave; once it is beaten, the cave map is loaded.
            Walk("Vertical", 1, 30);
            Run("frames 6");
            BeatTheWave();
            Run("frames 60");
            Assert.NotNull(GameObject.Find("map_cave"));

            Collider door = GameObject.Find("map_cave/trigger0/door/model/doorMesh").collider;
            // Disabled here so the walk below shows that the trigger turns the door collider back
            // on.
            door.enabled = false;
            Walk("Vertical", 1, 18);
            Run("frames 6");
            Assert.True(door.enabled);
            Assert.Null(GameObject.Find("ArrowDoor(Clone)"));
            // The closed door stops a 15 metre walk with z between -6 and -5.5, where one enemy
            // waits.
            Walk("Vertical", 1, 90);
            Assert.InRange(Player.transform.position.z, -6f, -5.5f);
            Assert.Single(CombatController.Instance.Enemys);
            Walk("Vertical", -1, 12);
            // Beating that enemy opens the door: the collider goes off, the arrow and message
            // appear, the door sound plays and no timer is shown.
            BeatTheWave();
            string screen = Run("frames 5", "show");
            Assert.False(door.enabled);
            Assert.NotNull(GameObject.Find("ArrowDoor(Clone)"));
            Assert.Contains("GameManager/Messages: The door is open!", screen);
            Assert.Contains("playing: door_open", screen);
            Assert.DoesNotContain("HUD/Panel/time", screen);

            // Eleven metres more reaches the last wave; beating it finishes the mission and opens
            // the combat bag.
            Walk("Vertical", 1, 66);
            Run("frames 6");
            BeatTheWave();
            Run("frames 5");
            Assert.True(CombatController.Instance.MissionFinishInvoded);
            Assert.True(CombatController.Instance._combatBag.IsShowing());
            screen = "";
            // The result screen is paged with NextChannel at most 8 times until its score channel
            // appears.
            for (int i = 0; i < 8 && !screen.Contains("(SCORE)"); i++) screen = Run("gui NextChannel", "show");
            Assert.Contains("(SCORE)rank = ", screen);
            // Winning moves the floor's unlock entry off 6, records a rank and unlocks the second
            // floor at 0.
            Assert.NotEqual(6, Profile.LevelUnlocked["tower_01_level_01_normal"]);
            Assert.NotEqual(string.Empty, Profile.GetLevelRank("tower_01_level_01_normal"));
            Assert.Equal(0, Profile.LevelUnlocked["tower_01_level_02_normal"]);
            Run("frames 100");
            Assert.Equal(GameManager.State.HOME, GameManager.Instance.CurrentState);
        }

        [Fact]
        public void AfterAReviveTheEnemiesAttackThePlayerAgain()
        {
            EnterTowerLevel();
            Walk("Vertical", 1, 36);
            // At 1 hit point the enemies near this spot kill the player within 150 frames.
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            Run("frames 150");
            Assert.False(Player.IsAlive);
            // Button2 revives, and after 300 more frames the enemies have hit the player again.
            Run("tap GameManager/Popup/button2", "frames 300");
            Assert.True(Player.HitPoint < 300f);
        }

        [Fact]
        public void DeathOffersAReviveForAPotionAndGivingUpEndsTheLevel()
        {
            Run("frames 10");
            // The timed trap from the first test kills the player at 1 hit point.
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            Walk("Horizontal", 1, 60);
            Walk("Vertical", -1, 24);
            string screen = Run("frames 5", "show");
            Assert.False(Player.IsAlive);
            Assert.True(CombatController.Instance.isShowingResurgeWindow);
            Assert.Contains("GameManager/Popup/button2: Revive", screen);
            // Reviving restores all 300 hit points and costs one of the two potions.
            Run("tap GameManager/Popup/button2", "frames 1");
            Assert.True(Player.IsAlive);
            Assert.Equal(300f, Player.HitPoint);
            Assert.Equal(1, Profile.PlayerInventory.GetDrugCount(0));

            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            Run("frames 200");
            Assert.False(Player.IsAlive);
            // Button4 gives up, which goes home without finishing the tutorial level.
            Run("tap GameManager/Popup/button4", "frames 30");
            Assert.Equal(GameManager.State.HOME, GameManager.Instance.CurrentState);
            Assert.False(TutorialManager.Instance.IsTutorialLevelFinish);
        }
    }
}
