/*
 * Links the game to Photon PUN and passes room, puzzle and game-state traffic to gameplay code
 * through the INetworkAdapter callbacks. Start reports the room name and master status once the
 * scene is up. The master then calls DistributeLevelData, whose XML bytes reach every client, the
 * sender included, through the ObtainPuzzleData RPC. Node counts travel as Photon event 1 carrying
 * one byte and come back through OnEvent, which is hooked to PhotonNetwork.OnEventCall for the
 * object's lifetime. Leaving a room or losing the connection leads through OnConnectedToMaster and
 * OnJoinedLobby back to the room selection scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;



public class OnlineLevelManager : Photon.PunBehaviour, INetworkAdapter
{
    public Action<OnlineLevelUserStatus> _OnOnlineLevelLoaded;
    public Action<LevelRoomUpdateParams> _OnRoomStateUpdate;
    public Action<byte[]> _OnOnlineLevelPuzzleReceived;
    public Action<GameStateUpdate> _OnGameStateUpdate;
    public Action _OnOnlineLevelFinished;
    public Action<string> _OnServiceMessageReceived;

    public Action<OnlineLevelUserStatus> OnOnlineLevelLoaded
    {
        get { return _OnOnlineLevelLoaded; }
        set { _OnOnlineLevelLoaded = value; }
    }

    public Action<LevelRoomUpdateParams> OnRoomStateUpdate
    {
        get { return _OnRoomStateUpdate; }
        set { _OnRoomStateUpdate = value; }
    }


    public Action<byte[]> OnOnlineLevelPuzzleReceived
    {
        get { return _OnOnlineLevelPuzzleReceived; }
        set { _OnOnlineLevelPuzzleReceived = value; }
    }


    public Action<GameStateUpdate> OnGameStateUpdate
    {
        get { return _OnGameStateUpdate; }
        set { _OnGameStateUpdate = value; }
    }


    public Action OnOnlineLevelFinished
    {
        get { return _OnOnlineLevelFinished; }
        set { _OnOnlineLevelFinished = value; }
    }

    public Action<string> OnServiceMessageReceived
    {
        get { return _OnServiceMessageReceived; }
        set { _OnServiceMessageReceived = value; }
    }



    /// <summary>
    /// Target of the puzzle RPC. PUN looks up "ObtainPuzzleData" by name on the components of this
    /// view's GameObject, so this component has to sit there for the RPC to run.
    /// </summary>
    public PhotonView managerPhotonView;



    void Awake()
    {
        // Subscribing in Awake catches events that arrive before Start. The matching removal in
        // OnDestroy keeps the static event from calling into a destroyed object.
        PhotonNetwork.OnEventCall += this.OnEvent;
    }

    void OnDestroy()
    {
        PhotonNetwork.OnEventCall -= this.OnEvent;
    }


    /// <summary>
    /// Expects the client to be in a room already, because PhotonNetwork.room is read without a
    /// null check.
    /// </summary>
    void Start()
    {

        Debug.Log("WE are in the room: " + PhotonNetwork.room.name);


        Debug.Log("My current master client status: " + PhotonNetwork.isMasterClient);

        OnlineLevelUserStatus userStatus = new OnlineLevelUserStatus();
        userStatus.roomName = PhotonNetwork.room.name;
        userStatus.isMaster = PhotonNetwork.isMasterClient;
        
        if (OnOnlineLevelLoaded != null)
        {
            OnOnlineLevelLoaded(userStatus);
        }
    }



    public void DistributeLevelData<T>(T _levelData)
    {
        byte[] b = SerializeObject(_levelData);
        // PhotonTargets.All also runs the RPC on the sender, so the master handles its own puzzle
        // through the same ObtainPuzzleData path as the other player.
        managerPhotonView.RPC("ObtainPuzzleData", PhotonTargets.All, b);
    }



    [PunRPC]
    public void ObtainPuzzleData(byte[] _bytes)
    {
        if (OnOnlineLevelPuzzleReceived != null)
        {
            OnOnlineLevelPuzzleReceived(_bytes);

            // A player who joins gets no OnPhotonPlayerConnected call for a master who is already
            // in the room. So the joiner reports the player count here, once its puzzle has
            // arrived, and only when a puzzle handler is set.
            if (!PhotonNetwork.isMasterClient)
            {
                //send parameters for the second player
                Debug.Log("ALTERNATIVE FIND OPPONENT EVENT");
                LevelRoomUpdateParams roomParams = new LevelRoomUpdateParams();
                roomParams.currentPlayersCount = PhotonNetwork.room.playerCount;
                roomParams.maxPlayers = PhotonNetwork.room.maxPlayers;
                Debug.Log("send update to inner scripts. current players:" + PhotonNetwork.room.playerCount + " max players" + PhotonNetwork.room.maxPlayers);

                if (OnRoomStateUpdate != null)
                {
                    OnRoomStateUpdate(roomParams);
                }
            }
        }
    }

    [PunRPC]
    public void ContinueWithTheSamePlayer()
    {

    }

    public void DistribureGameState(StatisticsUpdateData _ganeStateUpdate)
    {
        byte eventCode = 1; // You can have up to 200 event codes.
        // Convert.ToByte throws OverflowException outside 0 to 255, so currentNodesNum must stay
        // in that range.
        byte[] content = new byte[] { System.Convert.ToByte(_ganeStateUpdate.currentNodesNum) };
        bool reliable = true;
        // With no options, PUN delivers the event only to the other players, so the sender never
        // sees its own count in OnEvent.
        PhotonNetwork.RaiseEvent(eventCode, content, reliable, null);
    }



    public void DistributeServiceMessage(string _serbiceMessage)
    {

    }


    /// <summary>
    /// PUN calls this on players already in the room when someone joins. Example: a master alone in
    /// a two-player room sees currentPlayersCount 2 and maxPlayers 2 once the opponent enters.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("New player enters room: " + newPlayer.name);

        LevelRoomUpdateParams roomParams = new LevelRoomUpdateParams();
        roomParams.currentPlayersCount = PhotonNetwork.room.playerCount;
        roomParams.maxPlayers = PhotonNetwork.room.maxPlayers;
        Debug.Log("send update to inner scripts. current players:" + PhotonNetwork.room.playerCount + " max players" + PhotonNetwork.room.maxPlayers);

        if (OnRoomStateUpdate != null)
        {
            OnRoomStateUpdate(roomParams);
        }
    }



    //RECEIVING EVENT AND TRANSFERING IT TO THE MAIN GAMEPLAY SCRIPT
    private void OnEvent(byte eventcode, object content, int senderid)
    {
        // Any other event code is ignored. content is taken to be a byte array of at least one
        // byte, and the sender's actor number becomes playerID. An event [5] from actor 2 gives
        // playerID "2" and ConnectedNodes 5.
        if (eventcode == 1)
        {
            var stateBytes = (byte[])content;
            GameStateUpdate updateMessage = new GameStateUpdate();
            updateMessage.playerID = senderid.ToString();
            updateMessage.ConnectedNodes = System.Convert.ToInt32(stateBytes[0]);

            if (OnGameStateUpdate != null)
            {
                OnGameStateUpdate(updateMessage);
            }
        }
    }






    //serialization code
    public static byte[] SerializeObject<T>(T serializableObject)
    {
        // The serializer is built for PuzzleData whatever T is, so the object passed in must be a
        // PuzzleData. It is written as UTF-8 XML into a memory stream whose bytes are returned.
        XmlSerializer xs = new XmlSerializer(typeof(PuzzleData));
        MemoryStream ms = new MemoryStream();
        StreamWriter wr = new StreamWriter(ms, Encoding.UTF8);
        xs.Serialize(wr, serializableObject);

        return ms.ToArray();
    }


    public T DeserializeObject<T>(byte[] serilizedBytes)
    {
        XmlSerializer deserializer = new XmlSerializer(typeof(T));
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // With DTDs prohibited and no resolver, input that contains a DOCTYPE throws XmlException
        // and no external resources are fetched.
        readerSettings.ProhibitDtd = true;
        readerSettings.XmlResolver = null;
        using (MemoryStream ms = new MemoryStream(serilizedBytes))
        using (XmlReader reader = XmlReader.Create(ms, readerSettings))
        {
            return (T)deserializer.Deserialize(reader);
        }
    }



    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
        }
    }







    /// <summary>
    /// Leaving puts the client back on the master server. There OnConnectedToMaster joins the
    /// lobby, and OnJoinedLobby loads the room selection scene.
    /// </summary>
    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Reloads a random online scene while staying in the current room.
    /// </summary>
    public void LoadAgainInThisRoom()
    {
        ScenesManager.inst.LoadRandomOnlineScene();
    }


    /// <summary>
    /// The non-master leaves and then rejoins by the saved name once it is back on the master
    /// server. The master stays in the room and loads a new random scene after 0.1 s. The name is
    /// read first, while the room is still joined.
    /// </summary>
    public IEnumerator RepeatGameCoroutine()
    {
        string _roomName = PhotonNetwork.room.name;

        if (!PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.LeaveRoom();
        }


        yield return new WaitForSeconds(0.1f);

        // JoinRoom needs a connection to the master server, so a non-master polls once per frame
        // until leaving has finished. JoinedLobby is accepted as well, because OnConnectedToMaster
        // here joins the lobby straight away. The master skips the loop.
        while (!PhotonNetwork.isMasterClient && PhotonNetwork.connectionStateDetailed != PeerState.ConnectedToMaster && PhotonNetwork.connectionStateDetailed != PeerState.JoinedLobby)
        {
            yield return null;
        }

        if (!PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.JoinRoom(_roomName);
        }


        if (PhotonNetwork.isMasterClient)
        {
            ScenesManager.inst.LoadRandomOnlineScene();
        }
    }


    public void LoadLobby()
    {
        PhotonNetwork.LeaveRoom();
    }


    public void OnJoinedLobby()
    {
        Debug.Log("Returning to lobby");
        ScenesManager.inst.LoadRoomSelectionScene();
    }





    public void ConnectToPhoton(string _playerName)
    {

        // With this set, PUN makes the other clients in the room load whatever level the master
        // loads through PhotonNetwork.LoadLevel.
        PhotonNetwork.automaticallySyncScene = true;


        // Only a fresh or disconnected peer opens a connection. On later calls only the name is
        // updated. "0.9" is the game version, and Photon keeps clients on different versions
        // apart.
        if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated || PhotonNetwork.connectionStateDetailed == PeerState.Disconnected)
        {
            PhotonNetwork.ConnectUsingSettings("0.9");
        }

        // A null name leaves the current Photon name unchanged.
        if (_playerName != null)
        {
            PhotonNetwork.playerName = _playerName;
        }
    }



    public void OnConnectedToMaster()
    {
        Debug.Log("Connected to master");
        PhotonNetwork.JoinLobby();
    }


    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("Disconnected from Photon.");
        // Reconnects under the stored name. ConnectToPhoton opens a connection only from the
        // PeerCreated or Disconnected states.
        ConnectToPhoton(HubUserInfoManager.inst.userData.playerName);
    }



    // Update is called once per frame
    void Update()
    {
    }
}
