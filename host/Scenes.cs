// The scene builders: in place of the engine's scene files, each creates in code the objects,
// names and references that the game's code looks up, with inspector data from data/.
using Host;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public const string Boot = "Boot";

        public static void Register()
        {
            Engine.RegisterScene(Boot, BuildBoot);
            Engine.RegisterScene("WorldMap_first_playable", BuildWorldMap);
            Engine.RegisterScene("combatScene", BuildCombat);
            foreach (MapData map in GameData.Load<MapDataBase>("maps.json")._dataTable)
            {
                MapData each = map;
                Engine.RegisterScene(map._sceneId, () => BuildMap(each));
            }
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
            Add<AppManager>(root, "AppManager.json");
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
    }
}
