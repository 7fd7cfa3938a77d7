/*
 * Tests the floor select, recommended weapon and potion purchases, forge upgrades, skill
 * purchases, equipment cheat and options screens by scripting taps through the host and reading
 * the profile and the screen dump. BootHome stocks a profile and runs an optional setup before
 * saving and booting, so every scene starts from that saved state. The forge tests set
 * UnityEngine.Random.seed to 6 so that the roll fails on an 85% coin forge, while forging with
 * credits still succeeds. Tests that quit and boot again check what the save keeps: the equipped
 * skill level, the tutorial flags and the chosen server.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HomeUpgradesJobsTests : HostTest
    {
        /// <summary>
        /// Path prefixes of the floor select, upgrade, upgrade result and skills panels; child
        /// names are appended to them.
        /// </summary>
        const string Floors = "WorldMap/LevelSelect/panel/", Upgrade = "WorldMap/EquipmentUpgrade/panel/",
            Result = "WorldMap/EquipmentUpgradeSuccess/panel/", Skills = "WorldMap/Skills/panel/";
        static PlayerProfile Profile { get { return GameManager.Instance.PlayerProfile; } }

        /// <summary>
        /// Saves a continued game with 1000 coins, 10 credits, a rage potion, the first floor ranked S
        /// and the second unlocked, and what setup adds; boots it and goes home.
        /// </summary>
        void BootHome(Action setup = null)
        {
            Profile.AddSoftCurrency(500);
            Profile.PlayerInventory.AddItem(GameManager.Instance.ItemDatabase["potion_rage"], 1);
            // Unlocks the first floor with the rank the summary calls S and the second floor with
            // none, so the third floor stays locked.
            Profile.UnlockLevel("tower_01_level_01_normal", 3);
            Profile.UnlockLevel("tower_01_level_02_normal", 0);
            // Setup runs after the common stock and before the save, so whatever it changes is
            // part of the booted profile.
            if (setup != null) setup();
            SaveAndBoot();
            Run("frames 8");
        }

        static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

        /// <summary>
        /// The starting sword, found by item id 100 and re-read on every access. List.Find yields
        /// null if the item is not there.
        /// </summary>
        static ItemInventory Sword { get { return Profile.PlayerInventory.Inventory.Find(item => item.ItemInfo.Id == 100); } }

        [Fact]
        public void FloorSelectShowsTheChosenTowersFloorsAndEntersAnUnlockedOne()
        {
            BootHome();
            // Tapping tower_02 opens no floor panel.
            Run("tap WorldMap/Home/Play", "tap WorldMap/StageSelect/tower_02");
            Assert.Null(GameObject.Find(Floors));
            string screen = Run("tap WorldMap/StageSelect/tower_01", "show");
            Assert.Contains(Floors + "_towerName: The First Tower", screen);
            Assert.Contains(Floors + "_levelSelectButtons0: 1", screen);
            Assert.Contains(Floors + "_levelSelectButtons1: 2", screen);
            Assert.Contains(Floors + "_levelRankText0: S", screen);
            Assert.False(Find<SpriteBase>(Floors + "_levelFinishedIcon0").IsHidden());
            Assert.True(Find<SpriteBase>(Floors + "_levelFinishedIcon1").IsHidden());
            Assert.False(Find<UIButton>(Floors + "_levelSelectButtons2").controlIsEnabled);
            Assert.True(Find<UIButton>(Floors + "_levelSelectButtons4").IsHidden());

            // Tapping the locked third floor leaves the selected stage on the first floor. Only
            // the unlocked second floor enters combat, which replaces the WorldMap scene.
            Run("tap " + Floors + "_levelSelectButtons2", "frames 5");
            Assert.Equal("tower_01_level_01_normal", GameManager.Instance.SelectedStageId);
            Run("tap " + Floors + "_levelSelectButtons1", "frames 30");
            Assert.Equal("tower_01_level_02_normal", GameManager.Instance.SelectedStageId);
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
            Assert.NotNull(GameObject.Find("combatScene"));
            Assert.Null(GameObject.Find("WorldMap"));
        }

        [Fact]
        public void RecommendedWeaponIsBoughtAndEquippedOrEquippedWhenOwned()
        {
            BootHome();
            string screen = Run("tap WorldMap/Home/Play", "tap WorldMap/StageSelect/tower_01", "show");
            Assert.Contains(Floors + "_weaponPrice: #20", screen);
            Assert.Contains(Floors + "_weaponScore: 46", screen);
            // The recommended sword costs 20 credits, and with 10 the purchase is refused without
            // charging anything.
            Assert.Contains("GameManager/Popup/text: Not enough credits.", Run("tap " + Floors + "_buyAndEquipButton", "show"));
            Assert.Equal(10, Profile.CurrentHardCurrency);

            Profile.AddHardCurrency(20);
            // With 30 credits the purchase takes 20, then equips sword_02 with its damage value of
            // 20 and relabels the button "Equipped".
            Run("tap GameManager/Popup/button3", "tap " + Floors + "_buyAndEquipButton");
            Assert.Equal(10, Profile.CurrentHardCurrency);
            ItemInventory bought = Profile.PlayerInventory.GetItemInventory(GameManager.Instance.ItemDatabase["sword_02"]);
            Assert.True(bought.ItemInfo.IsEquiped);
            Assert.Equal(20f, bought.EquipAttList._equipAttributes[0].HitValues);
            Assert.Equal("Equipped", Find<UIButton>(Floors + "_buyAndEquipButton").Text);

            // Re-equipping the starting sword and tapping again equips the bought sword with no
            // second charge, so the credits stay at 10.
            Profile.EquipItem(Sword.ItemData, Sword.ItemInfo);
            Run("tap " + Floors + "_buyAndEquipButton");
            Assert.True(bought.ItemInfo.IsEquiped);
            Assert.Equal(10, Profile.CurrentHardCurrency);
        }

        [Fact]
        public void PotionsAreBoughtBeforeALevelUpToTheLimit()
        {
            BootHome();
            Run("tap WorldMap/Home/Play", "tap WorldMap/StageSelect/tower_01");
            Assert.Contains(Floors + "_hpPrice: @ 50", Run("show"));
            // Four taps, but 1000 − 850 = 150 coins is three potions at 50 each. The fourth tap is
            // refused once the count reaches five.
            for (int i = 0; i < 4; i++) Run("tap " + Floors + "_hpBuyButton");
            Assert.Equal(5, Profile.PlayerInventory.GetDrugCount(0));
            Assert.Equal(850, Profile.CurrentSoftCurrency);
            // One rage potion costs 2 credits (10 → 8) and raises the count to two.
            string screen = Run("tap " + Floors + "_rageBuyButton", "show");
            Assert.Contains(Floors + "_hpPotionOwnText: Own: 5", screen);
            Assert.Contains(Floors + "_ragePotionOwnText: Own: 2", screen);
            Assert.Equal(8, Profile.CurrentHardCurrency);
        }

        /// <summary>Opens the upgrade screen for the starting sword, with 10 elements.</summary>
        void OpenUpgrade()
        {
            // Adds nine elements to the one the profile already holds, making the ten the summary
            // mentions.
            BootHome(() => Profile.PlayerInventory.ChangeElementCount(1, 9));
            Run("tap WorldMap/Home/Inventory", "tap WorldMap/Inventory/panel/_itemList/100", "tap WorldMap/Inventory/panel/_upgradeButton");
        }

        [Fact]
        public void UpgradeWithCoinsRollsChargesAndShowsTheResult()
        {
            OpenUpgrade();
            string screen = Run("show");
            // The first coin forge shows 100% and costs 100 coins and one element. After it the
            // coins are 900 and the elements 9.
            Assert.Contains(Upgrade + "_successNumber: 100%", screen);
            Assert.Contains(Upgrade + "_upgradeCostText: @ 100", screen);
            Assert.Contains(Upgrade + "_elementCountText: x1", screen);

            screen = Run("tap " + Upgrade + "_upgradeButton", "frames 40", "show");
            Assert.Contains(Result + "_itemName: The forge succeeded!", screen);
            Assert.Contains(Result + "_itemOldValue: 18", screen);
            Assert.Equal(15.2f, Sword.EquipAttList._equipAttributes[0].HitValues, 3);
            Assert.Equal(1, Sword.GetForgedTime());
            Assert.Equal(900, Profile.CurrentSoftCurrency);
            Assert.Equal(9, Profile.PlayerInventory.GetElementCount(1));

            screen = Run("tap " + Result + "_okButton", "show");
            Assert.Contains(Upgrade + "_successNumber: 85%", screen);
            // A fixed seed makes the 85% roll fail. The failed forge still charges 200 coins (900
            // → 700) and two elements (9 → 7), and the forge count stays at one.
            UnityEngine.Random.seed = 6;
            screen = Run("tap " + Upgrade + "_upgradeButton", "frames 40", "show");
            Assert.Contains(Result + "_itemName: The forge failed.", screen);
            Assert.Equal(1, Sword.GetForgedTime());
            Assert.Equal(700, Profile.CurrentSoftCurrency);
            Assert.Equal(7, Profile.PlayerInventory.GetElementCount(1));
            Assert.Equal(1, Profile.UpgradeWeaponTimes);
        }

        [Fact]
        public void UpgradeWithCreditsAlwaysSucceedsAndMissingElementsAreBought()
        {
            BootHome(() =>
            {
                // The extra fire stat counts as an earlier forge, and the one element taken here
                // leaves none. The credits forge button therefore starts disabled.
                Sword.EquipAttList.AddParam(EW_HIT_PARAMS.FIRE_DAMAGE, 3f, false);
                Profile.PlayerInventory.ChangeElementCount(1, -1);
                Profile.AddHardCurrency(30);
            });
            Run("tap WorldMap/Home/Inventory", "tap WorldMap/Inventory/panel/_itemList/100", "tap WorldMap/Inventory/panel/_upgradeButton");
            Assert.Contains(Upgrade + "_elementHcCostText: #10", Run("show"));
            Assert.False(Find<UIButton>(Upgrade + "_upgradeHcButton").controlIsEnabled);
            // Buying elements costs 10 credits (40 → 30) and brings the element count to two.
            Run("tap " + Upgrade + "_buyMoreElementButton");
            Assert.Equal(30, Profile.CurrentHardCurrency);
            Assert.Equal(2, Profile.PlayerInventory.GetElementCount(1));

            // The same seed that fails the coin forge still succeeds here. This forge takes 4
            // credits and both elements and no coins.
            UnityEngine.Random.seed = 6;
            string screen = Run("tap " + Upgrade + "_upgradeHcButton", "frames 40", "show");
            Assert.Contains(Result + "_itemName: The forge succeeded!", screen);
            Assert.Equal(2, Sword.GetForgedTime());
            Assert.Equal(26, Profile.CurrentHardCurrency);
            Assert.Equal(1000, Profile.CurrentSoftCurrency);
            Assert.Equal(0, Profile.PlayerInventory.GetElementCount(1));

            // After a second element purchase and forge the count reaches three. The upgrade
            // button then no longer opens the upgrade screen.
            Run("tap " + Result + "_okButton", "tap " + Upgrade + "_buyMoreElementButton", "frames 6", "tap " + Upgrade + "_upgradeHcButton", "frames 40");
            Assert.Equal(3, Sword.GetForgedTime());
            Assert.Contains("WorldMap/Inventory/panel/_itemList/100", Run("tap " + Result + "_okButton", "show"));
            Assert.DoesNotContain(Upgrade, Run("tap WorldMap/Inventory/panel/_upgradeButton", "show"));
        }

        [Fact]
        public void AFirstFailedForgeRunsTheUpgradeFailLessonBackToTheForgeOnce()
        {
            BootHome(() => { Sword.EquipAttList.AddParam(EW_HIT_PARAMS.FIRE_DAMAGE, 3f, false); Profile.PlayerInventory.ChangeElementCount(1, 9); });
            Run("tap WorldMap/Home/Inventory", "tap WorldMap/Inventory/panel/_itemList/100", "tap WorldMap/Inventory/panel/_upgradeButton");
            // The seed makes this first forge fail, which starts the upgrade-fail lesson. OK
            // returns to the forge with the second lesson text, Back ends the lesson, and a reboot
            // keeps it finished.
            UnityEngine.Random.seed = 6;
            Assert.Contains("tutorial_text(Clone): A forge can fail. Tap OK to try again.", Run("tap " + Upgrade + "_upgradeButton", "frames 40", "show"));
            string screen = Run("tap " + Result + "_okButton", "frames 5", "show");
            Assert.Contains("tutorial_text(Clone): Forge with credits to be sure it succeeds.", screen);
            Assert.Contains(Upgrade + "_successNumber: 85%", screen);
            Assert.DoesNotContain("tutorial_text", Run("tap " + Upgrade + "_backButton", "frames 1", "show"));
            Run("quit");
            GameHost.Boot();
            Assert.True(TutorialManager.Instance.IsTutorialUpgradeFailFinish);
        }

        [Fact]
        public void ForgeTablesKeepIceResistApartAndReadEveryEffectRow()
        {
            Run("frames 1");
            // ice_resist maps to the T3_RESIST index and back, while thunder_resist keeps its own
            // name.
            Assert.Equal((int)ATTRIBUTE_INDEX.T3_RESIST, (int)CraftManager.ParseAttribute("ice_resist"));
            Assert.Equal("ice_resist", CraftManager.ReverseParseAttribute((EW_HIT_PARAMS)ATTRIBUTE_INDEX.T3_RESIST));
            Assert.Equal("thunder_resist", CraftManager.ReverseParseAttribute(EW_HIT_PARAMS.THUNDER_RESIST));

            // A copy of the scene's CraftManager gets a sixth table row. After one frame the
            // static getters for level 6 read that row, so the getter levels count from 1 while
            // the rows count from 0.
            CraftManager forge = UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<CraftManager>());
            ForgeEffectData[] rows = forge._forgeEffectDataBase._dataTable;
            Array.Resize(ref rows, 6);
            rows[5] = new ForgeEffectData { _basicEffect = 0.6f, _extraAttack = 12f, _hasNewAttribute = true };
            forge._forgeEffectDataBase._dataTable = rows;
            Run("frames 1");
            Assert.Equal(0.6f, CraftManager.GetForgeEffect(6));
            Assert.Equal(12f, CraftManager.GetForgeExtraAttack(6));
            Assert.True(CraftManager.GetForgeHasNewAttribute(6));
        }

        [Fact]
        public void SkillNodesAreBoughtInOrderWithCoinsOrCredits()
        {
            BootHome();
            string screen = Run("tap WorldMap/Home/Skills", "show");
            Assert.Contains(Skills + "_dashTab: Dash", screen);
            // Only the dash tab is usable. Node 3 shows a level limit of 7, and node 1 stays
            // locked until node 0 is bought.
            Assert.Contains(Skills + "_itemDamageControllers3/_levelLimitText: 7", screen);
            Assert.False(Find<UIPanelTab>(Skills + "_defenseTab").controlIsEnabled);
            Assert.Equal(SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_LOCKED, Find<SkillUpgradeItemController>(Skills + "_itemDamageControllers1").State);

            // Each tap is preceded by six frames, and forty frames follow each purchase before the
            // state is read.
            screen = Run("frames 6", "tap " + Skills + "_itemDamageControllers0/_touchButton", "show");
            Assert.Contains(Skills + "_descPanel/_upgradeDescription: Improves the damage of dash.", screen);
            Assert.Contains(Skills + "_upgradeButtonScPriceText: @100", screen);
            // Node 0 costs 100 coins (1000 → 900). Buying it moves node 1 to the
            // ready-to-upgrade-level-limit state.
            Run("frames 6", "tap " + Skills + "_upgradeButtonSc", "frames 40");
            Assert.Equal(1, Profile.GetSkillUpgradLevel("dash_damage"));
            Assert.Equal(900, Profile.CurrentSoftCurrency);
            Assert.Equal(SkillUpgradeItemController.SKILL_UPGRADE_ITEM_STATE.STATE_READY_TO_UPGRADE_LEVEL_LIMIT, Find<SkillUpgradeItemController>(Skills + "_itemDamageControllers1").State);
            Assert.Contains(Skills + "_upgradeButtonHcPriceText: #20", Run("show"));

            // The next level costs 20 credits. With 10 it is refused; with 10 more it goes through
            // and leaves 0 credits. The level of 2 survives a reboot.
            Assert.Contains("GameManager/Popup/text: Not enough credits.", Run("tap " + Skills + "_upgradeButtonHc", "show"));
            Assert.Equal(1, Profile.GetSkillUpgradLevel("dash_damage"));
            Profile.AddHardCurrency(10);
            Run("tap GameManager/Popup/button3", "frames 6", "tap " + Skills + "_upgradeButtonHc", "frames 40");
            Assert.Equal(2, Profile.GetSkillUpgradLevel("dash_damage"));
            Assert.Equal(0, Profile.CurrentHardCurrency);

            Assert.Contains("WorldMap/Home/Play: Play", Run("tap " + Skills + "_backButton", "show"));
            Run("quit");
            GameHost.Boot();
            Assert.Equal(2, Profile.GetSkillUpgradLevel("dash_damage"));
        }

        [Fact]
        public void EquipmentCheatTurnsAndRefreshesThePreviewInAStageBuild()
        {
            // The variable is set only around BootHome and is cleared in finally, even if the boot
            // throws. The reboot at the end of this test, and the tests that follow, therefore run
            // without it.
            Environment.SetEnvironmentVariable("STAGE_BUILD", "1");
            try { BootHome(); }
            finally { Environment.SetEnvironmentVariable("STAGE_BUILD", null); }
            Transform preview = PlayerSimple.Instance.transform;
            Run("tap WorldMap/EquipCheat/_left");
            // Each cheat tap turns the preview by 45°: left gives 45, and two rights give 45 − 90
            // = −45, which reads back as 315.
            Assert.Equal(45f, preview.eulerAngles.y, 3);
            Run("tap WorldMap/EquipCheat/_right", "tap WorldMap/EquipCheat/_right");
            Assert.Equal(315f, preview.eulerAngles.y, 3);

            Profile.PlayerInventory.AddItem(GameManager.Instance.ItemDatabase["armor_02"], 1);
            ItemInventory armor = Profile.PlayerInventory.Inventory[Profile.PlayerInventory.Inventory.Count - 1];
            // Equipping armor on the profile does not change the preview until the cheat's equip
            // button refreshes it with the armor model.
            Profile.EquipItem(armor.ItemData, armor.ItemInfo);
            Run("tap WorldMap/EquipCheat/_equip", "frames 1");
            Assert.Equal("model_armor_02(Clone)", preview.Find("armor").GetChild(0).name);

            GameHost.Boot();
            Run("frames 8");
            Assert.DoesNotContain("EquipCheat", Run("show"));
        }

        [Fact]
        public void OptionsTurnTheSoundOffAndOnShowTheVersionAndKeepTheChosenServer()
        {
            const string Options = "WorldMap/Options/panel/", Servers = Options + "Server/list/ServerButton(Clone)";
            BootHome();
            string screen = Run("tap WorldMap/Home/Options", "show");
            Assert.Contains(Options + "_musicButton: On", screen);
            // The version text must match what AJavaTools.GetVersionName returns.
            Assert.Contains(Options + "_aboutList/_itemCardPrefab/_aboutText: Version " + AJavaTools.GetVersionName(), screen);
            Assert.Contains(Servers + ": This machine, second port", screen);

            // Music and sound are switched off together. One frame later the map_full track is not
            // playing and SFX are disabled; switching them on and waiting five frames brings both
            // back.
            screen = Run("tap " + Options + "_musicButton", "tap " + Options + "_soundButton", "frames 1", "show");
            Assert.Contains(Options + "_musicButton: Off", screen);
            Assert.DoesNotContain("playing: map_full", screen);
            Assert.False(SoundManager.Instance.EnableSFX);
            screen = Run("tap " + Options + "_musicButton", "tap " + Options + "_soundButton", "frames 5", "show");
            Assert.Contains("playing: map_full", screen);
            Assert.True(SoundManager.Instance.EnableSFX);

            // Choosing the second server sets the Photon server address and turns the first toggle
            // off. After a reboot the profile's server area is 1 and the second toggle is on.
            Run("tap " + Options + "_serverTab", "tap " + Servers + "#2");
            Assert.Equal("127.0.0.1:5056", PhotonNetwork.PhotonServerSettings.ServerAddress);
            Assert.Equal((int)ServerCfgController.TOGGLE_STATE.OFF, GameObject.Find(Options + "Server/list").transform.GetChild(0).GetComponent<UIStateToggleBtn>().ToggleState());
            Run("quit");
            GameHost.Boot();
            Run("frames 8");
            Assert.Equal(1, Profile.ServerAreaId);
            Assert.Equal((int)ServerCfgController.TOGGLE_STATE.ON, GameObject.Find(Options + "Server/list").transform.GetChild(1).GetComponent<UIStateToggleBtn>().ToggleState());
        }
    }
}
