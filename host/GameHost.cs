// The start: plays the engine host's part. It builds the boot scene, registers the scene builders
// that stand in for scene files, steps frames of 1/30 s and reads commands, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class GameHost
    {
        /// <summary>The folder data/ that ships with the game, found upward from here or from the program.</summary>
        public static string DataDir
        {
            get
            {
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "data")) && Directory.Exists(Path.Combine(d.FullName, "host")))
                            return Path.Combine(d.FullName, "data");
                throw new DirectoryNotFoundException("data/ not found");
            }
        }

        /// <summary>A fresh engine with the scene builders registered and the named scene (the boot scene by default) built.</summary>
        public static void Boot(string scene = Scenes.Boot)
        {
            Engine.Reset();
            // The project's layer matrix: the weapon layers, where bullets' boxes are, never touch each other.
            for (int a = EW_CONST.LAYER_PLAYER_WEAPON; a <= EW_CONST.LAYER_NONE; a++)
                for (int b = a; b <= EW_CONST.LAYER_NONE; b++) Physics.IgnoreLayerCollision(a, b);
            GameData.Reset();
            Application.streamingAssetsPath = Path.Combine(DataDir, "StreamingAssets");
            Scenes.Register();
            Engine.LoadScene(scene, false);
        }

        /// <summary>Runs one command; false once the game should end.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "frames":
                    Engine.Frames(int.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "key":
                    string[] key = rest.Split(' ');
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), key[0], true), key[1] == "down");
                    break;
                case "axis":
                    string[] axis = rest.Split(' ');
                    Input.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                    break;
                case "gui":
                    GUILayout.Pressed = rest;
                    Engine.Step();
                    break;
                case "tap":
                    GameObject target = Find(rest);
                    UIControl control = target == null ? null : target.GetComponent<UIControl>();
                    if (control == null) output.WriteLine("no control at " + rest);
                    else control.Tap();
                    break;
                case "pause":
                    Engine.SendToAll("OnApplicationPause", bool.Parse(rest), true);
                    break;
                case "show":
                    Show(output);
                    break;
                case "quit":
                    Quit();
                    return false;
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }
            return !Engine.QuitRequested;
        }

        /// <summary>
        /// Prints each shown text (SpriteText, and the label of each button, toggle and tab) with its object path,
        /// then the main camera, each active character, each shown GUIText and each clip that plays.
        /// </summary>
        static void Show(TextWriter output)
        {
            Camera ui = UIManager.mainCamera;
            foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
            {
                // A screen moved behind the UI camera (as the pause window and the bag hide) is not seen.
                if (ui != null && Vector3.Dot(b.transform.position - ui.transform.position, ui.transform.forward) < 0) continue;
                SpriteText text = b as SpriteText;
                UIControl control = b as UIControl;
                string shown = text != null && !text.IsHidden() ? text.Text : control != null && !control.IsHidden() ? control.Text : null;
                if (!string.IsNullOrEmpty(shown)) output.WriteLine(PathOf(b.transform) + ": " + shown.Replace("\n", "\\n"));
                UIProgressBar bar = b as UIProgressBar;
                if (bar != null && !bar.IsHidden()) output.WriteLine(PathOf(b.transform) + ": " + bar.Value.ToString("0.##", CultureInfo.InvariantCulture));
            }
            Camera main = Camera.main;
            if (main != null)
                output.WriteLine("camera: position " + main.transform.position + " rotation " + main.transform.eulerAngles + " fov " + main.fov.ToString("0.#", CultureInfo.InvariantCulture));
            foreach (ActionController actor in UnityEngine.Object.FindObjectsOfType(typeof(ActionController)))
                if (actor.enabled)
                    output.WriteLine("actor " + PathOf(actor.transform) + ": position " + actor.transform.position + " hp " + actor.HitPoint + " state " + (EW_STATE_LIST)actor.CurrentState);
            foreach (GUIText text in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)))
                if (text.enabled && !string.IsNullOrEmpty(text.text))
                    output.WriteLine(PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
                if (source.isPlaying && source.clip != null) output.WriteLine("playing: " + source.clip.name);
        }

        /// <summary>The object at PATH; NAME#N in PATH is the Nth shown object (from 1) of that name under its parent, where several share it.</summary>
        static GameObject Find(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash < 0) return GameObject.Find(path);
            int end = path.IndexOf('/', hash) < 0 ? path.Length : path.IndexOf('/', hash);
            int n = int.Parse(path.Substring(hash + 1, end - hash - 1), CultureInfo.InvariantCulture);
            string rest = path.Substring(end);
            path = path.Substring(0, hash);
            GameObject parent = Find(path.Substring(0, Math.Max(path.LastIndexOf('/'), 0)));
            if (parent != null)
                foreach (Transform child in parent.transform)
                    if (child.name == path.Substring(path.LastIndexOf('/') + 1) && child.gameObject.activeInHierarchy && --n == 0)
                    {
                        Transform found = rest == "" ? child : child.Find(rest.Substring(1));
                        return found == null ? null : found.gameObject;
                    }
            return null;
        }

        /// <summary>The names from the root down to t, joined by '/'.</summary>
        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static void Quit()
        {
            Engine.Shutdown();
        }

        public static int Main(string[] args)
        {
            Scenes.Register();
            if (args.Length > 0 && !Scenes.Names.Contains(args[0]))
            {
                Console.Error.WriteLine("unknown scene " + args[0] + "; the scenes are: " + string.Join(", ", Scenes.Names));
                return 1;
            }
            string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
            if (seed != null) UnityEngine.Random.seed = int.Parse(seed, CultureInfo.InvariantCulture);
            Boot(args.Length > 0 ? args[0] : Scenes.Boot);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!Execute(line, Console.Out)) return 0;
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("bad command: " + line);
                }
            }
            while (!Engine.QuitRequested) Engine.Step();
            Quit();
            return 0;
        }
    }
}
