// Stand-in for the Photon multiplayer client (PUN): the state of one client in one process. No
// server: rooms are the ones this process created, friends are known to nobody else (offline), and
// events go to this client only. Callbacks arrive on a later frame and go, by method name, to every
// active script that has them, as the real client does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnReceivedRoomListUpdate() { }

        public virtual void OnUpdatedFriendList() { }
    }
}

public enum PeerState { PeerCreated, Connecting, ConnectedToMaster, JoinedLobby, Joined, Disconnecting, Disconnected }

public enum PhotonTargets { All, Others, MasterClient }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby
{
    public string Name = "default";

    public override string ToString() { return "lobby '" + Name + "'"; }
}

public class RaiseEventOptions { }

public class PhotonPlayer
{
    public string name;
}

public class RoomOptions
{
    public ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable();
    public string[] customRoomPropertiesForLobby;
    public byte maxPlayers;
}

public class RoomInfo
{
    public string name;
    public int playerCount;
    public byte maxPlayers;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
}

public class Room : RoomInfo { }

public class FriendInfo
{
    public string Name;
    public bool IsOnline;
    public bool IsInRoom;
    public string Room = "";
}

public class PhotonStream
{
    public bool isWriting;
}

public class PhotonMessageInfo { }

public class PhotonView : UnityEngine.MonoBehaviour
{
    /// <summary>Calls a [PunRPC] method on the scripts of this object; every target is this one client.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            System.Reflection.MethodInfo m = script.GetType().GetMethod(methodName);
            if (m != null && m.IsDefined(typeof(PunRPC), true)) m.Invoke(script, parameters);
        }
    }
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    static readonly List<Room> _rooms = new List<Room>();

    public static EventCallback OnEventCall;

    public static PeerState connectionStateDetailed = PeerState.PeerCreated;
    public static string playerName = "";
    public static bool automaticallySyncScene;
    public static bool insideLobby;
    public static TypedLobby lobby = new TypedLobby();
    public static Room room;
    public static List<FriendInfo> Friends;
    public static string ServerAddress = "";

    public static bool isMasterClient { get { return room != null; } }

    /// <summary>Players on the server: only this client.</summary>
    public static int countOfPlayers { get { return connectionStateDetailed == PeerState.PeerCreated ? 0 : 1; } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        connectionStateDetailed = PeerState.Connecting;
        Later(() =>
        {
            connectionStateDetailed = PeerState.ConnectedToMaster;
            Send("OnConnectedToPhoton");
            Send("OnConnectedToMaster");
        });
        return true;
    }

    public static bool JoinLobby()
    {
        Later(() =>
        {
            insideLobby = true;
            connectionStateDetailed = PeerState.JoinedLobby;
            Send("OnJoinedLobby");
            Send("OnReceivedRoomListUpdate");
        });
        return true;
    }

    public static bool LeaveLobby()
    {
        Later(() =>
        {
            insideLobby = false;
            connectionStateDetailed = PeerState.ConnectedToMaster;
            Send("OnLeftLobby");
        });
        return true;
    }

    public static void Disconnect()
    {
        Later(() =>
        {
            LeaveCurrentRoom();
            insideLobby = false;
            connectionStateDetailed = PeerState.Disconnected;
            Send("OnDisconnectedFromPhoton");
        });
    }

    /// <summary>Open rooms listed in the lobby; a room of this process empties when it is left.</summary>
    public static RoomInfo[] GetRoomList() { return _rooms.ToArray(); }

    public static bool FindFriends(string[] friendsToFind)
    {
        Later(() =>
        {
            Friends = new List<FriendInfo>();
            foreach (string name in friendsToFind) Friends.Add(new FriendInfo { Name = name });
            Send("OnUpdatedFriendList");
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        Later(() =>
        {
            if (_rooms.Exists(r => r.name == roomName))
            {
                Send("OnPhotonCreateRoomFailed");
                return;
            }
            Room created = new Room { name = roomName, maxPlayers = roomOptions.maxPlayers, customProperties = roomOptions.customRoomProperties };
            _rooms.Add(created);
            Enter(created);
            Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        Later(() =>
        {
            Room found = _rooms.Find(r => r.name == roomName);
            if (found == null || found.playerCount >= found.maxPlayers)
            {
                Send("OnPhotonJoinRoomFailed", (object)new object[] { (short)32758, "Game does not exist or is full" });
                return;
            }
            Enter(found);
            Send("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Joins an open room whose custom properties hold every expected one, or fails.</summary>
    public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        Later(() =>
        {
            Room found = _rooms.Find(r => r.playerCount < r.maxPlayers && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers) && Matches(r, expectedCustomRoomProperties));
            if (found == null)
            {
                Send("OnPhotonRandomJoinFailed");
                return;
            }
            Enter(found);
            Send("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>
    /// Leaves and empties the room at once; the way back to the master server takes the client
    /// half a second, so the callbacks reach the scripts of whatever scene is loaded by then.
    /// Outside a room it does nothing.
    /// </summary>
    public static bool LeaveRoom()
    {
        if (room == null) return false;
        LeaveCurrentRoom();
        connectionStateDetailed = PeerState.Disconnecting;
        float back = Time.time + 0.5f;
        Action reconnect = null;
        reconnect = () =>
        {
            if (Time.time < back)
            {
                Later(reconnect);
                return;
            }
            connectionStateDetailed = PeerState.ConnectedToMaster;
            Send("OnLeftRoom");
            Send("OnConnectedToMaster");
        };
        Later(reconnect);
        return true;
    }

    /// <summary>Events go to the other players in the room; this client is alone, so nobody receives them.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        return room != null;
    }

    static bool Matches(Room r, ExitGames.Client.Photon.Hashtable expected)
    {
        if (expected == null) return true;
        foreach (KeyValuePair<object, object> pair in expected)
            if (!r.customProperties.TryGetValue(pair.Key, out object value) || !Equals(value, pair.Value)) return false;
        return true;
    }

    static void Enter(Room r)
    {
        LeaveCurrentRoom();
        r.playerCount++;
        room = r;
        insideLobby = false;
        connectionStateDetailed = PeerState.Joined;
    }

    static void LeaveCurrentRoom()
    {
        if (room == null) return;
        room.playerCount--;
        if (room.playerCount <= 0) _rooms.Remove(room);
        room = null;
    }

    static void Later(Action action) { EngineLoop.Later(action); }

    static void Send(string callback, params object[] args) { EngineLoop.Broadcast(callback, args); }
}
