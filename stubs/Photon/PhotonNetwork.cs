// Stand-in for the multiplayer SDK (Photon): PhotonNetwork, PhotonPlayer, PhotonView, PhotonViewID,
// PhotonTargets and RoomInfo. A game server is not rebuilt: rooms are made and listed on this
// machine only (kept in a file in GAME_DATA_DIR, so each game started with that folder sees them),
// the local player is the only player, an RPC to all runs here, and the server address is only
// kept, never contacted.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum PhotonTargets { All, Others, AllBuffered, OthersBuffered }

public class PhotonPlayer
{
    public int ID { get; private set; }
    public bool isLocal { get; private set; }

    internal PhotonPlayer(int id, bool local) { ID = id; isLocal = local; }
}

public class RoomInfo
{
    public string name { get; internal set; }
    public int playerCount { get; internal set; }
    public int maxPlayers { get; internal set; }
    public Hashtable customProperties { get; internal set; }
    internal bool _open, _visible;

    /// <summary>A closed room takes no one else; a hidden one is not listed. A change is kept at once.</summary>
    public bool open
    {
        get { return _open; }
        set { _open = value; PhotonNetwork.KeepFlags(this); }
    }

    public bool visible
    {
        get { return _visible; }
        set { _visible = value; PhotonNetwork.KeepFlags(this); }
    }
}

public class ServerSettings
{
    public string ServerAddress = string.Empty;
}

public static class PhotonNetwork
{
    static readonly PhotonPlayer _player = new PhotonPlayer(1, true);
    static int _lastViewID;

    public static ServerSettings PhotonServerSettings = new ServerSettings();

    /// <summary>The room the local player is in, or null.</summary>
    public static RoomInfo room { get; private set; }

    /// <summary>The players of the current room: the local player alone, none outside a room.</summary>
    public static PhotonPlayer[] playerList
    {
        get { return room == null ? new PhotonPlayer[0] : new[] { _player }; }
    }

    /// <summary>The visible rooms made on this machine.</summary>
    public static RoomInfo[] GetRoomList()
    {
        return LoadRooms().FindAll(r => r.visible).ToArray();
    }

    /// <summary>Makes a room and enters it; false when already in a room or the name is taken.</summary>
    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties)
    {
        List<RoomInfo> rooms = LoadRooms();
        if (room != null || rooms.Exists(r => r.name == roomName)) return false;
        rooms.Add(new RoomInfo { name = roomName, maxPlayers = maxPlayers, _visible = isVisible, _open = isOpen,
            customProperties = customRoomProperties ?? new Hashtable() });
        SaveRooms(rooms);
        return JoinRoom(roomName);
    }

    /// <summary>Enters a room of that name if it exists, is open and has a free place.</summary>
    public static bool JoinRoom(string roomName)
    {
        List<RoomInfo> rooms = LoadRooms();
        RoomInfo found = rooms.Find(r => r.name == roomName);
        if (room != null || found == null || !found.open || found.playerCount >= found.maxPlayers) return false;
        found.playerCount++;
        SaveRooms(rooms);
        room = found;
        return true;
    }

    /// <summary>Leaves the current room; a room left empty is gone.</summary>
    public static void LeaveRoom()
    {
        if (room == null) return;
        List<RoomInfo> rooms = LoadRooms();
        RoomInfo kept = rooms.Find(r => r.name == room.name);
        if (kept != null && --kept.playerCount == 0) rooms.Remove(kept);
        room = null;
        SaveRooms(rooms);
    }

    /// <summary>The rooms' file: a line for each room (name, players, places, open, visible, then each property's key and value), tab-separated.</summary>
    static string RoomsFile
    {
        get { return Path.Combine(Application.persistentDataPath, "photon_rooms.txt"); }
    }

    static List<RoomInfo> LoadRooms()
    {
        List<RoomInfo> rooms = new List<RoomInfo>();
        if (!File.Exists(RoomsFile)) return rooms;
        foreach (string line in File.ReadAllLines(RoomsFile))
        {
            string[] f = line.Split('\t');
            RoomInfo r = new RoomInfo { name = f[0], playerCount = int.Parse(f[1]), maxPlayers = int.Parse(f[2]),
                _open = bool.Parse(f[3]), _visible = bool.Parse(f[4]), customProperties = new Hashtable() };
            for (int i = 5; i + 1 < f.Length; i += 2) r.customProperties[f[i]] = f[i + 1];
            rooms.Add(r);
        }
        return rooms;
    }

    /// <summary>Keeps the rooms, and tells every behaviour that the room list changed, as the server does.</summary>
    static void SaveRooms(List<RoomInfo> rooms)
    {
        List<string> lines = new List<string>();
        foreach (RoomInfo r in rooms)
        {
            string line = string.Join("\t", r.name, r.playerCount, r.maxPlayers, r._open, r._visible);
            foreach (DictionaryEntry p in r.customProperties) line += "\t" + p.Key + "\t" + p.Value;
            lines.Add(line);
        }
        File.WriteAllLines(RoomsFile, lines);
        Engine.SendToAll("OnReceivedRoomListUpdate", null, false);
    }

    internal static void KeepFlags(RoomInfo changed)
    {
        List<RoomInfo> rooms = LoadRooms();
        RoomInfo kept = rooms.Find(r => r.name == changed.name);
        if (kept == null) return;
        kept._open = changed._open;
        kept._visible = changed._visible;
        SaveRooms(rooms);
    }

    /// <summary>A new view id, unique in this game.</summary>
    public static PhotonViewID AllocateViewID()
    {
        return new PhotonViewID { _id = ++_lastViewID };
    }
}

public struct PhotonViewID
{
    internal int _id;
    public override string ToString() { return "(" + _id + ")"; }
}

public class PhotonView : Behaviour
{
    public PhotonViewID viewID;

    /// <summary>There are no other players: an RPC to all runs here at once, one to others reaches nobody.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target != PhotonTargets.All && target != PhotonTargets.AllBuffered) return;
        Engine.SendWith(gameObject, methodName, parameters);
    }
}
