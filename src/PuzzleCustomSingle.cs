/*
 * Starts a custom single-player puzzle when the object starts. LaunchPuzzle gathers the puzzle
 * services from the parent's children and initializes the skin manager and level controller. It
 * links level completion to the hub's result recording, picks the board size from the selected
 * custom tier, and passes a size-only PuzzleData to RequestPuzzle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleCustomSingle : PuzzleRandomSingleManager
{
    private void Start() {
        LaunchPuzzle();
    }

    public override void LaunchPuzzle() {
        // The new object gets no components here; the creator is looked up separately on the next
        // line.
        new GameObject("PUZZLE CREATOR");

        this.puzzleCreator = this.FindAndGetComponent<IPuzzleCreator>();
        puzzleMixer = this.FindAndGetComponent<IPuzzleMixer>();

        levelStatistics = this.FindAndGetComponent<ILevelStatistics<IPuzzleElement>>();
        finishScreen = this.FindAndGetComponent<FinishLevelScreenManager>();
        inputManager = this.FindAndGetComponent<InputManager>();

        skinManager = transform.parent.gameObject.GetComponentInChildren<ISkinManager>();
        // The skin manager and level controller are initialized here, before the puzzle is
        // requested at the end of this method.
        skinManager.Initialize();
        levelController = transform.parent.gameObject.GetComponentInChildren<ILevelPlayController<EditableElementAdapter>>();
        levelController.Initialize();

        levelLoader = this.FindAndGetComponent<ILevelLoader>();
        levelSaver = this.FindAndGetComponent<ILevelSaver>();
        
        puzzleSolver = this.FindAndGetComponent<IPuzzleSolver>();

        // Every finished level is reported to the hub's result recorder, and the finish screen is
        // built around the same statistics object.
        levelStatistics.finishLevel += HubUserInfoManager.inst.WriteDownResult;
        finishScreen.Initialize(levelStatistics);
        Debug.Log("GENERATING CUSTOM PUZZLE LEVEL DATA");

        // A selected tier past the last config falls back to a fixed 9x8; otherwise the size comes
        // from the selected custom tier, not from the achieved level.
        if (MainGameManager.inst.selectedCustomTier < HubUserInfoManager.inst.puzzleConfigs.Length) {

            boardWidth = HubUserInfoManager.inst.puzzleConfigs[MainGameManager.inst.selectedCustomTier].width;
            boardHeight = HubUserInfoManager.inst.puzzleConfigs[MainGameManager.inst.selectedCustomTier].height;
        }
        else {

            boardWidth = 9;
            boardHeight = 8;
        }
        
        // Only the size is filled in; for a tier past the configs this is {9, 8}, and the creator
        // produces the element data.
        PuzzleData data = new PuzzleData();
        data.puzzleDim = new int[2] { boardWidth, boardHeight }; //HEXAGONS

        RequestPuzzle(this.puzzleCreator, data);
    }

    // Update is called once per frame
    void Update() {
    }
}
