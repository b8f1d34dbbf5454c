// Stand-in for the plugin's Google Play real-time multiplayer: a small loopback relay so that two
// running copies of the game can play each other. The first copy listens on the address in the
// setting GAME_RELAY_ADDRESS (default 127.0.0.1:47800), the second connects; each side is one
// participant. Packets are length-prefixed frames over TCP; what arrives is raised on the game loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public enum GP_RTM_RoomStatus
{
    ROOM_VARIANT_DEFAULT = -1,
    ROOM_STATUS_INVITING = 0,
    ROOM_STATUS_AUTO_MATCHING = 1,
    ROOM_STATUS_CONNECTING = 2,
    ROOM_STATUS_ACTIVE = 3,
    ROOM_STATUS_DELETED = 4
}

public enum GP_RTM_PackageType { RELIABLE, UNRELIABLE }

public class GP_Participant
{
    public string id;
    public string playerId;
}

public class GP_RTM_Room
{
    public string id = "";
    public string creatorId = "";
    public GP_RTM_RoomStatus status = GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT;
    public List<GP_Participant> participants = new List<GP_Participant>();
}

public class GP_RTM_Network_Package
{
    public string participantId;
    public byte[] buffer;

    public GP_RTM_Network_Package(string participantId, byte[] buffer)
    {
        this.participantId = participantId;
        this.buffer = buffer;
    }
}

public class GP_RTM_ReliableMessageDeliveredResult { }

public class GooglePlayRTM : SA_Singleton<GooglePlayRTM>
{
    const byte HELLO = 0, DATA = 1, LEAVE = 2;

    public static event Action<GP_RTM_Network_Package> ActionDataRecieved = delegate { };

    readonly ConcurrentQueue<(byte kind, byte[] data)> _inbox = new ConcurrentQueue<(byte, byte[])>();
    readonly object _sendLock = new object();
    GP_RTM_Room _room = new GP_RTM_Room();
    TcpListener _listener;
    TcpClient _peer;
    bool _matching;
    int _leftAtSceneLoad = -1;
    string _otherId;

    /// <summary>The relay address from the setting GAME_RELAY_ADDRESS ("host:port").</summary>
    public static IPEndPoint Address
    {
        get
        {
            string setting = Environment.GetEnvironmentVariable("GAME_RELAY_ADDRESS");
            return IPEndPoint.Parse(string.IsNullOrEmpty(setting) ? "127.0.0.1:47800" : setting);
        }
    }

    static string ParticipantId(string playerId) { return "p_" + playerId; }

    string MyId { get { return ParticipantId(GooglePlayManager.Instance.player.playerId); } }

    /// <summary>Matching starts when a scene first asks for the room, and again after a left room once a new scene loads.</summary>
    public GP_RTM_Room currentRoom
    {
        get
        {
            // Reading the room has a side effect here: it starts matching, which the real plugin's
            // room property never does.
            if (!_matching && EngineLoop.sceneLoadCount != _leftAtSceneLoad) StartMatching();
            return _room;
        }
    }

    void StartMatching()
    {
        _matching = true;
        _room = new GP_RTM_Room { status = GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING };
        _room.participants.Add(new GP_Participant { id = MyId, playerId = GooglePlayManager.Instance.player.playerId });
        EngineLoop.FrameStarted -= Pump;
        EngineLoop.FrameStarted += Pump;
        TcpClient client = new TcpClient();
        try
        {
            // Tries to join first; only when the connect fails with a socket error does this copy
            // become host and creator, unlike Google's auto-matching.
            client.Connect(Address);
            Debug.Log("Relay: joined the room at " + Address);
            _room.id = "room@" + Address;
            Attach(client);
            return;
        }
        catch (SocketException)
        {
            client.Dispose();
        }
        _listener = new TcpListener(Address);
        _listener.Start();
        _room.id = "room@" + Address;
        _room.creatorId = MyId;
        Debug.Log("Relay: waiting for an opponent at " + Address);
        TcpListener listener = _listener;
        new Thread(() =>
        {
            try
            {
                Attach(listener.AcceptTcpClient());
                listener.Stop();
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    void Attach(TcpClient client)
    {
        _peer = client;
        client.NoDelay = true;
        Write(HELLO, Encoding.UTF8.GetBytes(GooglePlayManager.Instance.player.playerId));
        new Thread(() => ReadLoop(client)) { IsBackground = true }.Start();
    }

    void ReadLoop(TcpClient client)
    {
        try
        {
            BinaryReader reader = new BinaryReader(client.GetStream());
            while (true)
            {
                int length = reader.ReadInt32();
                byte kind = reader.ReadByte();
                _inbox.Enqueue((kind, reader.ReadBytes(length)));
            }
        }
        catch (Exception)
        {
            // Any read failure, including the other copy closing, arrives as a leave, which Pump
            // honours only in an active room.
            _inbox.Enqueue((LEAVE, new byte[0]));
        }
    }

    void Write(byte kind, byte[] data)
    {
        TcpClient peer = _peer;
        if (peer == null) return;
        lock (_sendLock)
        {
            try
            {
                BinaryWriter writer = new BinaryWriter(peer.GetStream());
                writer.Write(data.Length);
                writer.Write(kind);
                writer.Write(data);
                writer.Flush();
            }
            catch (Exception) { }
        }
    }

    /// <summary>Delivers what has arrived, on the game loop.</summary>
    void Pump()
    {
        while (_inbox.TryDequeue(out var message))
        {
            if (!_matching) continue;
            if (message.kind == HELLO)
            {
                string playerId = Encoding.UTF8.GetString(message.data);
                _otherId = ParticipantId(playerId);
                _room.participants.Add(new GP_Participant { id = _otherId, playerId = playerId });
                // On the joining side the host, which sent HELLO, becomes creator.
                if (_room.creatorId == "") _room.creatorId = _otherId;
                _room.status = GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE;
                Debug.Log("Relay: room active with " + _otherId);
            }
            else if (message.kind == DATA)
            {
                ActionDataRecieved(new GP_RTM_Network_Package(_otherId, message.data));
            }
            else if (message.kind == LEAVE && _room.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE)
            {
                Debug.Log("Relay: the other player left");
                _room.participants.RemoveAll(p => p.id == _otherId);
                _room.status = GP_RTM_RoomStatus.ROOM_STATUS_DELETED;
            }
        }
    }

    public void SendDataToAll(byte[] data, GP_RTM_PackageType sendType)
    {
        // Outside an active room data is dropped; sendType is ignored, so unreliable packets also
        // arrive in order over TCP, unlike the real unreliable channel.
        if (_room.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE) Write(DATA, data);
    }

    public void LeaveRoom()
    {
        Write(LEAVE, new byte[0]);
        _peer?.Close();
        _peer = null;
        _listener?.Stop();
        _listener = null;
        _matching = false;
        _leftAtSceneLoad = EngineLoop.sceneLoadCount;
        _room = new GP_RTM_Room { status = GP_RTM_RoomStatus.ROOM_STATUS_DELETED };
        while (_inbox.TryDequeue(out _)) { }
    }
}
