/*
 * Runs the level editor. On Start it gathers the creator, skin manager, level controller, loader,
 * saver and editor GUI from the parent's children. It then generates a board of the inspector-set
 * width and height and hands the result to the controller. Setting saveLevel or loadLevel, for
 * example from the inspector, makes Update save the controller's current data or load the level
 * numbered levelNum.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleEditManager : MonoBehaviour {
    public int boardWidth;
    public int boardHeight;

    public IPuzzleCreator puzzleCreator;

    public ISkinManager skinManager;
    public ILevelPlayController<EditableElementAdapter> levelController;
    public ILevelSaver levelSaver;
    public ILevelLoader levelLoader;

    public EditorGUIManager guiManager;

    public IPuzzleElement[,] elementsMatrix;
    public IPuzzleElement[] elements;

    public string savelog;

    public int levelNum;

    public bool loadLevel;
    public bool saveLevel;
    
    public void Start() {
        LaunchPuzzle();
    }

    public void LaunchPuzzle() {
        new GameObject("PUZZLE CREATOR");

        this.puzzleCreator = this.FindAndGetComponent<IPuzzleCreator>();

        skinManager = transform.parent.gameObject.GetComponentInChildren<ISkinManager>();
        skinManager.Initialize();
        levelController = transform.parent.gameObject.GetComponentInChildren<ILevelPlayController<EditableElementAdapter>>();
        levelController.Initialize();

        levelLoader = this.FindAndGetComponent<ILevelLoader>();
        levelSaver = this.FindAndGetComponent<ILevelSaver>();

        guiManager = this.FindAndGetComponent<EditorGUIManager>();

        PuzzleData data = new PuzzleData();
        //SQUARES
        data.puzzleDim = new int[2] { boardWidth, boardHeight };

        // The GUI receives the skin manager and the controller before generation starts.
        guiManager.Initialize(skinManager, levelController);
        RequestPuzzle(this.puzzleCreator, data);
    }

    /// <summary>
    /// Searches the parent's whole subtree, so components on sibling objects under the same parent
    /// are found as well.
    /// </summary>
    private T FindAndGetComponent<T>() {
        return transform.parent.gameObject.GetComponentInChildren<T>();
    }

    public void RequestPuzzle(IPuzzleCreator _puzzleCreator, PuzzleData _puzzleData) {

        _puzzleCreator.CreatePuzzle(_puzzleData, OnPuzzleCreated);
    }

    /// <summary>
    /// Generated and loaded levels both arrive here, so in either case the controller is activated
    /// with the same skin manager.
    /// </summary>
    public void OnPuzzleCreated(PuzzleData _puzzleData) {
        levelController.ActivateController(_puzzleData, skinManager);
    }

    private void SaveCurrentLevel() {
        // Saves whatever the controller holds now, including edits made since activation, under
        // the slot levelNum.
        levelSaver.SaveLevel(levelController.GetPuzzleData(), levelNum);
    }

    private void LoadCurrentLevel() {
        levelLoader.LoadLevel(levelNum, OnPuzzleCreated);
    }
    
    // Update is called once per frame
    public void Update() {
        // Each flag is cleared before it is acted on, so setting it once causes one save or one
        // load.
        if (saveLevel) {
            saveLevel = false;
            SaveCurrentLevel();
        }
        if (loadLevel) {
            loadLevel = false;
            LoadCurrentLevel();
        }
    }
}
