using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets the engine stand-in and the game's static singletons, gives each test its own data folder
/// (a copy of the host's assets), and starts the host's own scenes unpaced.
/// </summary>
public abstract class GameFixture : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();
    protected HostConsole host;

    /// <summary>What the game and the stand-ins printed.</summary>
    protected readonly StringWriter log = new StringWriter();
    /// <summary>
    /// This is read once, when the type is first used and before any fixture swaps Console.Out, so
    /// Dispose can put the real output back.
    /// </summary>
    static readonly TextWriter console = Console.Out;

    /// <summary>The service stand-ins' statics start again as in a new process.</summary>
    static void ResetStandIns()
    {
        foreach (Type t in typeof(PhotonNetwork).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("UnityEngine")) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            // Rerunning the static constructor restores the field initialisers after the fields
            // were nulled above.
            t.TypeInitializer?.Invoke(null, null);
            // A singleton's instance lives in its closed SA_Singleton<> base. GetTypes does not
            // list that base and DeclaredOnly does not reach it, so the instance is cleared here.
            if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(SA_Singleton<>))
                t.BaseType.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    protected GameFixture()
    {
        EngineLoop.Reset();
        // In the game's own assembly, only static fields that hold engine objects are nulled.
        // References into the last test's scene are dropped, while other statics keep their
        // values.
        foreach (Type t in typeof(HubUserInfoManager).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        ResetStandIns();
        Console.SetOut(log);
        UnityEngine.Random.InitState(7);
        PlayerPrefs.filePath = Path.Combine(dataDir, "PlayerPrefs.json");
        string levels = Path.Combine(dataDir, "Assets", "Resources", "Levels");
        Directory.CreateDirectory(levels);
        foreach (string file in Directory.GetFiles(Path.Combine(Scenes.DefaultAssetsPath, "Resources", "Levels")))
            File.Copy(file, Path.Combine(levels, Path.GetFileName(file)));
        Application.dataPath = Path.Combine(dataDir, "Assets");
    }

    /// <summary>Starts the game at the start scene, as the host does, and lets the logo pass.</summary>
    protected void Launch()
    {
        host = new HostConsole(output);
        host.Start();
        Run(3);
    }

    /// <summary>From the start: the first press opens the tutorial, back to the menu, then a random board.</summary>
    protected void OpenRandomSingle()
    {
        Do("press StartSceneManager.GoToRandomSingleGame", "wait 2", "press ScenesManager.LoadStartScene", "wait 2",
            "press StartSceneManager.GoToRandomSingleGame", "wait 3");
        Assert.Equal("Random Single", Application.loadedLevelName);
    }

    protected void Run(float seconds) { host.Run(seconds); }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            host.Execute(command);
            // output is not cleared between commands, so once any command fails, every later Do
            // fails too.
            Assert.DoesNotContain("command failed", output.ToString());
        }
    }

    protected string Show()
    {
        output.GetStringBuilder().Clear();
        host.Show();
        return output.ToString();
    }

    protected static T Active<T>() where T : class
    {
        foreach (GameObject go in EngineLoop.Objects)
            if (go.activeInHierarchy && go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    protected static System.Collections.Generic.List<IPuzzleElement> Tiles()
    {
        System.Collections.Generic.List<IPuzzleElement> tiles = new System.Collections.Generic.List<IPuzzleElement>();
        foreach (GameObject go in EngineLoop.Objects)
            if (go.activeInHierarchy && go.GetComponent<IPuzzleElement>() != null) tiles.Add(go.GetComponent<IPuzzleElement>());
        return tiles;
    }

    /// <summary>
    /// Only the first a.Length entries are compared, so b must be at least as long as a.
    /// </summary>
    protected static bool Same(ConnectionType[] a, ConnectionType[] b)
    {
        for (int i = 0; i < a.Length; i++)
            if (a[i] != b[i]) return false;
        return true;
    }

    /// <summary>Taps every tile that differs from its solved connections until the level is over.</summary>
    protected void SolveByTapping(Func<IPuzzleElement, ConnectionType[]> solved, Func<bool> over)
    {
        // There are at most four passes, and each taps a mismatched tile once, so no tile is
        // tapped more than four times. Tiles() is collected again on each pass, and a null target
        // skips the tile.
        for (int pass = 0; pass < 4 && !over(); pass++)
            foreach (IPuzzleElement tile in Tiles())
            {
                if (over()) return;
                ConnectionType[] want = solved(tile);
                if (want != null && !Same(tile.connections, want)) Do("tap " + tile.id.x + " " + tile.id.y);
            }
    }

    public void Dispose()
    {
        Console.SetOut(console);
        GooglePlayRTM.Instance.LeaveRoom();
        Assert.Empty(EngineLoop.Errors);
        EngineLoop.Reset();
        PlayerPrefs.filePath = null;
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
