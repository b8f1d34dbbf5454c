/*
 * Generates a random single-player puzzle sized by the player's progress. After collecting the
 * scene components, it takes width and height from HubUserInfoManager's puzzleConfigs at the
 * achieved-level index, or 9 by 8 past the end. It then asks the creator for a puzzle. When the
 * puzzle arrives it is mixed, activated and connected to statistics, input and the solver.
 * LaunchPuzzle is virtual and finishScreen protected for derived classes.
 */
using UnityEngine;

public class PuzzleRandomSingleManager : MonoBehaviour {
    public int boardWidth;
    public int boardHeight;
    public IPuzzleCreator puzzleCreator;
    public IPuzzleMixer puzzleMixer;
    public ISkinManager skinManager;
    public ILevelPlayController<EditableElementAdapter> levelController;
    public ILevelSaver levelSaver;
    public ILevelLoader levelLoader;
    public ILevelStatistics<IPuzzleElement> levelStatistics;
    public IPuzzleSolver puzzleSolver;
    public InputManager inputManager;

    protected FinishLevelScreenManager finishScreen;
    public IPuzzleElement[,] elementsMatrix;
    public IPuzzleElement[] elements;
    public string savelog;
    public int levelNum;
    public bool loadLevel;
    public bool saveLevel;
    public bool isMaster;

    public bool distData;

    // Use this for initialization
    public void Start() {
        LaunchPuzzle();
    }

    public virtual void LaunchPuzzle() {
        new GameObject("PUZZLE CREATOR");
        puzzleCreator = FindAndGetComponent<IPuzzleCreator>();
        puzzleMixer = FindAndGetComponent<IPuzzleMixer>();

        // level data
        levelStatistics = FindAndGetComponent<ILevelStatistics<IPuzzleElement>>();

        finishScreen = FindAndGetComponent<FinishLevelScreenManager>();

        inputManager = FindAndGetComponent<InputManager>();

        skinManager = transform.parent.gameObject.GetComponentInChildren<ISkinManager>();
        skinManager.Initialize();

        levelController = transform.parent.gameObject.GetComponentInChildren<ILevelPlayController<EditableElementAdapter>>();
        levelController.Initialize();

        levelLoader = FindAndGetComponent<ILevelLoader>();
        levelSaver = FindAndGetComponent<ILevelSaver>();

        puzzleSolver = FindAndGetComponent<IPuzzleSolver>();

		// Finished results are recorded by HubUserInfoManager.
		levelStatistics.finishLevel += HubUserInfoManager.inst.WriteDownResult;

		finishScreen.Initialize(levelStatistics);

        Debug.Log("GENERATING LEVEL DATA");
        // With _levelAchieved at 2 and three configs, config 2 sets the size; at 3 or more, the
        // board falls back to 9 by 8.
        if (HubUserInfoManager.inst.userData._levelAchieved < HubUserInfoManager.inst.puzzleConfigs.Length) {
            boardWidth = HubUserInfoManager.inst.puzzleConfigs[HubUserInfoManager.inst.userData._levelAchieved].width;
            boardHeight = HubUserInfoManager.inst.puzzleConfigs[HubUserInfoManager.inst.userData._levelAchieved].height;
        } else {
            boardWidth = 9;
            boardHeight = 8;
        }

        PuzzleData puzzleData = new PuzzleData();
        puzzleData.puzzleDim = new int[] { boardWidth, boardHeight };
        // The creator calls OnPuzzleCreated when the puzzle is ready.
        RequestPuzzle(puzzleCreator, puzzleData);
    }

    public void RequestPuzzle(IPuzzleCreator _puzzleCreator, PuzzleData _puzzleData) {
        _puzzleCreator.CreatePuzzle(_puzzleData, OnPuzzleCreated);
    }

    public void OnPuzzleCreated(PuzzleData _puzzleData) {
        // The raw element data is mixed before the controller activates it.
        puzzleMixer.MixPlates(_puzzleData.puzzleElementData);
        levelController.ActivateController(_puzzleData, skinManager);
        levelStatistics.Initialize(levelController.GetPuzzleElementsArray());
        // The input manager is told when the level ends.
        levelStatistics.finishLevel += inputManager.LevelEnd;

        levelController.puzzleChageState += levelStatistics.PuzzleChangeState;


        // The solver gets the same element array that the statistics track.
        puzzleSolver.Initialize(levelController.GetPuzzleElementsArray());
    }

    /// <summary>
    /// Searches the parent and its children, and returns null when nothing matches.
    /// </summary>
    protected T FindAndGetComponent<T>() {
        return transform.parent.gameObject.GetComponentInChildren<T>();
    }

    public void TestMethod() {

    }

    public void Update() {
        // Setting distData calls TestMethod once and clears the flag; TestMethod does nothing
        // here.
        if (distData) {
            distData = false;
            TestMethod();
        }
    }
}
