/*
 * Plays a stored level. It collects the scene components once, loads the level by number through
 * the ILevelLoader, and on arrival builds the board, shuffles it when a mixer exists, and prepares
 * the destroyer and camera. Finishing plays a victory sound on a win and destroys the puzzle after
 * finishDelay seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzlePlayManager : MonoBehaviour, ILevelManager {
    public ISkinManager skinManager;
    public ILevelPlayController<EditableElementAdapter> levelController;
    public ILevelLoader levelLoader;
    public ILevelStatistics<IPuzzleElement> levelStatistics;
    public IPuzzleMixer puzzleMixer;
	public IPuzzleDestroyer puzzleDestroyer;
    public ISoundManager soundManager;

	private FinishLevelScreenManager finishScreen;
	private InputManager inputManager;
    public ICameraController cameraControl;
	public string savelog;
	public int levelNum;
    public float finishDelay;
    public int boardWidth;
    public int boardHeight;

    public bool initialized = false;
	// Use this for initialization
	public void Start () {
        Initialize();
	}

    public void Initialize () {
        // The guard lets both Start and LoadLevel call this without attaching the finishLevel
        // handlers twice.
        if (!initialized) {
            skinManager = transform.parent.gameObject.GetComponentInChildren<ISkinManager>();
            skinManager.Initialize();

            levelController = transform.parent.gameObject.GetComponentInChildren<ILevelPlayController<EditableElementAdapter>>();
            levelController.Initialize();

            levelLoader = FindAndGetComponent<ILevelLoader>();
            puzzleDestroyer = FindAndGetComponent<IPuzzleDestroyer>();
            levelStatistics = FindAndGetComponent<ILevelStatistics<IPuzzleElement>>();
    		// Three handlers run when the level finishes: this manager, the controller and the
    		// user result record.
    		levelStatistics.finishLevel += OnFinishLevel;
			levelStatistics.finishLevel += levelController.OnFinishLevel;
			levelStatistics.finishLevel += UserInfoManager.userInst.WriteDownResult;

			finishScreen = FindAndGetComponent<FinishLevelScreenManager>();
    		finishScreen.Initialize(levelStatistics);

            inputManager =  FindAndGetComponent<InputManager>();

            cameraControl = FindAndGetComponent<ICameraController>();

            soundManager = FindAndGetComponent<ISoundManager>();

            inputManager.Initialize(levelStatistics.finishLevel, null);

            

            PuzzleData puzzleData = new PuzzleData();
            puzzleData.puzzleDim = new int[] { boardWidth, boardHeight };

            initialized = true;
        }
    }

    public void RequestPuzzle(IPuzzleCreator _puzzleCreator, PuzzleData _puzzleData) {
        _puzzleCreator.CreatePuzzle(_puzzleData, OnPuzzleCreated);
    }

    public void LaunchPuzzle() {
        
    }

	T FindAndGetComponent<T>() {
		return transform.parent.gameObject.GetComponentInChildren<T>();
	}

    public void OnPuzzleCreated(PuzzleData _puzzleData) {
        levelController.ActivateController(_puzzleData, skinManager);
        levelStatistics.Initialize(levelController.GetPuzzleElementsArray());
        levelController.puzzleChageState += levelStatistics.PuzzleChangeState;

        // The mixer is looked up for each puzzle and is optional; without one, the elements stay
        // in their loaded order.
        puzzleMixer = FindAndGetComponent<IPuzzleMixer>();

        if (puzzleMixer != null) {
            puzzleMixer.MixPlates(levelController.GetPuzzleElementsArray());
        }
        puzzleDestroyer.Initialize(levelController.GetPuzzleElementsArray());
		levelController.OnElementInteraction(null);

        // puzzleDim is read as width at index 0 and height at index 1.
        cameraControl.Initialize(_puzzleData.puzzleDim[0], _puzzleData.puzzleDim[1]);
    }

    void LoadCurrentLevel() {

    }

	/// <summary>
	/// LoadLevel can be reached through MainGameManager before Start runs, so initializing here
	/// makes sure levelLoader is set.
	/// </summary>
	public void LoadLevel(int _lvlNum) {
        if (!initialized)
            Initialize();
        // OnPuzzleCreated receives the loaded data; the loaders shown call it synchronously.
        levelLoader.LoadLevel(_lvlNum, OnPuzzleCreated);
	}

    void OnFinishLevel(FinishLevelResults _results) {
        if (_results.victory)
            soundManager.PlaySound("victory");

        // Destruction is delayed by finishDelay seconds inside a coroutine instead of happening at
        // once.
        StartCoroutine (FinishRoutine() );
    }

    public IEnumerator FinishRoutine() {
        yield return new WaitForSeconds(finishDelay);
        puzzleDestroyer.Destroy();
    }

	// Update is called once per frame
	public void Update () {
	
	}
}
