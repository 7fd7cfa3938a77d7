// The scene builders: in place of the engine's scene files, each creates in code the objects,
// names and references that the game's code looks up, with inspector data from data/.
using System;
using System.Collections.Generic;
using System.Reflection;
using Host;
using LitJson;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public const string Boot = "Boot";

        /// <summary>The names of the scenes that can be built, the editor's own scenes last.</summary>
        public static readonly List<string> Names = new List<string>();

        public static void Register()
        {
            Names.Clear();
            Add(Boot, BuildBoot);
            Add("WorldMap_first_playable", BuildWorldMap);
            Add("combatScene", BuildCombat);
            foreach (MapData map in GameData.Load<MapDataBase>("maps.json")._dataTable)
            {
                MapData each = map;
                Add(map._sceneId, () => BuildMap(each));
            }
            Add("TestICloud", BuildTestICloud);
            Add("SkillCameraEditor", BuildSkillCameraEditor);
        }

        static void Add(string name, System.Action build)
        {
            Names.Add(name);
            Engine.RegisterScene(name, build);
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        static T Add<T>(GameObject go, string dataFile) where T : Component
        {
            T component = go.AddComponent<T>();
            if (dataFile != null) GameData.Fill(component, dataFile);
            return component;
        }

        static SpriteText Text(GameObject parent, string name) { return Child(parent, name).AddComponent<SpriteText>(); }

        /// <summary>
        /// The first scene: the managers on one object that TutorialManager keeps across levels,
        /// with the UI camera, the popup, the on-screen messages and the loading screens under it, and the
        /// pooled arrow, health bars and name label of the fight.
        /// </summary>
        static void BuildBoot()
        {
            GameObject root = new GameObject("GameManager");
            GameManager gameManager = Add<GameManager>(root, "GameManager.json");
            SceneManager sceneManager = Add<SceneManager>(root, null);
            gameManager._sceneManager = sceneManager;
            Add<TutorialManager>(root, "TutorialManager.json");
            foreach (TutorialUI step in GameData.Load<TutorialDataUI>("tutorial_ui.json").Tutorials)
                if (step._textPrefab.GetComponent<SpriteText>() == null) Engine.Prefab(() => { step._textPrefab.AddComponent<SpriteText>(); return step._textPrefab; });
            Add<LanguageTextManager>(root, "LanguageTextManager.json");
            Add<SoundManager>(root, "SoundManager.json");
            Add<ConsoleManager>(root, null)._output = Child(root, "Console").AddComponent<GUIText>();
            Add<FlurryManager>(root, null);
            AppManager appManager = Add<AppManager>(root, "AppManager.json");
            Add<CraftManager>(root, "CraftManager.json");
            Add<PotionManager>(root, "PotionManager.json");
            Add<IAPManager>(root, "IAPManager.json");
            Add<MaterialManager>(root, null)._shaderSets = GameData.Load<EWShaderSet[]>("shader_sets.json");
            Add<ParticleManager>(root, null);
            Add<GameObjectPool>(root, null);
            Add<PluginManager>(root, null);
            Add<NetworkManager>(root, null)._networkComponentPrefab = Engine.Prefab(NetworkComponent);
            root.AddComponent<PhotonView>();
            root.AddComponent<NetworkView>();
            Add<StateMessagePopupManager>(root, null);
            Add<ArrowManager>(root, null)._arrowUp = Engine.Prefab(() => Sprite(new GameObject("ArrowUp")).AddComponent<Arrow>().gameObject);
            Add<BloodBarManager>(root, null).bars = new[] { Engine.Prefab(() => BloodBar("BloodBar")), Engine.Prefab(() => BloodBar("EliteBloodBar")) };
            Add<MonsterNameManager>(root, null)._monsterName = Engine.Prefab(MonsterNameLabel);
            root.GetComponent<ArrowManager>()._door = Engine.Prefab(() => Sprite(new GameObject("ArrowDoor")).AddComponent<Arrow>().gameObject);

            GameObject uiCamera = Child(root, "UICamera");
            uiCamera.AddComponent<Camera>().orthographic = true;
            uiCamera.AddComponent<UIManager>();

            PopupManager popupManager = Add<PopupManager>(root, null);
            GameObject popup = Child(root, "Popup");
            popupManager._popup = popup;
            popupManager._title = Text(popup, "title");
            popupManager._text = Text(popup, "text");
            popupManager._subTitle = Text(popup, "subTitle");
            popupManager._note = Text(popup, "note");
            popupManager._countPop = Text(root, "CountPop");
            for (int i = 0; i < popupManager._buttons.Length; i++)
                popupManager._buttons[i] = Child(popup, "button" + (i + 1)).AddComponent<UIButton>();
            popup.SetActive(false);

            Add<MessageController>(root, null)._text = Text(root, "Messages");

            GameObject loading = Child(root, "Loading");
            GameObject full = Child(loading, "Full");
            LoadingTip tip = full.AddComponent<LoadingTip>();
            tip._tipTitle = Text(full, "title");
            tip._tipText = Text(full, "text");
            sceneManager._loadingScreens = new[] { full, Child(loading, "Quick"), Child(loading, "Menu") };
            foreach (GameObject screen in sceneManager._loadingScreens) screen.SetActive(false);
            sceneManager._loadingTip = tip;
            sceneManager._tipManager = Add<TipManager>(root, "TipManager.json");
            AppManager._isStageBuild = System.Environment.GetEnvironmentVariable("STAGE_BUILD") != null;
            BuildDownload(gameManager, appManager);
        }

        /// <summary>
        /// The download screen, when BUNDLE_SERVER names the folder that stands for the bundle
        /// server: its cancel button asks AppManager to stop, and the game starts once the bundles
        /// are loaded.
        /// </summary>
        static void BuildDownload(GameManager gameManager, AppManager appManager)
        {
            appManager.BundleServerUrl = System.Environment.GetEnvironmentVariable("BUNDLE_SERVER");
            appManager.BundlesEnabled = appManager.BundleServerUrl != null;
            if (!appManager.BundlesEnabled) return;
            GameObject screen = new GameObject("Download");
            DownloadController download = Add<DownloadController>(screen, "DownloadController.json");
            download._progress = Child(screen, "progress").AddComponent<UIProgressBar>();
            download._title = Text(screen, "title");
            download._text = Text(screen, "text");
            download._cancelButton = Child(screen, "cancelButton").AddComponent<UIButton>();
            download._cancelButton.Text = "Cancel";
            download._cancelButton.scriptWithMethodToInvoke = download;
            download._cancelButton.methodToInvoke = "OnDownloadCancelConfirm";
            gameManager.enabled = false;
            appManager.LoadingFinish += () => gameManager.enabled = true;
        }

        /// <summary>
        /// A network object's views: an RPC, a reliable and an unreliable view of each transport, each
        /// with its sync controller.
        /// </summary>
        static GameObject NetworkComponent()
        {
            GameObject go = new GameObject("NetworkComponent");
            NetworkComponentController component = go.AddComponent<NetworkComponentController>();
            component._photonSyncCom = Child(go, "PhotonSync");
            component._thisPhotonViewRPC = Sync<PhotonView>(component._photonSyncCom, "RPC");
            component._thisPhotonViewReliable = Sync<PhotonView>(component._photonSyncCom, "Reliable");
            component._thisPhotonViewUnreliable = Sync<PhotonView>(component._photonSyncCom, "Unreliable");
            component._networkSyncCom = Child(go, "NetworkSync");
            component._thisNetworkViewRPC = Sync<NetworkView>(component._networkSyncCom, "RPC");
            component._thisNetworkViewReliable = Sync<NetworkView>(component._networkSyncCom, "Reliable");
            component._thisNetworkViewUnreliable = Sync<NetworkView>(component._networkSyncCom, "Unreliable");
            return go;
        }

        static T Sync<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = Child(parent, name);
            go.AddComponent<NetworkSyncController>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The world map: the status bar, the player's preview, the main menu and each home screen's
        /// panel (shown one at a time by HomeUIController), the item and pack details, and the cards
        /// the inventory and store lists are made of. The screens of later issues are bare panels.
        /// </summary>
        static void BuildWorldMap()
        {
            GameObject root = new GameObject("WorldMap");
            foreach (ItemData item in GameManager.Instance.ItemDatabase)
                if (item.MaskPrefab != null && item.MaskPrefab.GetComponent<PackedSprite>() == null)
                    Engine.Prefab(() => { item.MaskPrefab.AddComponent<PackedSprite>(); return item.MaskPrefab; });

            HomeStatesBarController bar = Controls(Add<HomeStatesBarController>(Child(root, "StatesBar"), null), null);
            bar._buyScButton.Text = bar._buyHcButton.Text = "+";
            PlayerSimple player = Add<PlayerSimple>(Child(root, "PlayerSimple"), null);
            player._equipAnchors = new[] { Child(player.gameObject, "weapon").transform, Child(player.gameObject, "armor").transform };

            // Buttons that call HomeUIController, which is made last so that it starts after the screens.
            List<UIControl> toHome = new List<UIControl>();
            Dictionary<string, UIPanelBase> panels = new Dictionary<string, UIPanelBase>();
            GameObject menu = (panels["_homePanel"] = Panel(root, "Home")).gameObject;
            string[] entries = { "Inventory", "DoGoToInventory", "Store", "DoGoToStore", "Blacksmith", "GoToBlackSmith", "Play", "GoToStageSelect",
                "Skills", "GoToSkills", "Options", "GoToOptions", "Multiplayer", "GoToLobby" };
            for (int i = 0; i < entries.Length; i += 2) toHome.Add(On(Make<UIButton>(menu, entries[i]), entries[i], null, entries[i + 1]));

            InventoryController inventory = Add<InventoryController>(Child(root, "Inventory"), null);
            GameObject inventoryPanel = (panels["_inventoryPanel"] = Panel(inventory.gameObject, "panel")).gameObject;
            Controls(inventory, inventoryPanel)._itemCardPrefab = Card<ItemCardBoxController>("ItemCard", "OnTap");
            On(inventory._upgradeButton, "Upgrade", inventory, "Upgrade");
            UIPanelTab storeTab = On(Make<UIPanelTab>(inventoryPanel, "Store"), "Store", null, "DoGoToStore");
            toHome.Add(storeTab);

            StoreUIController store = Add<StoreUIController>(Child(root, "Store"), null);
            GameObject storePanel = (panels["_storePanel"] = Panel(store.gameObject, "panel")).gameObject;
            Controls(store, storePanel)._storeCardPrefab = Card<StoreCardBoxController>("StoreCard", "OnSelect");
            On(store._scTab, "Coins", store, "GoToSc");
            On(store._hcTab, "Credits", store, "GoToHc");

            DeconstructUIController deconstruct = Add<DeconstructUIController>((panels["_blackSmithPanel"] = Panel(root, "BlackSmith")).gameObject, "DeconstructUIController.json");
            On(Controls(deconstruct, deconstruct.gameObject)._deconstructButton, "Deconstruct", deconstruct, "Deconstruct");

            panels["_stageSelectPanel"] = Panel(root, "StageSelect");
            panels["_lobbyPanel"] = Lobby(root);
            foreach (UIPanelBase panel in panels.Values)
                if (panel != panels["_homePanel"]) toHome.Add(On(Make<UIButton>(panel.gameObject, "Back"), "Back", null, "GoToHome"));
            panels["_roomPanel"] = Room(root);
            List<UIButton> towers = new List<UIButton>();
            foreach (TowerData tower in GameData.Load<TowerDataBase>("towers.json")._dataTable)
            {
                towers.Add(On(Make<UIButton>(panels["_stageSelectPanel"].gameObject, tower._towerId), LanguageTextManager.GetString(tower._towerName), null, null));
                towers[towers.Count - 1].Data = tower._towerId;
            }
            panels["_levelSelectPanel"] = LevelSelect(root);
            panels["_equipmentUpgradePanel"] = EquipmentUpgrade(root);
            panels["_equipmentUpgradeSuccessPanel"] = EquipmentUpgradeSuccess(root);
            panels["_skillsPanel"] = Skills(root);
            panels["_optionsPanel"] = Options(root);
            EquipCheat cheat = Controls(Add<EquipCheat>(Child(root, "EquipCheat"), null), null);
            cheat._left.Text = "Left";
            cheat._right.Text = "Right";
            cheat._equip.Text = "Equip";

            ItemDetailController detail = Add<ItemDetailController>(Child(root, "ItemDetail"), "ItemDetailController.json");
            detail._panel = Panel(detail.gameObject, "_panel");
            Controls(detail, detail._panel.gameObject);
            On(Make<UIButton>(detail._panel.gameObject, "exit"), "", detail, "Hide");
            ItemPackDetailController pack = Add<ItemPackDetailController>(Child(root, "PackDetail"), null);
            pack._panel = Panel(pack.gameObject, "_panel");
            Controls(pack, pack._panel.gameObject);
            On(Make<UIButton>(pack._panel.gameObject, "exit"), "", pack, "Hide");
            detail._panel.gameObject.SetActive(false);
            pack._panel.gameObject.SetActive(false);

            HomeUIController ui = Add<HomeUIController>(root, null);
            foreach (KeyValuePair<string, UIPanelBase> panel in panels) typeof(HomeUIController).GetField(panel.Key).SetValue(ui, panel.Value);
            foreach (UIControl control in toHome) control.scriptWithMethodToInvoke = ui;
            ui._storeTab = storeTab;
            ui._storeBack = storePanel.transform.Find("Back").GetComponent<UIButton>();
            ui._towerButtons = towers.ToArray();
            foreach (UIButton tower in towers) tower.AddInputDelegate(ui.OnTowerSelectButtonInput);
            deconstruct._homeUIController = ui;
        }

        /// <summary>The floor select: a button for each floor, the recommended weapon's card and the potions to buy.</summary>
        static UIPanelBase LevelSelect(GameObject root)
        {
            LevelSelectController level = Add<LevelSelectController>(Child(root, "LevelSelect"), null);
            level._panel = (UIPanel)Panel(level.gameObject, "panel");
            level._flashEffect = Make<ParticleSystem>(level._panel.gameObject, "_flashEffect");
            Controls(level, level._panel.gameObject)._backButton.Text = "Back";
            return level._panel;
        }

        /// <summary>The upgrade of the selected item: its card, the element card, the costs and the success rate.</summary>
        static UIPanelBase EquipmentUpgrade(GameObject root)
        {
            EquipmentUpgradeController upgrade = Add<EquipmentUpgradeController>(Child(root, "EquipmentUpgrade"), "EquipmentUpgradeController.json");
            GameObject panel = Panel(upgrade.gameObject, "panel").gameObject;
            upgrade._itemPanel = (UIPanel)Panel(panel, "_itemPanel");
            upgrade._elementPanel = (UIPanel)Panel(panel, "_elementPanel");
            upgrade._flashEffect = Make<ParticleSystem>(panel, "_flashEffect");
            Controls(upgrade, panel)._backButton.Text = "Back";
            return panel.GetComponent<UIPanelBase>();
        }

        /// <summary>The upgrade's result: the new and old values, the forge text and the success or failure pop.</summary>
        static UIPanelBase EquipmentUpgradeSuccess(GameObject root)
        {
            EquipmentUpgradeSuccessUIController success = Add<EquipmentUpgradeSuccessUIController>(Child(root, "EquipmentUpgradeSuccess"), null);
            GameObject panel = Panel(success.gameObject, "panel").gameObject;
            success._SuccessFailPopPrefab = Engine.Prefab(() =>
            {
                GameObject pop = new GameObject("SuccessFailPop");
                Controls(pop.AddComponent<TextPopController>(), pop);
                return pop;
            });
            Controls(success, panel);
            return panel.GetComponent<UIPanelBase>();
        }

        /// <summary>The skill screen: a tab for each skill and four nodes in each of its three routes.</summary>
        static UIPanelBase Skills(GameObject root)
        {
            SkillUpgradeController skills = Add<SkillUpgradeController>(Child(root, "Skills"), "SkillUpgradeController.json");
            GameObject panel = Panel(skills.gameObject, "panel").gameObject;
            skills._descPanel = (UIPanel)Panel(panel, "_descPanel");
            skills._upgradeDescription = Text(skills._descPanel.gameObject, "_upgradeDescription");
            skills._animationInputBlocker = Make<BoxCollider>(panel, "_animationInputBlocker");
            skills._itemDamageControllers = SkillNodes(panel, "_itemDamageControllers");
            skills._itemRageControllers = SkillNodes(panel, "_itemRageControllers");
            skills._itemSpecialControllers = SkillNodes(panel, "_itemSpecialControllers");
            Controls(skills, panel)._backButton.Text = "Back";
            return panel.GetComponent<UIPanelBase>();
        }

        static SkillUpgradeItemController[] SkillNodes(GameObject panel, string name)
        {
            SkillUpgradeItemController[] nodes = new SkillUpgradeItemController[4];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = Add<SkillUpgradeItemController>(Child(panel, name + i), "SkillUpgradeItemController.json");
                nodes[i]._upgradeFlashEffect = Make<ParticleSystem>(nodes[i].gameObject, "_upgradeFlashEffect");
                Controls(nodes[i], null);
            }
            return nodes;
        }

        /// <summary>
        /// The options: the sound, server and about tabs, the music and sound toggles, a toggle for
        /// each server region and the about text on its card in the scrolling list.
        /// </summary>
        static UIPanelBase Options(GameObject root)
        {
            OptionsController options = Add<OptionsController>(Child(root, "Options"), null);
            GameObject panel = Panel(options.gameObject, "panel").gameObject;
            options._itemCardPrefab = Child(panel, "_itemCardPrefab");
            options._aboutText = Text(options._itemCardPrefab, "_aboutText");
            ServerCfgController server = Add<ServerCfgController>(Child(panel, "Server"), null);
            server._title = Text(server.gameObject, "_title");
            server._message = Text(server.gameObject, "_message");
            Make<UIScrollList>(server.gameObject, "list");
            server._serverBtnPrefab = Engine.Prefab(() =>
            {
                GameObject button = new GameObject("ServerButton");
                button.AddComponent<UIStateToggleBtn>();
                return button;
            });
            Controls(options, panel)._backButton.Text = "Back";
            return panel.GetComponent<UIPanelBase>();
        }

        /// <summary>
        /// The lobby: the no-room message, the room list with its card prefab, and the button that
        /// makes a room (its Back goes home).
        /// </summary>
        static UIPanelBase Lobby(GameObject root)
        {
            UIPanelBase panel = Panel(root, "Lobby");
            LobbyController lobby = Controls(panel.gameObject.AddComponent<LobbyController>(), null);
            GameObject list = Child(panel.gameObject, "_roomList");
            list.AddComponent<UIPageScrollList>();
            lobby._roomCardList = list.AddComponent<RoomCardListController>();
            lobby._roomCardList._roomCardBoxPrefab = Engine.Prefab(() =>
            {
                GameObject card = new GameObject("RoomCard");
                card.AddComponent<UIListItemContainer>();
                RoomCardBoxController box = Controls(card.AddComponent<RoomCardBoxController>(), null);
                On(box._joinButton, "", box, "OnJoin");
                return card;
            });
            On(Make<UIButton>(panel.gameObject, "Create"), "Create", lobby, "CreateRoom");
            return panel;
        }

        /// <summary>
        /// The room: its name, level and stage, a card for each of its two players, the start button
        /// and Back, which leaves the room for the lobby.
        /// </summary>
        static UIPanelBase Room(GameObject root)
        {
            UIPanelBase panel = Panel(root, "Room");
            RoomController room = panel.gameObject.AddComponent<RoomController>();
            room._startButton = On(Make<UIButton>(panel.gameObject, "_startButton"), "", room, "StartLevel").gameObject;
            room._startButtonText = Text(room._startButton, "_startButtonText");
            Controls(room, null);
            PlayerCardListController players = room._playerListController = Make<PlayerCardListController>(panel.gameObject, "_playerList");
            players._playerlist = new List<GameObject>();
            for (int i = 0; i < 2; i++)
                players._playerlist.Add(Controls(Make<PlayerCardBoxController>(players.gameObject, "card" + i), null).gameObject);
            On(Make<UIButton>(panel.gameObject, "Back"), "Back", room, "BackToLobby");
            return panel;
        }

        static UIPanelBase Panel(GameObject parent, string name) { return Make<UIPanel>(parent, name); }

        static T Make<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

        static T On<T>(T control, string text, MonoBehaviour target, string method) where T : UIControl
        {
            control.Text = text;
            control.scriptWithMethodToInvoke = target;
            control.methodToInvoke = method;
            return control;
        }

        /// <summary>A list card: its controller with its data, its parts, and a tap on the card that calls tapMethod.</summary>
        static GameObject Card<T>(string name, string tapMethod) where T : MonoBehaviour
        {
            return Engine.Prefab(() =>
            {
                GameObject card = new GameObject(name);
                On(card.AddComponent<UIButton>(), "", Controls(Add<T>(card, name + "BoxController.json"), card), tapMethod);
                return card;
            });
        }

        /// <summary>
        /// Gives each unset UI field of component (texts, sprites, buttons, tabs, lists, anchors and
        /// animations) a child of parent named after the field (five, numbered, for an array).
        /// </summary>
        static T Controls<T>(T component, GameObject parent) where T : Component
        {
            if (parent == null) parent = component.gameObject;
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                bool many = field.FieldType.IsArray;
                Type type = many ? field.FieldType.GetElementType() : field.FieldType;
                if (field.GetValue(component) != null || !(type == typeof(Transform) || type == typeof(Animation) || type == typeof(SpriteText)
                    || type == typeof(UIScrollList) || typeof(SpriteBase).IsAssignableFrom(type))) continue;
                Array parts = Array.CreateInstance(type, many ? 5 : 1);
                for (int i = 0; i < parts.Length; i++)
                {
                    GameObject part = Child(parent, many ? field.Name + i : field.Name);
                    parts.SetValue(type == typeof(Transform) ? part.transform : part.AddComponent(type), i);
                }
                field.SetValue(component, many ? parts : parts.GetValue(0));
            }
            return component;
        }

        /// <summary>
        /// The fight: its controller with the player and a prefab of each enemy kind, the camera
        /// following the player, the buttons and the joystick, the combo counter, the critical
        /// badge and the hit effects.
        /// </summary>
        static void BuildCombat()
        {
            GameObject root = new GameObject("combatScene");
            CombatController combat = root.AddComponent<CombatController>();
            combat.Player = Actor<PlayerWarrior>(Child(root, "Player"), "Player.json", "PlayerAttack.json", "Weapon.json", "Armor.json");
            combat.Player.tag = "Player";
            List<Enemy> enemies = new List<Enemy>();
            foreach (EnemyData data in GameData.Load<EnemyDataBase>("enemies.json")._dataTable)
            {
                EnemyData each = data;
                GameObject prefab = Engine.Prefab(() => EnemyPrefab(each));
                enemies.Add(new Enemy { _id = data._id, _prefab = prefab });
            }
            combat.EnemyManager._enemies = enemies.ToArray();
            CameraRig(root, combat.Player.transform.Find("CameraTarget"));

            GameObject hud = Child(root, "HUD");
            ButtonInput buttons = hud.AddComponent<ButtonInput>();
            buttons._hubPrefab = Engine.Prefab(HubButtons);
            buttons._button7 = Button(hud, "PauseButton", "Pause");
            buttons._particle = ParticlePrefab("button_hint");
            combat._buttonInput = buttons;
            combat._hud = PlayerHud(hud);
            PlayerSkills(combat, hud);
            GameObject pad = Child(root, "Joystick");
            pad.AddComponent<PackedSprite>();
            combat._joyStick = pad.AddComponent<Joystick>();

            Add<ComboCounter>(root, "ComboCounter.json");
            GameObject badge = Child(root, "CriticalBar");
            Add<EZCriticalBar>(badge, "CriticalBar.json")._criticalPanel = Child(badge, "panel").AddComponent<PackedSprite>();
            badge.GetComponentInChildren<PackedSprite>().Hide(true);
            CommonHitEffect hits = Child(root, "HitEffect").AddComponent<CommonHitEffect>();
            GameObject[] sparks = { ParticlePrefab("hit_spark"), ParticlePrefab("hit_spark_critical"), ParticlePrefab("hit_spark_mechanism") };
            hits._physicalHitEffect = hits._fireHitEffect = hits._iceHitEffect = hits._thunderHitEffect = hits._poisonHitEffect = sparks;
            LevelScreens(root, combat, buttons);

        }

        /// <summary>
        /// What a level adds to the fight: the player's pick-up box (the kind of object that
        /// collects loot), the bag button, the block lesson's arrow, the pause window and the combat bag, whose entries show
        /// the items' icons and masks as sprites.
        /// </summary>
        static void LevelScreens(GameObject root, CombatController combat, ButtonInput buttons)
        {
            GameObject pickup = Child(combat.Player, "pickup");
            BoxCollider box = pickup.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(1, 2, 1);
            pickup.AddComponent<IObjectEW>().ObjectType = EW_OBJECT_TYPE.OBJ_ACTION;
            On(Button(buttons.gameObject, "BagButton", "Bag"), "Bag", buttons, "OnReleaseInBagButton");
            buttons._blockArrow = Engine.Prefab(() => Sprite(new GameObject("BlockArrow")));

            combat._pauseWindow = Controls(Add<PauseWindow>(Child(root, "PauseWindow"), null), null);
            combat._pauseWindow.transform.position = new Vector3(0, 0, 10);

            CombatBag bag = Add<CombatBag>(Child(root, "CombatBag"), null);
            bag._box = Engine.Prefab(() => Sprite(new GameObject("box")));
            bag._resurgePanel = Engine.Prefab(() =>
            {
                GameObject panel = new GameObject("panel");
                panel.AddComponent<UIListItem>().width = 120;
                Child(panel, "Icon");
                return panel;
            });
            bag._bgColor1 = Engine.Prefab(() => Sprite(new GameObject("bgYellow")));
            bag._bgColor2 = Engine.Prefab(() => Sprite(new GameObject("bgBlue")));
            bag._bgColor3 = Engine.Prefab(() => Sprite(new GameObject("bgWhite")));
            bag._arrowUp = Engine.Prefab(() => Sprite(new GameObject("arrowUp")));
            bag._arrowDown = Engine.Prefab(() => Sprite(new GameObject("arrowDown")));
            bag._textNumber = Engine.Prefab(() => new GameObject("number").AddComponent<SpriteText>().gameObject);
            foreach (ItemData item in GameManager.Instance.ItemDatabase)
                foreach (GameObject art in new[] { item.PicPrefab, item.MaskPrefab })
                    if (art != null && art.GetComponent<PackedSprite>() == null)
                        Engine.Prefab(() => { art.AddComponent<PackedSprite>(); return art; });
            combat._combatBag = Controls(bag, null);
            bag.transform.position = new Vector3(0, 0, 10);
        }

        /// <summary>A piece of loot on the ground: its pick-up box.</summary>
        static GameObject LootPrefab()
        {
            GameObject go = new GameObject("loot");
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 0.5f, 0);
            box.isTrigger = true;
            go.AddComponent<LootObject>();
            return go;
        }

        /// <summary>
        /// A fighter on its ground: its body box, its model with the clips of clips.json, the nodes
        /// the code looks up (CameraTarget, attack_offset, head), its attack, a weapon whose hit
        /// box turns on in a swing, and its armour.
        /// </summary>
        static GameObject Actor<T>(GameObject go, string data, string attack, string weapon, string armor) where T : ActionController
        {
            go.layer = 2;
            BoxCollider body = go.AddComponent<BoxCollider>();
            body.center = new Vector3(0, 1, 0);
            body.size = new Vector3(1, 2, 1);
            go.AddComponent<PlaneCharController>();
            T actor = Add<T>(go, data);
            GameObject model = Child(go, "model");
            Animation animation = model.AddComponent<Animation>();
            foreach (KeyValuePair<string, float> clip in GameData.Load<Dictionary<string, float>>("clips.json"))
                animation.AddClip(new AnimationClip { name = clip.Key, length = clip.Value }, clip.Key);
            model.AddComponent<AnimationViewer>();
            actor._bodyRenders = new Renderer[] { model.AddComponent<MeshRenderer>() };
            actor._bodyRenders[0].sharedMaterial = new Material((Shader)null) { name = go.name + "_body" };
            Child(go, "CameraTarget").transform.localPosition = new Vector3(0, 1, 0);
            Child(go, "attack_offset").transform.localPosition = new Vector3(0, 1, 1);
            Child(go, "head").transform.localPosition = new Vector3(0, 2.2f, 0);
            Add<AttackBase>(Child(go, "attack"), attack);
            Weapon(go, "weapon", weapon, new Vector3(0, 1, 1), new Vector3(2, 2, 2));
            Add<Defender>(Child(go, "armor"), armor);
            return go;
        }

        /// <summary>A weapon whose hit box, the size given, turns on in a swing and reports what it touches.</summary>
        static void Weapon(GameObject parent, string name, string data, Vector3 center, Vector3 size)
        {
            Attacker attacker = Add<Attacker>(Child(parent, name), data);
            attacker._hitObject = Child(attacker.gameObject, "hit");
            BoxCollider hit = attacker._hitObject.AddComponent<BoxCollider>();
            hit.center = center;
            hit.size = size;
            hit.isTrigger = true;
            hit.enabled = false;
            attacker._hitObject.AddComponent<MessageReciever>().parent = attacker;
            attacker._skillFireTransform = attacker._defenceRecoilTransform = attacker.transform;
        }

        /// <summary>An enemy kind: a fighter with its AI, its path finder and, for an elite, the elite's weapon.</summary>
        static GameObject EnemyPrefab(EnemyData data)
        {
            bool elite = data._type.Contains("elite");
            GameObject go = Actor<ActionController>(new GameObject(data._id), "Enemy.json", "EnemyAttack.json", elite ? "EliteWeapon.json" : "EnemyWeapon.json", "EnemyArmor.json");
            Add<AI>(Child(go, "AI"), elite ? "EliteAI.json" : "EnemyAI.json");
            Add<LootTrigger>(go, "EnemyLoot.json")._lootPrefab = Engine.Prefab(LootPrefab);
            go.AddComponent<PathFind>();
            EnemySkills(go, data._id);
            return go;
        }

        /// <summary>
        /// The player's skills: the guard with its parry shots, the charge with its shots and its
        /// effects on the model, and the dash; the text of the rage a parry gives back.
        /// </summary>
        static void PlayerSkills(CombatController combat, GameObject hud)
        {
            GameObject player = combat.Player;
            ActionController actor = player.GetComponent<ActionController>();
            Transform port = FirePort(actor);
            WarriorDefense defense = Add<WarriorDefense>(Child(player, "defense"), "WarriorDefense.json");
            defense._owner = actor;
            defense._bulletArray = Bullets(player, "defense_bullets.json", port);
            defense._recoilEffect = ParticlePrefab("defense_recoil");
            defense._parryAttEffect = ParticlePrefab("defense_parry");
            defense._parryFail = ParticlePrefab("defense_fail");
            ChargeBase charge = Add<ChargeBase>(Child(player, "charge"), "ChargeBase.json");
            charge._owner = actor;
            charge._bulletArray = Bullets(player, "charge_bullets.json", port);
            player.transform.Find("model").gameObject.AddComponent<ParticleListArray>()._particleList = Array.ConvertAll(charge._chargingEffectNames,
                name => new ParticleList { _name = name, _particle = ParticlePrefab(name), _pos = player.transform, _followPlayer = true });
            Dash(player, "PlayerDash.json");
            combat._rageRecoverText = Text(hud, "RageRecover");
            combat._rageRecoverText.Hide(true);
        }

        /// <summary>
        /// The skills of the enemy kinds named in enemy_skills.json: an automatic guard, a dash
        /// with its splash weapon, shooting attacks with their shots, and the data of the attack.
        /// </summary>
        static void EnemySkills(GameObject go, string id)
        {
            JsonData kinds = GameData.Load<JsonData>("enemy_skills.json");
            if (!kinds.Keys.Contains(id)) return;
            JsonData kind = kinds[id];
            ActionController actor = go.GetComponent<ActionController>();
            if (kind.Keys.Contains("attack")) GameData.Fill(go.GetComponentInChildren<AttackBase>(), (string)kind["attack"]);
            if (kind.Keys.Contains("defense"))
            {
                AutoDefense defense = Add<AutoDefense>(Child(go, "defense"), (string)kind["defense"]);
                defense._owner = actor;
                defense._recoilEffect = ParticlePrefab("defense_recoil");
                defense._parryAttEffect = ParticlePrefab("defense_parry");
            }
            if (kind.Keys.Contains("dash")) Dash(go, (string)kind["dash"]);
            if (kind.Keys.Contains("splash"))
            {
                Weapon(go, "splash", (string)kind["splash"], new Vector3(0, 1, 0.5f), new Vector3(4, 2, 4));
            }
            if (kind.Keys.Contains("bullets"))
            {
                BulletArray bullets = Bullets(go, (string)kind["bullets"], FirePort(actor));
                foreach (JsonData attack in kind["attacks"])
                    Add<AttackBase>(Child(go, ((string)attack).Replace(".json", "")), (string)attack)._bulletArray = bullets;
            }
        }

        static void Dash(GameObject go, string data)
        {
            DashBase dash = Add<DashBase>(Child(go, "dash"), data);
            dash._owner = go.GetComponent<ActionController>();
            dash._thisTransform = go.transform;
        }

        /// <summary>Where a fighter's shots leave, in front of it, and where others' shots aim, its chest.</summary>
        static Transform FirePort(ActionController actor)
        {
            actor._bulletHitPoint = Child(actor.gameObject, "bullet_hit").transform;
            actor._bulletHitPoint.localPosition = new Vector3(0, 1, 0);
            Transform port = Child(actor.gameObject, "fire_port").transform;
            port.localPosition = new Vector3(0, 1, 1.2f);
            return port;
        }

        /// <summary>A fighter's shots from data: each shot's bullet built from its data file, leaving from port.</summary>
        static BulletArray Bullets(GameObject owner, string data, Transform port)
        {
            BulletArray bullets = Add<BulletArray>(Child(owner, data.Replace(".json", "")), data);
            foreach (BulletInfo info in bullets._bulletInfo)
            {
                info._bullet = BulletPrefab(info._bullet.name);
                info._firePort = new[] { port };
            }
            return bullets;
        }

        /// <summary>
        /// A bullet from data/NAME.json (its "$class" a BulletBase kind), one rigidbody: its hit box;
        /// unless it goes through, a box that ends it on touching anything; a web's area and clips.
        /// An emitter slides on the ground with a solid body; its small ending box sits between the
        /// shots it fires and its owner.
        /// </summary>
        static GameObject BulletPrefab(string name)
        {
            return Engine.Prefab(() =>
            {
                GameObject go = new GameObject(name);
                go.AddComponent<Rigidbody>();
                Type type = Type.GetType((string)GameData.Load<JsonData>(name + ".json")["$class"] + ", Game");
                BulletBase bullet = (BulletBase)go.AddComponent(type);
                GameData.Fill(bullet, name + ".json");
                if (bullet is BulletChain)
                {
                    BulletBox(go, new Vector3(0.5f, 0.5f, 0.5f)).isTrigger = false;
                    go.AddComponent<PlaneCharController>();
                    bullet._attackBox = go;
                    bullet._colliderBox = Child(go, "collider");
                    bullet._colliderBox.tag = "bt_emitter";
                    bullet._colliderBox.transform.localPosition = new Vector3(0, 0, -0.35f);
                    BulletBox(bullet._colliderBox, new Vector3(0.1f, 0.1f, 0.1f));
                    bullet._colliderBox.AddComponent<DestroyOnCollison>()._target = bullet;
                    return go;
                }
                bullet._attackBox = Child(go, "attack");
                BulletBox(bullet._attackBox, new Vector3(0.5f, 0.5f, 0.5f));
                bullet._attackBox.AddComponent<MessageReciever>()._bParent = bullet;
                if (!bullet._canPenetrate)
                {
                    bullet._colliderBox = Child(go, "collider");
                    bullet._colliderBox.layer = EW_CONST.LAYER_NONE;
                    BulletBox(bullet._colliderBox, new Vector3(0.5f, 0.5f, 0.5f));
                    bullet._colliderBox.AddComponent<DestroyOnCollison>()._target = bullet;
                }
                BulletWeb web = bullet as BulletWeb;
                if (web != null)
                {
                    web._effectBox = Child(go, "effect");
                    BulletBox(web._effectBox, new Vector3(1.5f, 1, 1.5f));
                    web._effectBox.AddComponent<MessageReciever>()._bParent = web;
                    Animation clips = go.AddComponent<Animation>();
                    foreach (BulletStateInfo state in web._bulletStateInfo) clips.AddClip(new AnimationClip { name = state._aniName }, state._aniName);
                    web._aniViewSimple = go.AddComponent<AnimationViewerSimple>();
                }
                return go;
            });
        }

        static BoxCollider BulletBox(GameObject go, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            return box;
        }

        /// <summary>The HUD's timer, level, flashes and currency panels with the status bar, and the player's bars and head.</summary>
        static HUD PlayerHud(GameObject parent)
        {
            GameObject panel = Child(parent, "Panel");
            // The player's bars wake before the HUD, which shows them in its Awake.
            GameObject player = Child(panel, "player1");
            HUD_PLAYER_INFO info = player.AddComponent<HUD_PLAYER_INFO>();
            info._hpBarCenter = Sprite(Child(player, "hpCenter")).GetComponent<PackedSprite>();
            info._hpBarUp = Sprite(Child(player, "hpUp")).GetComponent<PackedSprite>();
            info._energyBarCenter = Sprite(Child(player, "energyCenter")).GetComponent<PackedSprite>();
            info._energyBarUp = Sprite(Child(player, "energyUp")).GetComponent<PackedSprite>();
            info._headIcon = Sprite(Child(player, "head")).GetComponent<PackedSprite>();
            info._headIcon.gameObject.AddComponent<MeshRenderer>();
            info._headIconDeath = Sprite(Child(player, "headDeath")).GetComponent<PackedSprite>();
            info._headIconDeath.gameObject.AddComponent<MeshRenderer>();
            info._nickName = Text(player, "nickName");
            info._nickName.gameObject.AddComponent<MeshRenderer>();
            info._level = Text(player, "level");
            HUD hud = panel.AddComponent<HUD>();
            hud.playersHudInfo[0] = info;
            hud._time = Text(panel, "time");
            hud._level = Text(panel, "level");
            hud._timerBackground = Sprite(Child(panel, "timerBackground")).GetComponent<PackedSprite>();
            hud._xpPercent = Sprite(Child(panel, "xp")).GetComponent<PackedSprite>();
            hud._headRed = Sprite(Child(panel, "headRed")).GetComponent<PackedSprite>();
            hud._frameRed = Sprite(Child(panel, "frameRed")).GetComponent<PackedSprite>();
            hud._energyFull = Sprite(Child(panel, "energyFull")).GetComponent<PackedSprite>();
            hud._sc = Child(panel, "sc");
            hud._hc = Child(panel, "hc");
            HomeStatesBarController bar = Child(panel, "StatesBar").AddComponent<HomeStatesBarController>();
            bar._textScCount = Text(hud._sc, "_textScCount");
            bar._buyScButton = Button(hud._sc, "_buyScButton", "+");
            bar._textElementCount = Text(hud._hc, "_textElementCount");
            bar._buyHcButton = Button(hud._hc, "_buyHcButton", "+");
            return hud;
        }

        /// <summary>The attack, skill, potion and rage buttons that ButtonInput finds by name.</summary>
        static GameObject HubButtons()
        {
            GameObject hub = new GameObject("Buttons");
            Button(hub, "AttackButton", "Attack");
            Button(hub, "Skill1Button", "Skill 1");
            foreach (string skill in new[] { "Skill2Button", "Skill3Button" })
            {
                GameObject button = Button(hub, skill, skill == "Skill2Button" ? "Skill 2" : "Skill 3").gameObject;
                Text(button, "CD_Text");
                Sprite(Child(button, "mask")).AddComponent<MeshRenderer>();
            }
            foreach (string potion in new[] { "potionButton", "manaButton" })
            {
                GameObject button = Button(hub, potion, null).gameObject;
                Sprite(Child(button, "hcIcon"));
                Text(button, "countText");
            }
            return hub;
        }

        static UIButton Button(GameObject parent, string name, string label)
        {
            UIButton button = Child(parent, name).AddComponent<UIButton>();
            button.Text = label ?? "";
            return button;
        }

        static GameObject Sprite(GameObject go)
        {
            go.AddComponent<PackedSprite>().SetSize(100, 10);
            return go;
        }

        /// <summary>A blank particle effect that plays for a second.</summary>
        static GameObject ParticlePrefab(string name)
        {
            return Engine.Prefab(() =>
            {
                GameObject go = new GameObject(name);
                ParticlePlayer player = go.AddComponent<ParticlePlayer>();
                player._systemParticles = new[] { go.AddComponent<ParticleSystem>() };
                player._customParticles = new Animation[0];
                return go;
            });
        }

        static GameObject BloodBar(string name)
        {
            GameObject go = new GameObject(name);
            EZBloodBar bar = go.AddComponent<EZBloodBar>();
            bar._down = Sprite(Child(go, "down")).GetComponent<PackedSprite>();
            bar._center = Sprite(Child(go, "center")).GetComponent<PackedSprite>();
            bar._up = Sprite(Child(go, "up")).GetComponent<PackedSprite>();
            return go;
        }

        static GameObject MonsterNameLabel()
        {
            GameObject go = new GameObject("MonsterName");
            go.AddComponent<MonsterName>()._name = Text(go, "name");
            return go;
        }

        /// <summary>
        /// A map of a level, loaded before the combat scene, from its JSON (data/MAPID.json): the
        /// ground (a CollisionTile, tagged "ground"), the scene settings with its music, the
        /// player's start point, the waypoints, and each trigger with its spawn points, each named
        /// after the enemy id it spawns.
        /// </summary>
        static void BuildMap(MapData map)
        {
            GameObject root = new GameObject(map._sceneId);
            JsonData layout = GameData.Load<JsonData>(map._mapId + ".json");
            GameObject ground = Child(root, "ground");
            ground.tag = "ground";
            ground.layer = 2;
            ground.transform.position = Vec(layout["ground"]["center"]);
            ground.AddComponent<BoxCollider>().size = Vec(layout["ground"]["size"]);
            ground.AddComponent<CollisionTile>();

            SceneSettings settings = Child(root, "SceneSettings").AddComponent<SceneSettings>();
            settings._bgMusicName = (string)layout["music"];
            settings._projectCamNode = Child(root, "ProjectCamNode").transform;
            settings._projectCamera = settings._projectCamNode.gameObject.AddComponent<Camera>();
            settings._projectCamera.enabled = false;

            Child(root, "player_start").transform.position = Vec(layout["start"]);
            GameObject waypoints = Child(root, "waypoints");
            waypoints.AddComponent<WayPoint>();
            for (int i = 0; i < layout["waypoints"].Count; i++)
                Child(waypoints, "waypoint" + i).transform.localPosition = Vec(layout["waypoints"][i]);

            for (int i = 0; i < layout["triggers"].Count; i++)
            {
                JsonData each = layout["triggers"][i];
                GameObject go = Child(root, "trigger" + i);
                go.transform.position = Vec(each["center"]);
                go.AddComponent<BoxCollider>().size = Vec(each["size"]);
                Trigger trigger = go.AddComponent<Trigger>();
                trigger.Type = (Trigger.TYPE)System.Enum.Parse(typeof(Trigger.TYPE), (string)each["type"]);
                trigger._triggerId = (int)each["id"];
                GameObject points = Child(go, "spawn");
                points.AddComponent<ShowPointPos>();
                foreach (JsonData spawn in each["spawns"])
                    Child(points, (string)spawn["enemy"]).transform.position = Vec(spawn["at"]);
            }
            LevelParts(root, layout);
        }

        /// <summary>
        /// A map's level parts: under a trigger its doors (a door mesh across the ground and its open clip) and its
        /// mechanism (a trap or heal spot with its timer AI, or a breakable with its loot, whose
        /// weapon reaches the trigger's box with the map's damage), and the music zones.
        /// </summary>
        static void LevelParts(GameObject root, JsonData layout)
        {
            for (int i = 0; i < layout["triggers"].Count; i++)
            {
                JsonData each = layout["triggers"][i];
                GameObject trigger = root.transform.Find("trigger" + i).gameObject;
                if (each.Keys.Contains("doors"))
                    foreach (JsonData at in each["doors"])
                    {
                        MechanismSimple door = Child(trigger, "door").AddComponent<MechanismSimple>();
                        door._normalModel = Child(door.gameObject, "model");
                        Child(door._normalModel, "doorMesh").AddComponent<BoxCollider>().size = new Vector3(Num(layout["ground"]["size"][0]), 3, 1);
                        door.transform.position = Vec(at);
                        door.anim = Clips(door.gameObject.AddComponent<Animation>(), "open");
                    }
                if (!each.Keys.Contains("mechanism")) continue;
                JsonData part = each["mechanism"];
                GameObject go = Actor<Mechanism>(Child(trigger, "mechanism"), "Mechanism.json", "EnemyAttack.json", "EnemyWeapon.json", "EnemyArmor.json");
                go.transform.position = Vec(part["at"]);
                Mechanism mechanism = go.GetComponent<Mechanism>();
                mechanism.MType = (Mechanism.MechanismType)Enum.Parse(typeof(Mechanism.MechanismType), (string)part["kind"]);
                BoxCollider reach = go.transform.Find("weapon/hit").GetComponent<BoxCollider>();
                reach.center = new Vector3(0, 1, 0);
                reach.size = Vec(each["size"]);
                if (part.Keys.Contains("type")) mechanism._type = (string)part["type"];
                if (part.Keys.Contains("loot")) Add<LootTrigger>(go, (string)part["loot"])._lootPrefab = Engine.Prefab(LootPrefab);
                if ((string)each["type"] != "MECHANISM_DESTROYABLE")
                {
                    go.GetComponent<BoxCollider>().enabled = false;
                    Add<MechanismAI>(Child(go, "AI"), null);
                }
                EquipAttList damage = ScriptableObject.CreateInstance<EquipAttList>();
                damage._equipAttributes = new[] { new EquipAttributes { HitParames = EW_HIT_PARAMS.PHYSICAL_DAMAGE, HitValues = (int)part["damage"] } };
                trigger.GetComponent<Trigger>().AttributeListOverride = damage;
            }
            if (!layout.Keys.Contains("sounds")) return;
            for (int i = 0; i < layout["sounds"].Count; i++)
            {
                JsonData each = layout["sounds"][i];
                GameObject zone = Child(root, "sound" + i);
                zone.transform.position = Vec(each["center"]);
                BoxCollider box = zone.AddComponent<BoxCollider>();
                box.size = Vec(each["size"]);
                box.isTrigger = true;
                zone.AddComponent<SoundTrigger>()._clipName = (string)each["clip"];
            }
        }

        static Vector3 Vec(JsonData xyz)
        {
            return new Vector3(Num(xyz[0]), Num(xyz[1]), Num(xyz[2]));
        }

        static float Num(JsonData n)
        {
            return n.IsDouble ? (float)(double)n : (int)n;
        }
    
        /// <summary>The editor's cloud save test scene: the test screen, and a button that runs its check.</summary>
        static void BuildTestICloud()
        {
            GameObject root = new GameObject("TestICloud");
            TestICloudScript screen = root.AddComponent<TestICloudScript>();
            UIButton check = Child(root, "Check").AddComponent<UIButton>();
            check.Text = "Check iCloud";
            check.scriptWithMethodToInvoke = screen;
            check.methodToInvoke = "CheckICloud";
        }

        /// <summary>
        /// The editor's skill camera preview: the game's settings (its GameManager woken, not started),
        /// the scene's light settings, a target, the camera rig and the name of the skill camera to preview.
        /// </summary>
        static void BuildSkillCameraEditor()
        {
            GameObject root = new GameObject("SkillCameraEditor");
            GameManager gameManager = Add<GameManager>(Child(root, "GameManager"), "GameManager.json");
            gameManager._sceneManager = Add<SceneManager>(gameManager.gameObject, null);
            gameManager.enabled = false;
            SceneSettings settings = Child(root, "SceneSettings").AddComponent<SceneSettings>();
            settings._projectCamNode = Child(root, "ProjectCamNode").transform;
            settings._projectCamera = settings._projectCamNode.gameObject.AddComponent<Camera>();
            settings._projectCamera.enabled = false;
            GameObject target = Child(root, "Target");
            target.transform.position = new Vector3(0, 1, 0);
            Add<SkillCameraEditorScene>(root, "SkillCameraEditor.json").Controller = CameraRig(root, target.transform);
        }

        /// <summary>
        /// The main camera's rig: a CameraController with its skill cameras and shakes, the default
        /// feature camera following target, the effect node and the camera with its shake clips.
        /// </summary>
        static CameraController CameraRig(GameObject parent, Transform target)
        {
            GameObject rig = Child(parent, "CameraRig");
            CameraController controller = Add<CameraController>(rig, "CameraController.json");
            FeatureCamera feature = Add<FeatureCamera>(rig, "FeatureCamera.json");
            feature.Target = target;
            controller.DefaultCamera = feature;
            Clips(Child(rig, "cameraeffect").AddComponent<Animation>(), "shake3_loop");
            GameObject eye = Child(rig, "MainCamera");
            eye.tag = "MainCamera";
            eye.AddComponent<Camera>();
            Animation shakes = Clips(eye.AddComponent<Animation>(), "idle");
            foreach (SkillCamera camera in controller.skillCamera._skillCameraList)
                if (!string.IsNullOrEmpty(camera._shakeEffect) && shakes.GetClip(camera._shakeEffect) == null) Clips(shakes, camera._shakeEffect);
            return controller;
        }

        /// <summary>Animation clips are art: a blank clip of each name, the first one the default.</summary>
        static Animation Clips(Animation animation, params string[] names)
        {
            foreach (string name in names) animation.AddClip(new AnimationClip { name = name }, name);
            return animation;
        }
    }
}
