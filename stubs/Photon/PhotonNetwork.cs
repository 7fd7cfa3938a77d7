// Stand-in for the multiplayer SDK (Photon): PhotonNetwork, PhotonPlayer, PhotonView, PhotonViewID,
// PhotonTargets and RoomInfo. A game server is not rebuilt: rooms are made and listed on this
// machine only, the local player is the only player, an RPC to all runs here, and the server
// address is only kept, never contacted.
using System.Collections;
using System.Collections.Generic;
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
    /// <summary>A closed room takes no one else; a hidden one is not listed.</summary>
    public bool open;
    public bool visible;
}

public class ServerSettings
{
    public string ServerAddress = string.Empty;
}

public static class PhotonNetwork
{
    static readonly List<RoomInfo> _rooms = new List<RoomInfo>();
    static readonly PhotonPlayer _player = new PhotonPlayer(1, true);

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
        return _rooms.FindAll(r => r.visible).ToArray();
    }

    /// <summary>Makes a room and enters it; false when already in a room or the name is taken.</summary>
    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties)
    {
        if (room != null || _rooms.Exists(r => r.name == roomName)) return false;
        RoomInfo made = new RoomInfo { name = roomName, maxPlayers = maxPlayers, visible = isVisible, open = isOpen,
            customProperties = customRoomProperties ?? new Hashtable() };
        _rooms.Add(made);
        return JoinRoom(roomName);
    }

    /// <summary>Enters a room of that name if it exists, is open and has a free place.</summary>
    public static bool JoinRoom(string roomName)
    {
        RoomInfo found = _rooms.Find(r => r.name == roomName);
        if (room != null || found == null || !found.open || found.playerCount >= found.maxPlayers) return false;
        found.playerCount++;
        room = found;
        return true;
    }

    /// <summary>Leaves the current room; a room left empty is gone.</summary>
    public static void LeaveRoom()
    {
        if (room == null) return;
        if (--room.playerCount == 0) _rooms.Remove(room);
        room = null;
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
