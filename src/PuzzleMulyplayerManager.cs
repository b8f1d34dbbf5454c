/*
 * Runs a networked puzzle match. It gathers the scene's puzzle components, waits for the
 * GooglePlayRTM room and announces itself through "LevelSceneLoaded__<id>" service messages, whose
 * ids collect in usersInScene. Once more than one id is known, the list is sorted and the
 * participant whose id sorts first creates, mixes and distributes the puzzle. Incoming puzzle
 * bytes arrive through StartPuzzleInstantiating, which builds the board, wires up statistics and
 * ends the announcing loop.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine;
using System.Security.Cryptography;
using System;

public class PuzzleMulyplayerManager : MonoBehaviour {
	public int boardWidth;
	public int boardHeight;
    public IPuzzleCreator puzzleCreator;
    public IPuzzleMixer puzzleMixer;
    public ISkinManager skinManager;
    public ILevelPlayController<EditableElementAdapter> levelController;
    public ILevelSaver levelSaver;
    public ILevelLoader levelLoader;
    public INetworkAdapter networkAdapter;
	public ILevelStatistics<IPuzzleElement> levelStatistics;
	private InputManager inputManager;
	private FinishOnlineScreenManager finishScreen;
	public IPuzzleElement[,] elementsMatrix;
	public IPuzzleElement[] elements;
	public string savelog;
	public int levelNum;
	public bool loadLevel;
	public bool saveLevel;
	public bool isMaster;
	// Online nonngame status
	public bool puzzleReceived;
    /// <summary>
    /// Start keeps re-announcing every two seconds until StartPuzzleInstantiating sets this.
    /// </summary>
    private bool puzzleInstantiated;
    public PuzzleData receivedPuzzledata;
    
    public bool distData;

    /// <summary>
    /// Distinct participant ids from LevelSceneLoaded messages. Start waits for at least two and
    /// picks the lowest after sorting.
    /// </summary>
    public List<string> usersInScene = new List<string>();
	// Use this for initialization
	public IEnumerator Start () {
		// Runs first so the network adapter's events are subscribed before any messages are sent
		// or received.
		LaunchPuzzle();

        // Polls every half second while the room still reports its default state.
        while (GooglePlayRTM.Instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT)
            yield return new WaitForSeconds(0.5f);

        string participantID = string.Empty;

        Debug.Log("current level room: " + GooglePlayRTM.Instance.currentRoom.id);

        // Finds this device's participant id by matching each participant's playerId against the
        // signed-in player. The id stays empty if none matches.
        for(int i = 0;i<GooglePlayRTM.Instance.currentRoom.participants.Count;i++) {
            
            Debug.Log("participant id: " + GooglePlayRTM.Instance.currentRoom.participants[i].id + " player id: " + GooglePlayRTM.Instance.currentRoom.participants[i].playerId);
            if (GooglePlayRTM.Instance.currentRoom.participants[i].playerId == GooglePlayManager.Instance.player.playerId) {
                participantID = GooglePlayRTM.Instance.currentRoom.participants[i].id;
            }
        }

        MainGameManager.inst.participantId = participantID;

        // The name__param format is split apart again in OnServiceMessageReceived.
        networkAdapter.DistributeServiceMessage("LevelSceneLoaded__" + MainGameManager.inst.participantId);

        while (GooglePlayRTM.Instance.currentRoom.status != GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE)
            yield return new WaitForSeconds(0.2f);

        // Re-announces every half second until more than one distinct id has been heard, so
        // participants who join later still get the message.
        while (usersInScene.Count <= 1) {
            networkAdapter.DistributeServiceMessage("LevelSceneLoaded__" + MainGameManager.inst.participantId);
            yield return new WaitForSeconds(0.5f);
        }

        Debug.Log("My id: " + participantID);
        Debug.Log("Creator id: " + GooglePlayRTM.Instance.currentRoom.creatorId);

        // Each device sorts its own list, and the id that sorts first generates. For example, with
        // ids "p2" and "p1", "p1" creates the puzzle and the other waits.
        usersInScene.Sort();
        if (usersInScene[0] == participantID) {
            TestLaunch();         
        } else {
            Debug.Log("Waiting for puzzle data");
        }

        // Announcing continues until puzzle data has arrived.
        while(!puzzleInstantiated) {
            networkAdapter.DistributeServiceMessage("LevelSceneLoaded__" + MainGameManager.inst.participantId);
            yield return new WaitForSeconds(2);
        }
	}

    public void TestLaunch() {
        Debug.Log("GENERATING LEVEL DATA");
        PuzzleData puzzleData = new PuzzleData();
        puzzleData.puzzleDim = new int[] { boardWidth, boardHeight };
        RequestPuzzle(puzzleCreator, puzzleData);
    }

    public void LaunchPuzzle() {
        // The float size from MainGameManager is rounded to integers for the board.
        boardWidth = Convert.ToInt32(MainGameManager.inst.desiredPuzzleSize.x);
        boardHeight = Convert.ToInt32(MainGameManager.inst.desiredPuzzleSize.y);

        new GameObject("PUZZLE CREATOR");
        puzzleCreator = FindAndGetComponent<IPuzzleCreator>();
        puzzleMixer = FindAndGetComponent<IPuzzleMixer>();

        // level data

        levelStatistics = FindAndGetComponent<ILevelStatistics<IPuzzleElement>>();


        finishScreen = FindAndGetComponent<FinishOnlineScreenManager>();

        // Skin and level controllers are prepared before any puzzle exists, because
        // StartPuzzleInstantiating activates the controller with this skin manager.
        skinManager = transform.parent.gameObject.GetComponentInChildren<ISkinManager>();
        skinManager.Initialize();

        levelController = transform.parent.gameObject.GetComponentInChildren<ILevelPlayController<EditableElementAdapter>>();
        levelController.Initialize();

        levelLoader = FindAndGetComponent<ILevelLoader>();
        levelSaver = FindAndGetComponent<ILevelSaver>();

        networkAdapter = FindAndGetComponent<INetworkAdapter>();

        inputManager =  FindAndGetComponent<InputManager>();


        // From here on, incoming network events drive the rest of the match.
        networkAdapter.OnOnlineLevelLoaded += NetworkStatusReceived;
        networkAdapter.OnOnlineLevelPuzzleReceived += StartPuzzleInstantiating;
        networkAdapter.OnRoomStateUpdate += RoomIsReady;

        networkAdapter.OnServiceMessageReceived += OnServiceMessageReceived;

		// Each statistics update is forwarded to the network adapter, and finished results are
		// recorded by HubUserInfoManager.
		levelStatistics.statisticsUpdateAction += networkAdapter.DistribureGameState;
		levelStatistics.finishLevel += HubUserInfoManager.inst.WriteDownResult;

		finishScreen.Initialize(levelStatistics);
    }

	/// <summary>
	/// Searches the parent object and its children, so the components must live there. Returns null
	/// when none matches.
	/// </summary>
	T FindAndGetComponent<T>() {
		return transform.parent.gameObject.GetComponentInChildren<T>();
	}

    public void NetworkStatusReceived(OnlineLevelUserStatus _userStatus) {
        isMaster = _userStatus.isMaster;
    }

    public void RoomIsReady (LevelRoomUpdateParams _params) {

    }

    public void RequestPuzzle(IPuzzleCreator _puzzleCreator, PuzzleData _puzzleData) {
        _puzzleCreator.CreatePuzzle(_puzzleData, OnPuzzleCreated);
    }

    /// <summary>
    /// Only mixes and distributes the data. In this class the board is built only when puzzle bytes
    /// come back through OnOnlineLevelPuzzleReceived.
    /// </summary>
    public void OnPuzzleCreated(PuzzleData _puzzleData) {
        puzzleMixer.MixPlates(_puzzleData.puzzleElementData);
        networkAdapter.DistributeLevelData<PuzzleData>(_puzzleData);
    }

    /// <summary>
    /// The data is restored before the controller sees it. Statistics are built from the
    /// controller's elements and then follow its state changes.
    /// </summary>
    public void StartPuzzleInstantiating(byte[] _bData) {
        puzzleReceived = true;
        puzzleInstantiated = true;
        Debug.Log("DATA ON PUZZLE RECEIVED");
        PuzzleData puzzleData = networkAdapter.DeserializeObject<PuzzleData>(_bData);
        puzzleData.RestoreData();
        receivedPuzzledata = puzzleData;
        levelController.ActivateController(puzzleData, skinManager);

		levelStatistics.Initialize(levelController.GetPuzzleElementsArray());

        levelController.puzzleChageState += levelStatistics.PuzzleChangeState;

         // OnFinishLevel switches input off when the level ends.
         levelStatistics.finishLevel += OnFinishLevel;
    }

    void OnFinishLevel(FinishLevelResults _results) {
        inputManager.active = false;
    }

    void OnServiceMessageReceived(string _data) {
        Debug.Log("SERVICE MESSAGE: " + _data);

        // "LevelSceneLoaded__p2" splits into the name "LevelSceneLoaded" and the parameter "p2".
        // Any further parts are ignored.
        string[] dataStr = _data.Split(new[] { "__" }, System.StringSplitOptions.None);

        string functionName = string.Empty;
        string functionParam = string.Empty;

        if (dataStr.Length > 0)
            functionName = dataStr[0];

        if (dataStr.Length > 1)
            functionParam = dataStr[1];

        switch(functionName) {
            case "LevelSceneLoaded":
                // Repeated announcements add a participant only once.
                if (!usersInScene.Contains(functionParam)) {
                    usersInScene.Add(functionParam);
                    Debug.Log("User " + usersInScene.Count + " appeared at scene: " + functionParam);
                }
            break;
        }
    }

    public void TestMethod() {
        Debug.Log("GENERATING LEVEL DATA");
        PuzzleData puzzleData = new PuzzleData();
        puzzleData.puzzleDim = new int[] { boardWidth, boardHeight };
        RequestPuzzle(puzzleCreator, puzzleData);
    }

    public void Update() {
        // Setting distData runs one regeneration on the next frame, then clears the flag.
        if (distData) {
            distData = false;
            TestMethod();
        }
    }
}
