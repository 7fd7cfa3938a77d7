// The scene builders: in place of the engine's scene files, each creates in code the objects,
// names and references that the game's code looks up, with inspector data from data/.
using System.Collections.Generic;
using Host;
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

        /// <summary>The fight: its controller, the player, the camera and the HUD.</summary>
        static void BuildCombat()
        {
            new GameObject("combatScene");
        }

        /// <summary>A map of a level, loaded beside the combat scene.</summary>
        static void BuildMap(MapData map)
        {
            new GameObject(map._sceneId);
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
