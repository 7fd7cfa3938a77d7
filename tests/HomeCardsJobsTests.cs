/*
 * Drives the home screens of the booted game through the host's scripted taps and screen dumps,
 * then checks the inventory cards, store offers, status bar, blacksmith and store tutorial against
 * the profile. Each test first calls BootHome, which stocks the profile, saves it and reboots, so
 * the scenes are built from that saved state. Between steps, Run sends tap and frame commands and
 * returns the "show" dump, which the tests search as plain text by object path. Several tests quit
 * and boot again to check that a change was stored in the save.
 */
using System;
using System.Linq;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HomeCardsJobsTests : HostTest
    {
        /// <summary>
        /// Path prefixes of the two scrolling lists; a card or offer name is appended to these,
        /// followed by a child path such as "/_buyButton".
        /// </summary>
        const string Cards = "WorldMap/Inventory/panel/_itemList/", Offers = "WorldMap/Store/panel/_itemList/";
        /// <summary>
        /// Read through GameManager.Instance on every access, so assertions made after
        /// GameHost.Boot see whatever profile the instance holds at that point.
        /// </summary>
        static PlayerProfile Profile { get { return GameManager.Instance.PlayerProfile; } }

        /// <summary>
        /// Saves a continued game with 1000 coins, 30 credits, a better sword (104), a locked sword
        /// (105), a weaker armour (106) and a sword in the loot bag, boots it and goes home.
        /// </summary>
        void BootHome(bool uiTutorialFinished)
        {
            // The 500 coins and 20 credits added here bring the profile to the 1000 coins and 30
            // credits that the later arithmetic starts from.
            Profile.AddSoftCurrency(500);
            Profile.AddHardCurrency(20);
            AddItem("sword_01", EW_HIT_PARAMS.PHYSICAL_DAMAGE, 14f);
            AddItem("sword_02", EW_HIT_PARAMS.PHYSICAL_DAMAGE, 22f);
            AddItem("armor_02", EW_HIT_PARAMS.PHYSICAL_RESIST, 4f);
            // Puts one sword_01 in the loot bag, which the deconstruct test turns into an element.
            LootBag._equipmentList["sword_01"] = 1;
            // Every change above has to be in place before this call, because the booted scenes
            // read the saved profile.
            SaveAndBoot(uiTutorialFinished);
            Run("frames 8");
        }

        static void AddItem(string id, EW_HIT_PARAMS param, float value)
        {
            // Builds a fresh attribute list with one stat, so each added copy carries its own
            // damage or resist value.
            EquipAttList attributes = ScriptableObject.CreateInstance<EquipAttList>();
            attributes.AddParam(param, value, true);
            Profile.PlayerInventory.AddItem(GameManager.Instance.ItemDatabase[id], null, attributes);
        }

        /// <summary>
        /// Unity's GameObject.Find returns null for a missing path, so a wrong path fails here with
        /// a NullReferenceException rather than a clean assertion.
        /// </summary>
        static T Find<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

        [Fact]
        public void InventoryListsTheCardsAndEquipsTheChosenOne()
        {
            BootHome(true);
            string screen = Run("tap WorldMap/Home/Inventory", "show");
            Assert.Contains(Cards + "100/_equippedText: Equipped", screen);
            Assert.Contains(Cards + "104/_itemBasicValue: 21 U", screen);
            Assert.Contains(Cards + "104/_newText: New", screen);
            Assert.Contains(Cards + "105/_lockText: Needs level 2", screen);
            Assert.Contains(Cards + "106/_itemBasicValue: 8 D", screen);
            Assert.Contains(Cards + "102/_itemCount: Own: 2", screen);
            // A locked card draws its name with a red channel of 0.3.
            Assert.Equal(0.3f, Find<SpriteText>(Cards + "105/_itemName").Color.r);

            // The first tap selects card 104 and the second opens its detail panel. The detail
            // panel then compares the card's score of 21U with the equipped item's 18.
            screen = Run("tap " + Cards + "104", "tap " + Cards + "104/_detailButton", "show");
            Assert.True(Find<ItemCardBoxController>(Cards + "104").Selected);
            Assert.Equal(104, InventoryController.Instance.SelectItemInventory.ItemInfo.Id);
            Assert.Contains("WorldMap/ItemDetail/_panel/_currentScore: 21U", screen);
            Assert.Contains("WorldMap/ItemDetail/_panel/_equippedScore: 18", screen);

            // The action button equips 104 and closes the detail panel. The equipped label moves
            // from card 100 to card 104.
            screen = Run("tap WorldMap/ItemDetail/_panel/_actionButton", "show");
            Assert.Contains(Cards + "104/_equippedText: Equipped", screen);
            Assert.DoesNotContain(Cards + "100/_equippedText", screen);
            Assert.DoesNotContain("ItemDetail", screen);
            // Quitting and booting again shows that the new equipment was written to the save.
            Run("quit");
            GameHost.Boot();
            Assert.Equal(104, Profile.GetEquippedItemInfo(0).Id);
        }

        [Fact]
        public void StoreListsItsOffersAndSellsThem()
        {
            BootHome(true);
            // The armor_02 offer is made to expire two seconds from now. The string format
            // "yyyy,M,d,H,m,s" is the form the store data parses.
            DateTime end = DateTime.Now.AddSeconds(2);
            StoreUIController.Instance.GetStoreData("armor_02")._visibleEndTime = end.ToString("yyyy,M,d,H,m,s");
            string screen = Run("tap WorldMap/Home/Store", "show");
            Assert.Contains(Offers + "sword_01/_sellPrice: @ 300", screen);
            Assert.Contains(Offers + "potion_hp/_sellPrice: @ 50", screen);
            Assert.Contains(Offers + "pack_starter/_sellPrice: @ 160", screen);
            Assert.Contains(Offers + "pack_starter/_onSaleOldPriceText: @ 200", screen);
            Assert.Contains(Offers + "pack_starter/_itemPackCountTextTwo: x3", screen);
            // Only the "00:00:0" prefix is checked, so any remaining time under ten seconds
            // passes.
            Assert.Contains(Offers + "armor_02/_timeLimitTextTime: 00:00:0", screen);

            Assert.Contains("GameManager/Popup/text: Purchase successful!", Run("tap " + Offers + "sword_01/_buyButton", "show"));
            // The bought sword is the last entry in the inventory. It must carry a damage value of
            // 10.
            ItemInventory bought = Profile.PlayerInventory.Inventory[Profile.PlayerInventory.Inventory.Count - 1];
            Assert.Equal(10f, bought.EquipAttList._equipAttributes[0].HitValues);
            Run("tap " + Offers + "pack_starter/_buyButton");
            // 1000 − 300 for sword_01 − 160 for the discounted pack = 540. The pack's three
            // potions bring the health potion count to five.
            Assert.Equal(540, Profile.CurrentSoftCurrency);
            Assert.Equal(5, Profile.PlayerInventory.GetDrugCount(0));
            // At five potions the next potion purchase is refused, and the coins stay at 540.
            Assert.Contains("GameManager/Popup/text: You can only carry 5.", Run("tap " + Offers + "potion_hp/_buyButton", "show"));
            Assert.Equal(540, Profile.CurrentSoftCurrency);

            // Sleeps until 100 ms past the offer's end time. The 31 frames that follow let the
            // store drop the expired armor_02 offer.
            Thread.Sleep(end - DateTime.Now + TimeSpan.FromMilliseconds(100));
            Assert.DoesNotContain("armor_02", Run("frames 31", "show"));

            // In the credits tab, the first sword_02 purchase takes the credits from 30 to 10. The
            // second is refused because 10 credits no longer cover it, which the final assertion
            // confirms.
            Run("tap WorldMap/Store/panel/_hcTab", "tap " + Offers + "sword_02/_buyButton");
            Assert.Contains("GameManager/Popup/text: Not enough credits.", Run("tap " + Offers + "sword_02/_buyButton", "show"));
            Assert.Equal(10, Profile.CurrentHardCurrency);
        }

        [Fact]
        public void APackOfTwoItemsAndAStoreItemCardFilledTwiceShowTheirIcons()
        {
            BootHome(true);
            Run("tap WorldMap/Home/Inventory");
            ItemCardBoxController card = Find<ItemCardBoxController>(Cards + "100");
            // Moves the card down as if it were in a lower row. The icon assertion then shows the
            // icon's local position does not depend on where the card sits.
            card.transform.localPosition = new Vector3(0f, -50f, 0f); // as a lower row of the list
            // The card is filled twice in STORE mode with different offers. Afterwards the anchor
            // must hold exactly two children and an icon at (0, 0, −1).
            card.FillData(ItemCardBoxController.CardMode.STORE, Profile.PlayerInventory.Inventory[0], StoreUIController.Instance.GetStoreData("sword_01"));
            card.FillData(ItemCardBoxController.CardMode.STORE, Profile.PlayerInventory.Inventory[0], StoreUIController.Instance.GetStoreData("sword_02"));
            Assert.Equal(new Vector3(0f, 0f, -1f), card._itemIconAnchor.Find("icon").localPosition);
            Assert.Equal(2, card._itemIconAnchor.Cast<Transform>().Count());

            StoreData pack = StoreUIController.Instance.GetStoreData("pack_starter");
            // Cuts the starter pack to its first two items before the store opens. The pack card
            // must still show its "x3" count, and the list must still render the armor_02 offer
            // after it.
            pack._items = new[] { pack._items[0], pack._items[1] };
            string screen = Run("tap WorldMap/Inventory/panel/Store", "show");
            Assert.Contains(Offers + "pack_starter/_itemPackCountTextTwo: x3", screen);
            Assert.Contains(Offers + "armor_02/_sellPrice", screen);
        }

        [Fact]
        public void BankCardIsRefusedByTheUnpaidBilling()
        {
            BootHome(true);
            Run("tap WorldMap/Home/Store", "tap WorldMap/Store/panel/_hcTab");
            Assert.Contains(Offers + "bank_hc_small/_iapCountText: 50 Credits", Run("show"));
            // One frame after the bank tap, credits are still 30 and no purchase transaction is
            // pending.
            Run("tap " + Offers + "bank_hc_small/_buyButton", "frames 1");
            Assert.Equal(30, Profile.CurrentHardCurrency);
            Assert.False(IAPManager.Instance._isPurchaseTransactionning);
        }

        [Fact]
        public void InAFightTheStatusBarOffersTheBankOverThePauseWindow()
        {
            BootHome(true);
            // Enters the first floor of tower_01 and waits 60 frames for the combat scene.
            Run("tap WorldMap/Home/Play", "tap WorldMap/StageSelect/tower_01", "tap WorldMap/LevelSelect/panel/_levelSelectButtons0", "frames 60");
            string screen = Run("tap combatScene/HUD/Panel/hc/_buyHcButton", "show");
            // The credits popup opens while the pause window is also on screen. Closing it with
            // button2 leaves the credits at 30 and the fight still paused.
            Assert.Contains("GameManager/Popup/text: Pile of Credits", screen);
            Assert.Contains("combatScene/PauseWindow/_title: Paused", screen);
            Run("tap GameManager/Popup/button2", "frames 1");
            Assert.Equal(30, Profile.CurrentHardCurrency);
            Assert.True(CombatController._inPause);
        }

        [Fact]
        public void StatusBarFollowsTheProfileAndOpensTheStoreTabs()
        {
            BootHome(true);
            string screen = Run("show");
            // Coins are shown with a thousands separator.
            Assert.Contains("WorldMap/StatesBar/_textScCount: 1,000", screen);
            Assert.Contains("WorldMap/StatesBar/_textElementCount: 30", screen);
            Assert.Contains("WorldMap/StatesBar/_playerLevel: Lv. 1", screen);

            // The credits button opens the store on its credits tab. Buying sword_02 there drops
            // the credits from 30 to 10, and the bar only shows the new value one frame later.
            Run("tap WorldMap/StatesBar/_buyHcButton", "tap " + Offers + "sword_02/_buyButton");
            Assert.True(StoreUIController.Instance._hcTab.Value);
            Assert.Contains("WorldMap/StatesBar/_textElementCount: 10", Run("frames 1", "show"));
            Run("tap WorldMap/StatesBar/_buyScButton");
            Assert.True(StoreUIController.Instance._scTab.Value);
            Assert.Contains(Offers + "sword_01/_buyButton", Run("frames 1", "show"));
        }

        [Fact]
        public void DeconstructTurnsTheBagsEquipmentIntoAnElement()
        {
            BootHome(true);
            // Deconstructing costs 100 coins, so the coins go from 1000 to 900. The bag's sword
            // becomes one element, giving an element count of two, and the bag is emptied.
            Assert.Contains("WorldMap/BlackSmith/_costText: 100", Run("tap WorldMap/Home/Blacksmith", "show"));
            string screen = Run("tap WorldMap/BlackSmith/_deconstructButton", "show");
            Assert.Contains("GameManager/Popup/text: You Get 1 Element!", screen);
            Assert.Equal(900, Profile.CurrentSoftCurrency);
            Assert.Equal(2, Profile.PlayerInventory.GetElementCount(1));
            Assert.Empty(LootBag._equipmentList);

            // After the popup's button3 closes it, the deconstruct button stays disabled because
            // the bag is empty.
            screen = Run("tap GameManager/Popup/button3", "show");
            Assert.DoesNotContain("Popup", screen);
            Assert.Contains("WorldMap/BlackSmith/_deconstructButton: Deconstruct", screen);
            Assert.False(Find<UIButton>("WorldMap/BlackSmith/_deconstructButton").controlIsEnabled);

            LootBag._equipmentList["sword_01"] = 1;
            // Coins drop to 50, below the cost of 100. Reopening the blacksmith and tapping
            // deconstruct then leaves both the coins and the bag's sword untouched.
            Profile.AddSoftCurrency(-850);
            Run("tap WorldMap/BlackSmith/Back", "tap WorldMap/Home/Blacksmith", "tap WorldMap/BlackSmith/_deconstructButton");
            Assert.Equal(50, Profile.CurrentSoftCurrency);
            Assert.Equal(1, LootBag._equipmentList["sword_01"]);
        }

        [Fact]
        public void RemovingPotionsOrElementsThatAreNotHeldFails()
        {
            // These run without BootHome. Removing a potion or element that is not held returns
            // false.
            Assert.False(Profile.TempInventory.ChangeDrugCount(0, -1));
            Assert.False(Profile.PlayerInventory.ChangeElementCount(2, -1));
        }

        [Fact]
        public void StoreTutorialSellsOnlyTheHealthPotionAndThenEnds()
        {
            // Boots with the interface tutorial unfinished.
            BootHome(false);
            // While the store tutorial runs, the Back tap and the sword_01 purchase are ignored:
            // coins stay at 1000, the sword offer stays listed, and the tutorial stays at
            // show_store_100.
            Run("tap WorldMap/Inventory/panel/Store", "tap WorldMap/Store/panel/Back", "tap " + Offers + "sword_01/_buyButton");
            Assert.Equal("show_store_100", TutorialManager.Instance.CurTutorialUIId);
            Assert.Contains("tutorial_text(Clone): Buy a health potion.", Run("frames 5", "show"));
            Assert.Equal(1000, Profile.CurrentSoftCurrency);
            Assert.NotNull(GameObject.Find(Offers + "sword_01"));

            // Only the health potion sells during the tutorial. Buying it charges 50 coins, moves
            // the tutorial to after_buy_110 and turns the store's back button on again.
            Run("tap " + Offers + "potion_hp/_buyButton");
            Assert.Equal(950, Profile.CurrentSoftCurrency);
            Assert.Equal("after_buy_110", TutorialManager.Instance.CurTutorialUIId);
            Assert.True(HomeUIController.Instance._storeBack.controlIsEnabled);

            // After this, the tutorial text is gone, the sword tap leaves the coins at 950, and
            // the finished flag survives a reboot.
            Assert.DoesNotContain("tutorial_text", Run("tap " + Offers + "sword_01/_buyButton", "frames 1", "show"));
            Assert.Equal(950, Profile.CurrentSoftCurrency);
            GameHost.Boot();
            Assert.True(TutorialManager.Instance.IsTutorialUIFInish);
        }
    }
}
