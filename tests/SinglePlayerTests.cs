/*
 * Plays single-player flows end to end through host commands: first launch and restore, random,
 * tutorial, custom-size and stored levels, the level editor and scene fades. Each test starts from
 * Launch and moves between scenes with press, tap, slot, set and wait commands. It then checks the
 * loaded scene name, on-screen text and the player's saved data. Boards are solved by tapping
 * tiles until they match a target set of sides.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Single-player play, run as a player runs it through the host's commands.</summary>
public class SinglePlayerTests : GameFixture
{
    [Fact]
    public void LaunchCreatesThePlayerAndASecondRunRestoresIt()
    {
        Launch();
        Assert.Contains("screens: Menu", Show());
        // A first launch creates a player with 100 coins, an empty name and tier 0, and offers a
        // name.
        HubPlayerData player = HubUserInfoManager.inst.userData;
        Assert.True(player.firstLaunch);
        Assert.Equal(100, player._silver);
        Assert.Equal("", player.playerName);
        Assert.Contains("text Canvas/Menu/Tier Name: 0 level: Novice", Show());
        Assert.Contains("Name Offer", Show());
        // An empty submitted name is replaced by a generated one starting with player_.
        Do("press NameSubmitReminderController.SubmitName \"\"");
        Assert.StartsWith("player_", HubUserInfoManager.inst.userData.playerName);
        string name = HubUserInfoManager.inst.userData.playerName;

        // Clearing the engine loop and both static instances leaves the relaunch only stored data.
        // The name must survive and the name offer must not return.
        EngineLoop.Reset();
        IntersceneData.inst = null;
        HubUserInfoManager.inst = null;
        PlayerPrefs.filePath = PlayerPrefs.filePath;
        Launch();
        Assert.Equal(name, HubUserInfoManager.inst.userData.playerName);
        Assert.DoesNotContain("Name Offer", Show());
    }

    [Fact]
    public void RandomSinglePuzzleIsPlayedToAWinAndTheNextBoardOpens()
    {
        Launch();
        OpenRandomSingle();
        // A random board here has 16 tiles.
        Assert.Equal(16, Tiles().Count);

        IPuzzleElement seed = Tiles().Find(t => t.elementType.Contains(PuzzleElementType.Seed));
        ConnectionType[] before = (ConnectionType[])seed.connections.Clone();
        Do("tap " + seed.id.x + " " + seed.id.y);
        // A tap turns the tile a quarter: the new side 0 is the old side 3.
        Assert.Equal(before[3], seed.connections[0]);
        Assert.Matches(@"text Canvas/HUD/Timer: 00:\d\d", Show());

        LevelCountDownStatistics stats = Active<LevelCountDownStatistics>();
        SolveByTapping(t => t.elData.correctConnections, () => stats.currentNodesNum == stats.totalNodesNum);
        Assert.Equal("Smart Win!", Active<FinishLevelScreenManager>().UpperLabelText.text);
        int points = HubUserInfoManager.inst.userData._pointsTotal;
        // The total is at least 10 points per connected node, and the save file holds the player
        // record right after the win.
        Assert.True(points >= stats.totalNodesNum * 10);
        Assert.Contains("Hub player data", File.ReadAllText(PlayerPrefs.filePath));

        Do("wait 2", "press FinishLevelScreenManager.ShowFinalResults", "wait 4");
        Assert.Contains("screens: Finish", Show());
        // On the results screen the shadow is off and the counter settles on the saved total.
        Assert.False(Active<FinishLevelScreenManager>().fifshScreenGO.GetComponent<SceneElementShadow>().active);
        Assert.Equal(points.ToString(), Active<GradualDigitCounter>().digitsText.text);
        Do("press FinishLevelScreenManager.NextLevel", "wait 3");
        Assert.Equal("Random Single", Application.loadedLevelName);
        // Next opens a new random board with the finish label cleared.
        Assert.Equal("", Active<FinishLevelScreenManager>().UpperLabelText.text);
    }

    [Fact]
    public void TutorialIsWonThenReplayedThenLeftForARandomBoard()
    {
        Launch();
        Do("press StartSceneManager.GoToRandomSingleGame", "wait 3");
        // The first random game after launch opens the tutorial instead.
        Assert.Equal("Tutorial", Application.loadedLevelName);
        LevelStatistics stats = Active<LevelStatistics>();
        SolveByTapping(t => t.elData.correctConnections, () => stats.currentNodesNum == stats.totalNodesNum);
        Do("wait 2");
        Assert.Equal("Smart Win!", Active<FinishTutorialScreen>().UpperLabelText.text);
        Assert.Contains("screens: Finish", Show());

        Do("press FinishTutorialScreen.ReplayLevel", "wait 2");
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Do("press FinishTutorialScreen.NextLevel", "wait 2");
        Assert.Equal("Random Single", Application.loadedLevelName);
    }

    [Fact]
    public void CustomSizeIsChosenFromTheUnlockedSizesAndPlayed()
    {
        Launch();
        // Tier 1 with the first-launch flag cleared, saved and followed by a start-scene reload,
        // shows the custom button.
        HubUserInfoManager.inst.userData._levelAchieved = 1;
        HubUserInfoManager.inst.userData.firstLaunch = false;
        HubUserInfoManager.inst.SaveUserData();
        Do("press ScenesManager.LoadStartScene", "wait 3");
        Assert.True(GameObject.Find("Custom").activeSelf);

        Do("press CustomScreenSelectionController.ShowCustomPuzzleButtons");
        string shown = Show();
        // Tier 1 unlocks 4 x 4 and 5 x 5 but not 6 x 6.
        Assert.Contains("slot: 4 x 4", shown);
        Assert.Contains("slot: 5 x 5", shown);
        Assert.DoesNotContain("6 x 6", shown);
        // A click carrying a large pointer delta, here -40 across, loads nothing, so the start
        // scene stays.
        Active<UniversalSlotComponent>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(-40, -3) });
        Run(3);
        Assert.Equal("Start", Application.loadedLevelName);
        // Slot 1 opens a 25-tile board with custom tier 1 selected.
        Do("slot 1", "wait 3");
        Assert.Equal("Custom Single", Application.loadedLevelName);
        Assert.Equal(1, MainGameManager.inst.selectedCustomTier);
        Assert.Equal(25, Tiles().Count);

        CustomLevelCountDownStatistics stats = Active<CustomLevelCountDownStatistics>();
        SolveByTapping(t => t.elData.correctConnections, () => stats.currentNodesNum == stats.totalNodesNum);
        Assert.Equal("Smart Win!", Active<FinishLevelScreenManager>().UpperLabelText.text);
        Do("wait 2", "press MoveToCustomPuzzleLevel.NextCustomPuzzleLevel", "wait 3");
        Assert.Equal("Custom Single", Application.loadedLevelName);
    }

    /// <summary>Gives one dead end of a stored level a type that no tile prefab has.</summary>
    static void LeaveOneDeadEndWithoutAPrefab(PuzzleData level, string fileName)
    {
        // The first dead end found is retyped and the level is written back under the given file
        // name, so the next load reads the change.
        System.Array.Find(level.puzzleElementData, d => d.elementType.Contains(PuzzleElementType.DeadEnd_type)).elementType =
            new System.Collections.Generic.List<PuzzleElementType> { PuzzleElementType.InPort_type };
        LevelLoader_Files.SaveLevelConfiguration(level, fileName);
    }

    [Fact]
    public void StoredLevelIsChosenPlayedAndWonAndTheBoardBubblesAway()
    {
        Launch();
        // For this player, level selection shows level 1 open and levels 2 and 3 locked.
        Do("press StartSceneManager.GoToRandomSingleGame", "wait 2", "press ScenesManager.LoadStartScene", "wait 3",
            "press StartSceneManager.GoToLevelSelection", "wait 2");
        Assert.Equal("Level Selection", Application.loadedLevelName);
        string shown = Show();
        Assert.Contains("slot: Level 1\n", shown);
        Assert.Contains("slot: Level 2 (locked)", shown);
        Assert.Contains("slot: Level 3 (locked)", shown);

        PuzzleData stored = LevelLoader_Files.Load("0") as PuzzleData;
        LeaveOneDeadEndWithoutAPrefab(stored, "0");
        Do("slot 0", "wait 2");
        Assert.Equal("Level Play", Application.loadedLevelName);
        // The retyped dead end gets no tile, so the board is one shorter than the stored data.
        Assert.Equal(stored.puzzleElementData.Length - 1, Tiles().Count);
        LevelStatistics stats = Active<LevelStatistics>();
        // Targets come from the stored data by matching tile ids, because the board lacks one
        // stored entry.
        SolveByTapping(t => System.Array.Find(stored.puzzleElementData, d => d.id.x == t.id.x && d.id.y == t.id.y).connections,
            () => stats.currentNodesNum == stats.totalNodesNum);
        Do("wait 2");
        Assert.Equal(1, UserInfoManager.userInst.userData._levelAchieved);
        // Winning raises the achieved level to 1, and after the wait the tiles have shrunk below a
        // tenth of their scale.
        Assert.True(Tiles()[0].cTransform.localScale.x < 0.1f);
    }

    [Fact]
    public void EditorSwapsATileSavesTheLevelAndLoadsItBack()
    {
        Launch();
        Do("press ScenesManager.LoadFreeLevelEditScene", "wait 3");
        Assert.Equal("Level Edit", Application.loadedLevelName);
        // The free editor starts with a 6 x 6 grid and 11 palette slots.
        Assert.Equal(36, Tiles().Count);
        Assert.Equal(11, Active<ElementsVisualList>().slotsDict.Count);

        Do("tap 0 0", "slot 3", "wait 1");
        IPuzzleElement swapped = Tiles().Find(t => t.id.x == 0 && t.id.y == 0);
        Assert.Equal(new[] { PuzzleElementType.I_type }, swapped.elementType.ToArray());
        Assert.Contains(swapped, Active<LevelEditController>().GetPuzzleElementsArray());

        // Saving as level 5 writes Level_5.ab under Resources/Levels. After a further edit,
        // loading it again keeps tile 0 0 as saved and the grid at 36.
        Do("set PuzzleEditManager.levelNum 5", "set PuzzleEditManager.saveLevel true");
        Assert.True(File.Exists(Path.Combine(Application.dataPath, "Resources", "Levels", "Level_5.ab")));
        Do("tap 1 0", "slot 5", "set PuzzleEditManager.loadLevel true", "wait 1");
        Assert.Equal(new[] { PuzzleElementType.I_type }, Tiles().Find(t => t.id.x == 0 && t.id.y == 0).elementType.ToArray());
        Assert.Equal(36, Tiles().Count);

        // With step 1.5 the reload spaces tiles 1.5 apart, so tile 0 0 sits 1.5 left of tile 1 0.
        Do("set LevelEditController.step 1.5", "set PuzzleEditManager.loadLevel true", "wait 1", "tap 0 0", "slot 5", "wait 1");
        Assert.Equal(Tiles().Find(t => t.id.x == 1 && t.id.y == 0).cTransform.position.x - 1.5f, Tiles().Find(t => t.id.x == 0 && t.id.y == 0).cTransform.position.x, 3);

        // A dead end with no prefab in the saved level leaves the reloaded editor grid at 35
        // tiles.
        LeaveOneDeadEndWithoutAPrefab(LevelLoader_Files.Load("5") as PuzzleData, "5");
        Do("set PuzzleEditManager.loadLevel true", "wait 1");
        Assert.Equal(35, Tiles().Count);
    }

    [Fact]
    public void SceneChangesFadeThroughTheOverlayAndTheMenuReloadsThePlayer()
    {
        Launch();
        ScenesManager.inst.LoadLevelSelectionScene();
        Run(0.2f);
        // A scene change fades the overlay fully in within 0.2 seconds, and out again after the
        // next second.
        Assert.Equal(1f, IntersceneShadow.inst.canvasGroup.alpha);
        Do("wait 1");
        Assert.Equal(0f, IntersceneShadow.inst.canvasGroup.alpha);

        HubUserInfoManager.inst.userData._silver = 5;
        // Going to the menu reloads the player from storage, so the unsaved 5 coins give way to
        // the saved 100.
        Do("press LevelPlayScreenManager.GoToMenu", "wait 2");
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Equal(100, HubUserInfoManager.inst.userData._silver);
    }
}
