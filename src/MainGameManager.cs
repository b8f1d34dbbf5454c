/*
 * Holds settings that span scenes, such as the level number, puzzle size and online ids. LoadLevel
 * stores the number and asks ScenesManager for the play scene. When that scene is ready, the
 * number goes to an ILevelManager found under the SCENE SCRIPTS object. The level selection scene
 * instead receives LoadLevel as its callback.
 */
using UnityEngine;

public class MainGameManager : MonoBehaviour {
    public bool testLevelLoad = false;
    public int playLevelNum = 0;

    public bool testLevelSelection = false;

    public int selectedCustomTier;

    public string onlineRoomCode;

    public string participantId;

    public static MainGameManager inst;

    public Vector2 desiredPuzzleSize = new Vector2(7, 6);

	// Use this for initialization
    void Awake() {
        // Only the first instance becomes inst, and a later one is not registered.
        if (inst == null) {
            inst = this;
        }
    }

    void Start() {
        if (testLevelLoad)
            OnLevelSceneReady();

        if (testLevelSelection)
            OnLevelSelectionReady();

        // Subscribed after the test flags run, so those calls act on the scene already open.
        ScenesManager.inst.newSceneLoadedAction += NewSceneLoaded;
    }

    public void LoadLevel(int _lvlNum) {
        playLevelNum = _lvlNum;
        ScenesManager.inst.LoadLevelPlayScene(OnLevelSceneReady);
    }

    public void OnLevelSceneReady() {
        GameObject scriptsGO = GameObject.Find("SCENE SCRIPTS");

        if (scriptsGO == null) {
            Debug.LogError("No Scene Scripts game object");
            return;
        }

        Debug.Log("scene: " + Application.loadedLevelName);

        ILevelManager levelPlayManager = scriptsGO.GetComponentInChildren<ILevelManager>();

        if (levelPlayManager == null) {
            Debug.LogError("No scripts imolementing ILevelManager interface");
            return;
        }

        levelPlayManager.LoadLevel(playLevelNum);
    }

    public void OnLevelSelectionReady() {
        GameObject scriptsGO = GameObject.Find("SCENE SCRIPTS");

        if (scriptsGO == null) {
            Debug.LogError("No Scene Scripts game object");
            return;
        }

        LevelSelectionManager levelPlayManager = scriptsGO.GetComponentInChildren<LevelSelectionManager>();

        if (levelPlayManager == null) {
            Debug.LogError("No scripts imolementing ILevelManager interface");
            return;
        }

        levelPlayManager.Initialize(LoadLevel);
    }

    void NewSceneLoaded() {
        // The check matches the scene name exactly, so renaming the scene stops this setup.
        if (Application.loadedLevelName == "Level Selection")
            OnLevelSelectionReady();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
