/*
 * Carries the same adapter traffic as the Photon manager over Google Play real-time multiplayer,
 * using its own byte framing. Every package starts with a type byte (1 puzzle, 2 game state, 3
 * service message), then a package index and a package count, followed by the payload. Puzzle and
 * service data are cut into packages of at most maxPackageSize bytes and sent reliably 0.05 s
 * apart, while game state goes out as one unreliable package. Each sent package is also run
 * through OnByteReceived, so the sender handles its own data the same way. Incoming packages
 * arrive through OnGCDataReceived, which Start subscribes to GooglePlayRTM.ActionDataRecieved.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;


public class OnlineLevelManager_GP : MonoBehaviour, INetworkAdapter {

    public Text roomStatusText;
    public Text usersStatusText;

    /// <summary>
    /// Reassembly state for puzzle packages. puzzleChunks holds one payload per package index,
    /// puzzleByteList holds the joined bytes, and packNum and packMax hold the header of the last
    /// accepted package.
    /// </summary>
    public List<byte> puzzleByteList;
    public byte[] [] puzzleChunks;
    public int packNum;
    public int packMax;





    public Action<OnlineLevelUserStatus> _OnOnlineLevelLoaded;
    public Action<LevelRoomUpdateParams> _OnRoomStateUpdate;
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

    public Action<byte []> _OnOnlineLevelPuzzleReceived;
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



    public int numOfPackages;
    /// <summary>
    /// Includes the three header bytes, so each package carries up to 1397 payload bytes. Index and
    /// count are single bytes, so a payload may span at most 255 packages (356,235 bytes) before
    /// Convert.ToByte throws.
    /// </summary>
    public int maxPackageSize = 1400;

    // Use this for initialization
    public IEnumerator Start()
    {
        // The handler is subscribed on the next frame, before the other player can answer the
        // scene-loaded message that PuzzleMulyplayerManager sends from its Start.
        yield return null;
        //subscribing to google plya real time multiplayer network package recieving 
        GooglePlayRTM.ActionDataRecieved += OnGCDataReceived;
    }





    void OnReliableMessageDelivered( GP_RTM_ReliableMessageDeliveredResult _result)
    {

    }



    /// <summary>
    /// Null or empty buffers are dropped, and type bytes other than 1, 2 and 3 are ignored. Game
    /// state takes its sender from the package's participantId.
    /// </summary>
    void OnGCDataReceived(GP_RTM_Network_Package package) {

        byte[] data = package.buffer;
        if (data == null || data.Length == 0)
        {
            return;
        }
        int packegeType = data[0];
        if(packegeType == 1)
        {
            Debug.Log("GP receibed data typr: " + packegeType);
            ProcessReceivedPuzzleDataPackage(data);
        }

        if(packegeType == 2)
        {
            ProcessLevelPlayStateDataPackage(data, package.participantId);
        }

        if (packegeType == 3)
        {
            Debug.Log("GP receibed data typr: " + packegeType);
            ProcessServiceMessageDataPackage(data);
        }
    }

    /// <summary>
    /// Local counterpart of OnGCDataReceived for packages this client sends. Game state is tagged
    /// with the local participantId, so ProcessLevelPlayStateDataPackage drops the echo.
    /// </summary>
    void OnByteReceived(byte[] _bData)
    {
        byte[] data = _bData;
        int packegeType = data[0];
        if (packegeType == 1 )
        {
            //check if it is puzzle part
            ProcessReceivedPuzzleDataPackage(data);
        }

        if (packegeType == 2)
        {
            ProcessLevelPlayStateDataPackage(data, MainGameManager.inst.participantId);
        }

        if (packegeType == 3)
        {
            ProcessServiceMessageDataPackage(data);
        }
    }


    void ProcessReceivedPuzzleDataPackage(byte[] _bData)
    {
        if (_bData == null || _bData.Length < 3)
        {
            return;
        }

        int receivedNum = System.Convert.ToInt32(_bData[1]);
        int receivedMax = System.Convert.ToInt32(_bData[2]);

        // An index at or past the count is invalid and is dropped.
        if (receivedNum >= receivedMax)
        {
            return;
        }

        // A later package is accepted only after package 0 has set up buffers for the same count.
        // A package that arrives before package 0, or that gives a different count, is dropped.
        if (receivedNum != 0 && (puzzleChunks == null || puzzleChunks.Length != receivedMax || puzzleByteList == null))
        {
            return;
        }

        packNum = receivedNum;
        packMax = receivedMax;
        Debug.Log(" Getting Package " + packNum + " of " + packMax) ;

        // Package 0 starts a new puzzle and discards any partial one.
        if (packNum == 0)
        {
            puzzleByteList = new List<byte>();
            puzzleChunks = new byte[packMax][];
        }

        puzzleChunks[packNum] = new byte[_bData.Length - 3];
        for (int i = 3; i < _bData.Length; i++)
        {
            puzzleChunks[packNum][i-3] = _bData[i];
        }



        // A slot counts as received only if it holds at least one byte, so a package carrying only
        // the header never completes a puzzle.
        bool b_AllPacksAre_Recieved = true;

        for (int i = 0; i < packMax; i++) {
            if (puzzleChunks[i] == null || puzzleChunks[i].Length == 0)
            {
                b_AllPacksAre_Recieved = false;
                break;
            }
        }

        if (b_AllPacksAre_Recieved)
        {

            // Chunks are joined in index order, which restores the bytes as they were before
            // splitting. With no handler set, nothing is joined.
            if (OnOnlineLevelPuzzleReceived != null)
            {
                for (int i1 = 0; i1 < packMax; i1++)
                {
                    for (int i2 = 0; i2 < puzzleChunks[i1].Length; i2++)
                    {
                        puzzleByteList.Add(puzzleChunks[i1][i2]);
                    }
                }

                Debug.Log("Final array length: " + puzzleByteList.Count);
                OnOnlineLevelPuzzleReceived(puzzleByteList.ToArray());
            }           
        }
    }



    void ProcessServiceMessageDataPackage(byte[] _bData)
    {
        if (_bData == null || _bData.Length < 3)
        {
            return;
        }

        // Decodes the payload after the header as UTF-8. Each package is handled on its own, so a
        // message sent in several packages reaches the handler as several strings.
        byte[] messageBytes = new byte[_bData.Length - 3];

        for (int i1 = 0; i1 < messageBytes.Length; i1++)
        {
            messageBytes[i1] = _bData[i1 + 3];
        }

        UTF8Encoding encoding = new UTF8Encoding();
        string serviceMessage = encoding.GetString(messageBytes);

        if (OnServiceMessageReceived != null)
        {
            OnServiceMessageReceived(serviceMessage);
        }

    }




    void ProcessLevelPlayStateDataPackage(byte[] _bData, string _participantId)
    {
        if (_bData == null || _bData.Length < 4)
        {
            return;
        }

        GameStateUpdate update = new GameStateUpdate();
        update.playerID = _participantId;
        // The node count sits at index 3, right after the header.
        update.ConnectedNodes = System.Convert.ToInt32(_bData[3]);

        // Updates carrying the local participantId are dropped, so the local echo never reaches
        // OnGameStateUpdate.
        if (_participantId != MainGameManager.inst.participantId)
        {
            if (OnGameStateUpdate != null)
            {
                OnGameStateUpdate(update);
            }
        }
    }




    public void DistributeLevelData<T>(T _levelData)
    {

        byte[] byteData = SerializeObject(_levelData);

        Debug.Log("Initial byte Length: " + byteData.Length);

        StartCoroutine( LargePackageDistributionCoroutine(byteData, 1));
    }




    public IEnumerator LargePackageDistributionCoroutine(byte[] _byteData, int _dataTypeNum)
    {
        Debug.Log("All Package length: " + _byteData.Length);
        // Ceiling division by the payload size. Example: 3000 bytes gives (3000 + 1396) / 1397 = 3
        // packages. The first two hold 1400 bytes each, and the last holds 3000 + 3 - 2 × 1397 =
        // 209 bytes, carrying the remaining 206 payload bytes.
        int _numOfPackages = (_byteData.Length + (maxPackageSize - 3) - 1) / (maxPackageSize - 3);

        // Empty input still yields one package that holds only the header.
        if(_numOfPackages == 0)
        {
            _numOfPackages = 1;
        }


        for (int i = 0; i < _numOfPackages; i++) {
            
            byte[] packageBytes;

            if(i < _numOfPackages- 1)
            {
                packageBytes = new byte[maxPackageSize];
            }
            else
            {
                int bytesLength = _byteData.Length+3 - i * (maxPackageSize-3);
                Debug.Log("Final Package length: " + bytesLength);
                packageBytes = new byte[bytesLength];
            }
            packageBytes[0] = System.Convert.ToByte(_dataTypeNum);
            packageBytes[1] = System.Convert.ToByte(i);
            packageBytes[2] = System.Convert.ToByte(_numOfPackages);

            int maxArayLength = 0;
            // Data shorter than a full package is copied only up to its own end plus the header;
            // otherwise the copy fills the allocated package.
            if (maxPackageSize > _byteData.Length + 3)
            {
                maxArayLength =  _byteData.Length + 3;
            }
            else
            {
                maxArayLength = packageBytes.Length;
            }

            for (int i1 = 3; i1< maxArayLength; i1++)
            {
                // Position of this byte in the source: the payloads of earlier packages (i × 1397)
                // plus the offset past the header. The first payload byte of package 1 is source
                // byte 1397.
                int byteplace = (maxPackageSize * i) - (3*i)  + (i1 - 3);

                if (byteplace < _byteData.Length)
                {
                    packageBytes[i1] = _byteData[byteplace];
                }
            }
            SA_Singleton<GooglePlayRTM>.instance.SendDataToAll(packageBytes, GP_RTM_PackageType.RELIABLE);
            
            OnByteReceived(packageBytes);

            if (SA_Singleton<GooglePlayRTM>.Instance.currentRoom.creatorId != MainGameManager.inst.participantId)
            {
            }
            // Waits 0.05 s after every package, the last one included.
            yield return new WaitForSeconds(0.05f);
        }
    }


    public IEnumerator ShortPackageDistributionCoroutine(byte[] _byteData, int _dataTypeNum)
    {
        // Wraps the data in a single package with index 0 and count 1, without splitting it,
        // whatever its length.
        byte[] packageBytes = new byte[_byteData.Length +3];


        packageBytes[0] = System.Convert.ToByte(_dataTypeNum);
        packageBytes[1] = System.Convert.ToByte(0);
        packageBytes[2] = System.Convert.ToByte(1);

        for (int i1 = 0; i1 < _byteData.Length; i1++)
        {
            int byteplace = i1+3;
            packageBytes[byteplace] = _byteData[i1];
        }

        // Sent unreliably, so an update may be lost. Each update carries the whole current node
        // count, so the next one replaces it.
        SA_Singleton<GooglePlayRTM>.instance.SendDataToAll(packageBytes, GP_RTM_PackageType.UNRELIABLE);

        OnByteReceived(packageBytes);


        yield return new WaitForEndOfFrame();
    }



    public void DistributeShortMessage()
    {
    }








    public void DistributeServiceMessage(string _serviceMessage)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] byteData = encoding.GetBytes(_serviceMessage);
        // Service messages take the chunked path as type 3, encoded as UTF-8.
        StartCoroutine(LargePackageDistributionCoroutine(byteData, 3));
    }






    public void DistribureGameState(StatisticsUpdateData _ganeStateUpdate)
    {
        // Convert.ToByte throws OverflowException outside 0 to 255, so currentNodesNum must stay
        // in that range.
        byte[] byteData = new byte[] { System.Convert.ToByte(_ganeStateUpdate.currentNodesNum) };

        StartCoroutine(ShortPackageDistributionCoroutine(byteData, 2));
    }


    public T DeserializeObject<T>(byte[] serilizedBytes)
    {
        XmlSerializer deserializer = new XmlSerializer(typeof(T));
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.ProhibitDtd = true;
        readerSettings.XmlResolver = null;
        using (MemoryStream ms = new MemoryStream(serilizedBytes))
        using (XmlReader reader = XmlReader.Create(ms, readerSettings))
        {
            return (T)deserializer.Deserialize(reader);
        }
    }



    public byte[] SerializeObject<T>(T serializableObject)
    {
        // As in the Photon manager, the serializer is built for PuzzleData whatever T is, so only
        // PuzzleData objects can be passed in.
        XmlSerializer xs = new XmlSerializer(typeof(PuzzleData));
        MemoryStream ms = new MemoryStream();
        StreamWriter wr = new StreamWriter(ms, Encoding.UTF8);
        xs.Serialize(wr, serializableObject);

        return ms.ToArray();
    }


    void OnDestroy()
    {
        // The event is static, so removing the handler here stops GooglePlayRTM from calling into
        // a destroyed object.
        GooglePlayRTM.ActionDataRecieved -= OnGCDataReceived;
    }


    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {


    }
}
