/*
 * Sets up a tutorial puzzle sized by the component's own boardWidth and boardHeight. It collects
 * the scene components and requests a puzzle from the creator. When the puzzle arrives it is
 * mixed, activated and connected to statistics and the solver. Results go to HubUserInfoManager,
 * and the finish screen reads the same statistics.
 */
using UnityEngine;

public class PuzzleTutorialManager : MonoBehaviour {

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
    private FinishTutorialScreen finishScreen;
	public IPuzzleElement[,] elementsMatrix;
	public IPuzzleElement[] elements;
	public string savelog;
	public int levelNum;
	public bool loadLevel;
	public bool saveLevel;
	public bool isMaster;

	public bool distData;

	// Use this for initialization
	public void Start () {
		LaunchPuzzle();
	}

	public void LaunchPuzzle() {
		// Creates an empty object named PUZZLE CREATOR; the creator itself is looked up among the
		// parent's children.
		new GameObject("PUZZLE CREATOR");
		puzzleCreator = FindAndGetComponent<IPuzzleCreator>();
		puzzleMixer = FindAndGetComponent<IPuzzleMixer>();

		// level data
		levelStatistics = FindAndGetComponent<ILevelStatistics<IPuzzleElement>>();

		finishScreen = FindAndGetComponent<FinishTutorialScreen>();

        skinManager = transform.parent.gameObject.GetComponentInChildren<ISkinManager>();
        skinManager.Initialize();

        levelController = transform.parent.gameObject.GetComponentInChildren<ILevelPlayController<EditableElementAdapter>>();
        levelController.Initialize();

        levelLoader = FindAndGetComponent<ILevelLoader>();
        levelSaver = FindAndGetComponent<ILevelSaver>();

        puzzleSolver = FindAndGetComponent<IPuzzleSolver>();

		levelStatistics.finishLevel += HubUserInfoManager.inst.WriteDownResult;

		finishScreen.Initialize(levelStatistics);

        Debug.Log("GENERATING LEVEL DATA");
        PuzzleData puzzleData = new PuzzleData();
        // The size comes straight from the serialized fields; zeros are passed on unchanged.
        puzzleData.puzzleDim = new int[] { boardWidth, boardHeight };
        RequestPuzzle(puzzleCreator, puzzleData);
	}

    public void RequestPuzzle(IPuzzleCreator _puzzleCreator, PuzzleData _puzzleData) {
        _puzzleCreator.CreatePuzzle(_puzzleData, OnPuzzleCreated);
    }

    public void OnPuzzleCreated(PuzzleData _puzzleData) {
        // Mixing runs before activation, so the controller receives the shuffled data.
        puzzleMixer.MixPlates(_puzzleData.puzzleElementData);
        levelController.ActivateController(_puzzleData, skinManager);
        levelStatistics.Initialize(levelController.GetPuzzleElementsArray());
        // From here, each controller state change updates the statistics.
        levelController.puzzleChageState += levelStatistics.PuzzleChangeState;


        puzzleSolver.Initialize(levelController.GetPuzzleElementsArray());
    }

	/// <summary>
	/// Returns null when no matching component lies under the parent.
	/// </summary>
	T FindAndGetComponent<T>() {
		return transform.parent.gameObject.GetComponentInChildren<T>();
	}

	public void TestMethod() {
		
	}

	public void Update () {
		// Setting distData calls TestMethod once and clears the flag.
		if (distData) {
			distData = false;
			TestMethod();
		}
	}
}
