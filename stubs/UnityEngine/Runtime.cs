// Stand-in for the engine's runtime services: Time (frames of 1/30 s times timeScale), a seedable
// Random, Debug (to standard output), Application (levels through the host's scene builders,
// persistentDataPath = GAME_DATA_DIR), PlayerPrefs in a file, Screen, SystemInfo, settings,
// Resources, Social sign-in (refuses) and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 30f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Reset() { time = 0; deltaTime = 0; realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }

        /// <summary>
        /// Each call is one frame of a fixed 1/30 s times timeScale, and realtimeSinceStartup also
        /// moves by that fixed step, unlike Unity, where both follow the real clock.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameLength * timeScale;
            time += deltaTime;
            realtimeSinceStartup += FrameLength;
        }
    }

    public static class Random
    {
        static System.Random _rng = new System.Random();

        public static int seed { set { _rng = new System.Random(value); } }
        public static float value { get { return (float)_rng.NextDouble(); } }

        /// <summary>Integers: min included, max excluded (max itself when max is not above min).</summary>
        public static int Range(int min, int max) { return max > min ? min + _rng.Next(max - min) : min; }

        /// <summary>Floats: both ends included.</summary>
        public static float Range(float min, float max) { return min + (float)_rng.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "savedata" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>The files that ship with the game; the host points it at data/StreamingAssets.</summary>
        public static string streamingAssetsPath = "StreamingAssets";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = 30;
        /// <summary>
        /// Always true here, unlike Unity, which gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
        public static bool isLoadingLevel { get { return Engine.IsLoadingLevel; } }

        /// <summary>The level is built by the host's scene builder at the end of this frame.</summary>
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>
        /// Only logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null || _path != FilePath)
                {
                    _path = FilePath;
                    _values = new Dictionary<string, string>();
                    if (File.Exists(_path))
                        foreach (string line in File.ReadAllLines(_path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                }
                return _values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        internal static void Reset() { _values = null; }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        /// <summary>
        /// Parses the stored string, so a value saved with SetString reads back as an int, which
        /// Unity's typed PlayerPrefs does not do.
        /// </summary>
        public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>The device's OS: the environment variable DEVICE_OS, or an Android one.</summary>
        public static string operatingSystem;
        public static string graphicsDeviceName = "Stand-in GPU";
        public static int processorCount = Environment.ProcessorCount;
        public static string deviceModel = "stand-in";

        internal static void Reset() { operatingSystem = Environment.GetEnvironmentVariable("DEVICE_OS") ?? "Android OS 4.0.4"; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }

    public static class Resources
    {
        /// <summary>
        /// Does nothing here, where Unity unloads unused assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Social
    {
        static readonly LocalUser _user = new LocalUser();
        public static ISocialPlatform Active = new SocialPlatform();
        public static ILocalUser localUser { get { return _user; } }

        class SocialPlatform : ISocialPlatform { }

        /// <summary>No sign-in service here: authentication always fails.</summary>
        class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }
    }

    public interface ISocialPlatform { }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The type is not kept, so this attribute cannot make AddComponent add the required component
    /// the way Unity does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
}
