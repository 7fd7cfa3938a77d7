// Stand-in for the iCloud file plugin. The cloud is the folder GAME_DATA_DIR/cloud: storage is
// available while that folder exists, and a cloud file is found there by its name. Files are on
// this machine, so each request completes at once through FileData's callbacks.
using System;
using System.IO;
using UnityEngine;

public static class FileManager
{
    static string CloudDir { get { return Path.Combine(Application.persistentDataPath, "cloud"); } }

    public static bool CloudStorageAvailable { get; private set; }

    public static void CheckCloudStorageAvailability() { CloudStorageAvailable = Directory.Exists(CloudDir); }

    public static string ConvertLocalPathToCloudPath(string localPath) { return Path.Combine(CloudDir, Path.GetFileName(localPath)); }

    public static void FindFilePathInCloud(string fileName, Action<FileData> onComplete)
    {
        FileData data = new FileData(ConvertLocalPathToCloudPath(fileName), onComplete);
        data.Exists = File.Exists(data.Path);
        Complete(data);
    }

    /// <summary>Reads a local or cloud file; Data stays null when there is none.</summary>
    public static void LoadFile(string path, Action<FileData> onComplete)
    {
        FileData data = new FileData(path, onComplete);
        data.Exists = File.Exists(path);
        if (data.Exists) data.Data = File.ReadAllBytes(path);
        Complete(data);
    }

    public static void SaveFile(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    static void Complete(FileData data)
    {
        foreach (Action<FileData> action in data.OnCompleteActions) action(data);
    }
}
