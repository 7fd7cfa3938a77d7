// The scene builders: in place of the engine's scene files, each creates in code the objects,
// names and references that the game's code looks up, with inspector data from data/.
using System.Collections.Generic;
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
        /// with the UI camera, the popup, the on-screen messages and the loading screens under it.
        /// </summary>
        static void BuildBoot()
        {
            GameObject root = new GameObject("GameManager");
            GameManager gameManager = Add<GameManager>(root, "GameManager.json");
            SceneManager sceneManager = Add<SceneManager>(root, null);
            gameManager._sceneManager = sceneManager;
            Add<TutorialManager>(root, "TutorialManager.json");
            Add<LanguageTextManager>(root, "LanguageTextManager.json");
            Add<SoundManager>(root, "SoundManager.json");
            Add<ConsoleManager>(root, null)._output = Child(root, "Console").AddComponent<GUIText>();
            Add<FlurryManager>(root, null);
            AppManager appManager = Add<AppManager>(root, "AppManager.json");
            Add<CraftManager>(root, "CraftManager.json");
            Add<PotionManager>(root, "PotionManager.json");
            Add<IAPManager>(root, "IAPManager.json");
            Add<MaterialManager>(root, null);
            Add<ParticleManager>(root, null);
            Add<GameObjectPool>(root, null);
            Add<PluginManager>(root, null);
            Add<NetworkManager>(root, null);
            Add<StateMessagePopupManager>(root, null);
            Add<ArrowManager>(root, null);
            Add<BloodBarManager>(root, null);
            Add<MonsterNameManager>(root, null);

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

        /// <summary>The world map: the home screens.</summary>
        static void BuildWorldMap()
        {
            new GameObject("WorldMap_first_playable");
        }

        /// <summary>
        /// The fight: its controller with the player and a prefab of each enemy kind, the camera
        /// following the player, the buttons and the joystick, the combo counter, the critical
        /// badge and the hit effects; the pooled arrow, health bars and name label go to their
        /// managers in the boot scene.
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
            GameObject pad = Child(root, "Joystick");
            pad.AddComponent<PackedSprite>();
            combat._joyStick = pad.AddComponent<Joystick>();

            Add<ComboCounter>(root, "ComboCounter.json");
            GameObject badge = Child(root, "CriticalBar");
            Add<EZCriticalBar>(badge, "CriticalBar.json")._criticalPanel = Child(badge, "panel").AddComponent<PackedSprite>();
            CommonHitEffect hits = Child(root, "HitEffect").AddComponent<CommonHitEffect>();
            GameObject[] sparks = { ParticlePrefab("hit_spark"), ParticlePrefab("hit_spark_critical"), ParticlePrefab("hit_spark_mechanism") };
            hits._physicalHitEffect = hits._fireHitEffect = hits._iceHitEffect = hits._thunderHitEffect = hits._poisonHitEffect = sparks;

            if (MaterialManager.Instance._shaderSets == null) MaterialManager.Instance._shaderSets = GameData.Load<EWShaderSet[]>("shader_sets.json");
            if (ArrowManager.Instance._arrowUp == null) ArrowManager.Instance._arrowUp = Engine.Prefab(() => Sprite(new GameObject("ArrowUp")).AddComponent<Arrow>().gameObject);
            if (BloodBarManager.Instance.bars == null) BloodBarManager.Instance.bars = new[] { Engine.Prefab(() => BloodBar("BloodBar")), Engine.Prefab(() => BloodBar("EliteBloodBar")) };
            if (MonsterNameManager.Instance._monsterName == null) MonsterNameManager.Instance._monsterName = Engine.Prefab(MonsterNameLabel);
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
            Attacker attacker = Add<Attacker>(Child(go, "weapon"), weapon);
            attacker._hitObject = Child(attacker.gameObject, "hit");
            BoxCollider hit = attacker._hitObject.AddComponent<BoxCollider>();
            hit.center = new Vector3(0, 1, 1);
            hit.size = new Vector3(2, 2, 2);
            hit.isTrigger = true;
            hit.enabled = false;
            attacker._hitObject.AddComponent<MessageReciever>().parent = attacker;
            attacker._skillFireTransform = attacker._defenceRecoilTransform = attacker.transform;
            Add<Defender>(Child(go, "armor"), armor);
            return go;
        }

        /// <summary>An enemy kind: a fighter with its AI, its path finder and, for an elite, the elite's weapon.</summary>
        static GameObject EnemyPrefab(EnemyData data)
        {
            bool elite = data._type.Contains("elite");
            GameObject go = Actor<ActionController>(new GameObject(data._id), "Enemy.json", "EnemyAttack.json", elite ? "EliteWeapon.json" : "EnemyWeapon.json", "EnemyArmor.json");
            Add<AI>(Child(go, "AI"), elite ? "EliteAI.json" : "EnemyAI.json");
            go.AddComponent<PathFind>();
            return go;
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
