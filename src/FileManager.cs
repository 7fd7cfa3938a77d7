using System;
using System.Collections.Generic;

/// <summary>
/// Only stores the callback type, which is never read here.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    Type type;

    public MonoPInvokeCallbackAttribute(Type t)
    {
        type = t;
    }
}

/*
 * FileData class is a container used for passing and storing file data.
 * It can already be extended with any properties you need.
 */
public class FileData
{
    public FileData(string path, Action<FileData> onComplete)
    {
        Path = path;
        OnCompleteActions = new List<Action<FileData>>();
        // A null callback is skipped, so the list may start empty but is never null.
        if (onComplete != null)
        {
            OnCompleteActions.Add(onComplete);
        }
    }

    public bool Exists { get; set; }
    public string Path { get; set; }
    public string ContainerID { get; set; }
    public byte[] Data { get; set; }

    /// <summary>
    /// The list itself cannot be replaced from outside, but callers can still add or remove
    /// callbacks.
    /// </summary>
    public List<Action<FileData>> OnCompleteActions { get; private set; }
}
