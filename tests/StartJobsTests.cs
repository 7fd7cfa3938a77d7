/*
 * Boots the game host against DataDir and checks startup and the GameManager services. A new game
 * goes through loading into the tutorial combat level, and a stored save with the tutorial
 * finished goes HOME with map music. Saves are written on the next frame, or at once on pause and
 * quit, and are read back on boot. Further tests cover the music toggle, purchase and plugin
 * callbacks, cheats, the full-version popup, final score and the debug console. Tests reach the
 * GameManager singleton through Game and Profile, so each reads the state left by the boot before
 * it.
 */
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartJobsTests : HostTest
    {
        static GameManager Game { get { return GameManager.Instance; } }
        static PlayerProfile Profile { get { return GameManager.Instance.PlayerProfile; } }
        /// <summary>
        /// The game writes its save to this path, as the save tests below check.
        /// </summary>
        string SaveFile { get { return Path.Combine(DataDir, "savegame"); } }

        [Fact]
        public void NewGameLoadsTheInitialSaveAndStartsTheTutorialLevel()
        {
            List<GameManager.State> entered = new List<GameManager.State>();
            // Records each state the game enters; the list stays empty through the loading frames
            // and only gets COMBAT once loading ends.
            Game.EventOnEnterState += entered.Add;
            // The databases are already filled at boot, before any frame runs, and a fresh profile
            // starts with 500 soft currency and no save file.
            Assert.NotNull(Game.ItemDatabase["sword_01"]);
            Assert.NotNull(Game.EnemyDataManager["goblin"]);
            Assert.NotNull(Game.MapManager["map_01"]);
            Assert.NotNull(Game.EquipmentUpdateCostDataBase.GetCostData(1, 1, 0));
            Assert.Equal(500, Profile.CurrentSoftCurrency);
            Assert.False(File.Exists(SaveFile));

            string screen = Run("frames 2", "show");
            Assert.Equal("tutorial_level", Game.SelectedStageId);
            Assert.Equal(GameManager.State.COMBAT, Game.CurrentState);
            Assert.Contains("GameManager/Loading/Full/text: ", screen);
            Assert.Empty(entered);

            // Three more frames finish the load: the combat scene and forest map exist, the state
            // event has fired exactly once, and the loading text is gone.
            Run("frames 3");
            Assert.Equal("combatScene", Application.loadedLevelName);
            Assert.NotNull(GameObject.Find("map_forest"));
            Assert.Equal(new[] { GameManager.State.COMBAT }, entered);
            Assert.DoesNotContain("Loading", Run("show"));
            Assert.Empty(Engine.Errors);
        }

        void BootWithSave(bool tutorialFinished)
        {
            // Starts from the bundled initial save, sets the tutorial flag, writes it where boot
            // looks for a save, then boots so the game reads it.
            SaveDocument document = GameData.Load<SaveDocumentAsset>("initial_save.json").Document;
            ((SaveObject)document.Root["Tutorial"])["TutorialLevelFinish"] = tutorialFinished;
            document.Save(SaveFile);
            GameHost.Boot();
        }

        [Fact]
        public void ContinueGoesHomeAndStartsTheMapMusic()
        {
            // With the tutorial finished, the game goes to HOME on the world map instead of the
            // tutorial level.
            BootWithSave(true);
            Run("frames 6");
            Assert.Equal(GameManager.State.HOME, Game.CurrentState);
            Assert.Equal("WorldMap_first_playable", Application.loadedLevelName);
            Assert.Contains("playing: map_full", Run("show"));
        }

        [Fact]
        public void MusicStartsAgainWhenAskedForAfterAStopOrWhenTurnedBackOn()
        {
            const string Music = "tap WorldMap/Options/panel/_musicButton";
            SaveAndBoot();
            Run("frames 8", "tap WorldMap/Home/Options");
            SoundManager sound = SoundManager.Instance;
            // After the music stops with a 0.1f fade, it is gone five frames later, and PlayBGM
            // starts it again within one frame.
            sound.StopBGM(0.1f);
            Assert.DoesNotContain("playing: map_full", Run("frames 5", "show"));
            sound.PlayBGM("map_full.mp3", 0.5f);
            Assert.Contains("playing: map_full", Run("frames 1", "show"));

            // The options music button toggles BGM: the first tap turns it off, the second turns
            // it back on, and the requested track is then playing.
            Run(Music);
            sound.PlayBGM("map_full.mp3", 0.5f);
            Assert.Contains("playing: map_full", Run(Music, "show"));

            // Even after a null track request, two more taps leave BGM enabled, so the toggle
            // returns to where it started.
            sound.PlayBGM(null, 0.5f);
            Run(Music, Music);
            Assert.True(sound.EnableBGM);
        }

        [Fact]
        public void UnreadableSaveStartsANewGame()
        {
            // An empty save cannot be read, so boot falls back to a new profile with 500 soft
            // currency, and quitting overwrites the file with the initial inventory.
            File.WriteAllText(SaveFile, "");
            GameHost.Boot();
            Run("frames 5");
            Assert.Equal(500, Profile.CurrentSoftCurrency);
            Run("quit");
            Assert.Contains("sword_01", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void SaveWritesOnTheNextFrameAndTheNextStartReadsItBack()
        {
            Run("frames 1");
            // The values read back after the reboot (600 soft, 15 hard, 4 potions) are the
            // starting amounts plus these additions.
            Profile.AddSoftCurrency(100);
            Profile.AddHardCurrency(5);
            Profile.PlayerInventory.AddItem(Game.ItemDatabase["potion_hp"], 2);
            EquipAttList attributes = ScriptableObject.CreateInstance<EquipAttList>();
            attributes.AddParam(EW_HIT_PARAMS.PHYSICAL_DAMAGE, 25f, true);
            ItemInfo sword = Profile.PlayerInventory.AddItem(Game.ItemDatabase["sword_02"], null, attributes);
            Profile.UnlockTower("tower_02");
            Profile.UnlockLevel("tower_01_level_02_normal", 3);
            Profile.SetSkillUpgradeLevel("dash_damage", 2);
            TutorialManager.Instance.IsTutorialLevelFinish = true;
            // Save does not write at once; the file only appears on the next frame.
            Game.Save();
            Assert.False(File.Exists(SaveFile));
            Run("frames 1");
            Assert.True(File.Exists(SaveFile));

            // Rebooting reads the file back: the extra sword keeps its id and its 25 damage roll,
            // slot 0 is still equipped with item 100, and the version list holds only the current
            // version.
            GameHost.Boot();
            Assert.Equal(600, Profile.CurrentSoftCurrency);
            Assert.Equal(15, Profile.CurrentHardCurrency);
            Assert.Equal(4, Profile.PlayerInventory.GetDrugCount(0));
            ItemInventory swordBack = Profile.PlayerInventory.GetItemInventory(sword);
            Assert.Equal(105, swordBack.ItemInfo.Id);
            Assert.Equal(25f, swordBack.EquipAttList._equipAttributes[0].HitValues);
            Assert.Equal(100, Profile.GetEquippedItemInfo(0).Id);
            Assert.True(Profile.IsTowerUnLocked("tower_02"));
            Assert.Equal("S", Profile.GetLevelRank("tower_01_level_02_normal"));
            Assert.Equal(2, Profile.GetSkillUpgradLevel("dash_damage"));
            Assert.True(TutorialManager.Instance.IsTutorialLevelFinish);
            Assert.Equal(new List<string> { GameManager.curVersion }, Game.Versions);

            // Pausing and quitting both write the save at once, without waiting for a frame.
            File.Delete(SaveFile);
            Game.SendMessage("OnApplicationPause", true);
            Assert.True(File.Exists(SaveFile));
            File.Delete(SaveFile);
            Run("quit");
            Assert.True(File.Exists(SaveFile));
        }

        [Fact]
        public void RewardsAndPluginCallbacks()
        {
            // Together the three purchases raise soft currency from 500 to 600 and hard currency
            // from 10 to 17, and the save follows on the next frame.
            Game.GoodsComplete("A100");
            Game.GoodsComplete("b7");
            Game.GoodsComplete("C9");
            Assert.Equal(600, Profile.CurrentSoftCurrency);
            Assert.Equal(17, Profile.CurrentHardCurrency);
            Run("frames 1");
            Assert.True(File.Exists(SaveFile));

            // Cancel stores false at once; the OK answer is only checked after a reboot.
            Game.SendMessage("onAlertClick", "Cancel");
            Assert.Equal("false", PlayerPrefs.GetString("AndroidNotifications"));
            Game.SendMessage("onAlertClick", "OK");
            GameHost.Boot();
            Assert.Equal("true", PlayerPrefs.GetString("AndroidNotifications"));

            Assert.Equal(17, Profile.CurrentHardCurrency);
            // Awarded points are added to hard currency (17 + 30 = 47) and announced in a popup
            // that button3 closes.
            AAds.Tapjoy.Points = 30;
            AAds.Tapjoy.GetPoints();
            Assert.Equal(47, Profile.CurrentHardCurrency);
            Assert.Contains("GameManager/Popup/text: 30 credits awarded!", Run("show"));
            Run("tap GameManager/Popup/button3");
            Assert.DoesNotContain("Popup", Run("show"));
        }

        [Fact]
        public void CheatsUnlockEveryLevelAndAddAnItem()
        {
            // Unlocking every level also unlocks tower_01.
            Game.CheatUnlockAllLevel();
            foreach (LevelData level in Game._levelDataBase._dataTable)
                Assert.True(Profile.IsLevelUnLocked(level._levelId));
            Assert.True(Profile.IsTowerUnLocked("tower_01"));

            int count = Profile.PlayerInventory.Inventory.Count;
            // The cheat appends the new item to the end of the inventory, so it sits at index
            // count, and its attributes keep the order of the name and value arrays.
            Game.cheatAddItemToInventory("armor_02", new[] { "PHYSICAL_RESIST", "HITPOINT", "FIRE_RESIST" }, new[] { 9f, 30f, 2f });
            ItemInventory added = Profile.PlayerInventory.Inventory[count];
            Assert.Equal("armor_02", added.ItemData._nameId);
            Assert.Equal(EW_HIT_PARAMS.HITPOINT, added.EquipAttList._equipAttributes[1].HitParames);
            Assert.Equal(30f, added.EquipAttList._equipAttributes[1].HitValues);
        }

        [Fact]
        public void FullVersionNoticeClosesWithItsButton()
        {
            // The notice sets isShowingFullVersion and opens a popup; its Close button clears the
            // flag and removes the popup.
            Game.NoticeDownloadFullVersion();
            Assert.True(Game.isShowingFullVersion);
            string screen = Run("show");
            Assert.Contains("GameManager/Popup/text: Get the full version to play on.", screen);
            Assert.Contains("GameManager/Popup/button3: Close", screen);
            Run("tap GameManager/Popup/button3");
            Assert.False(Game.isShowingFullVersion);
            Assert.DoesNotContain("Popup", Run("show"));
        }

        [Fact]
        public void FinalScoreCountsEachPartAndTheRank()
        {
            // Score parts for this stage with 100 play time, 10 max combo and 20 damage are 1700 +
            // (-20) + 400 + 50 = 2130, the total, which ranks SS; passTime repeats the play time.
            Game.SelectedStageId = "tower_01_level_02_normal";
            Game.LevelPlayTime = 100f;
            Game.MaxComboHit = 10;
            Game.DamageTotal = 20;
            int time, combat, level, combo, total, passTime;
            string rank;
            Game.CountFinalScore(out time, out combat, out level, out combo, out total, out rank, out passTime);
            Assert.Equal(new[] { 1700, -20, 400, 50, 2130, 100 }, new[] { time, combat, level, combo, total, passTime });
            Assert.Equal("SS", rank);

            // At 1000 play time the time score drops to 0 and the rank falls to C.
            Game.LevelPlayTime = 1000f;
            Game.MaxComboHit = 0;
            Game.CountFinalScore(out time, out combat, out level, out combo, out total, out rank, out passTime);
            Assert.Equal(0, time);
            Assert.Equal("C", rank);

            // Reset sets all three counters back to zero.
            Game.ResetScoreCounter();
            Assert.Equal(0f, Game.LevelPlayTime);
            Assert.Equal(0, Game.MaxComboHit);
            Assert.Equal(0, Game.DamageTotal);
        }

        [Fact]
        public void ConsoleShowsAnalyticsAndItsButtonsWork()
        {
            // After two frames the console already shows analytics lines.
            Assert.Contains("GameManager/Console: (FLURRY)ew2_", Run("frames 2", "show"));

            Assert.Contains("GameManager/Console: (SAVE)Set to next Channel", Run("gui NextChannel", "show"));
            for (int i = 1; i <= 25; i++) ConsoleManager.Instance.OutputToConsole("line " + i, EW_OUTPUT_TYPE.MAX);
            Assert.Contains("GameManager/Console: (SAVE)line 6\\n", Run("show"));
            Assert.Contains("GameManager/Console: (SAVE)line 5\\n", Run("gui PreRcord", "show"));
            Assert.Contains("GameManager/Console: (SAVE)line 6\\n", Run("gui NextRecord", "show"));
            // Pause toggles Time.timeScale between 0 and 1, and Clear removes the console from the
            // screen.
            Run("gui Pause");
            Assert.Equal(0f, Time.timeScale);
            Run("gui Pause");
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("GameManager/Console", Run("gui Clear", "show"));
        }
    }
}
