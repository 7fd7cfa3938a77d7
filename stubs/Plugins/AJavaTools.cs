// Stand-in for the Android device-tools plugin (AJavaTools). The device's files folder is
// GAME_DATA_DIR; first launch and restore are read from marker files there; the build values come
// from this assembly. There is no backup service, no expansion file and no signed package here.
using System.IO;
using System.Reflection;
using UnityEngine;

public static class AJavaTools
{
    const string kLaunchedMarker = "launched.marker";
    const string kRestoredMarker = "restored.marker";

    static string _firstLaunchDir;
    static bool _firstLaunch;
    static bool _debug;

    public static void SetDebug(bool debug) { _debug = debug; }

    public static string GetFilesPath() { return Application.persistentDataPath; }

    /// <summary>True through this run when the folder had no launch marker; the marker is then left there.</summary>
    public static bool IsFirstLaunch()
    {
        string dir = GetFilesPath();
        if (_firstLaunchDir != dir)
        {
            _firstLaunchDir = dir;
            string marker = Path.Combine(dir, kLaunchedMarker);
            _firstLaunch = !File.Exists(marker);
            File.WriteAllText(marker, "");
        }
        return _firstLaunch;
    }

    /// <summary>True when the data in the folder was put back by a restore, which leaves its marker there.</summary>
    public static bool WasRestored() { return File.Exists(Path.Combine(GetFilesPath(), kRestoredMarker)); }

    /// <summary>No backup service here to ask for the data.</summary>
    public static void RequestRestoreIfNoData() { }

    /// <summary>No backup service here to tell that the files changed.</summary>
    public static void DataChanged() { }

    /// <summary>No signed package to check here: nothing is verified.</summary>
    public static bool VerifySignature() { return false; }

    public static bool IsRooted() { return false; }

    static string InformationalVersion
    {
        get { return typeof(AJavaTools).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion; }
    }

    public static string GetBuildType() { return typeof(AJavaTools).Assembly.GetCustomAttribute<AssemblyConfigurationAttribute>().Configuration; }

    public static string GetVersionName() { return InformationalVersion.Split('+')[0]; }

    /// <summary>The source revision the assembly was built from, when it carries one.</summary>
    public static string GetBuildTag()
    {
        string[] parts = InformationalVersion.Split('+');
        return parts.Length > 1 ? parts[1] : string.Empty;
    }

    /// <summary>There is no expansion (OBB) file here to report.</summary>
    public static void LogFlurryOBB() { }

    /// <summary>Records, with the other analytics events, that the data was restored.</summary>
    public static void LogFlurryDataRestored()
    {
        if (WasRestored()) AStats.Flurry.LogEvent("DATA_RESTORED");
    }
}
