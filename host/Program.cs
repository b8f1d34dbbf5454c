// The start: a console program that plays the engine's part. It registers the scenes, loads "Start",
// then reads commands from standard input, one a line, and runs 1 s of game time after each.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // GAME_DATA_DIR chooses where saved preferences live. If it is unset or empty, a
        // tile-puzzle folder under the user's local application data is used, and PlayerPrefs
        // reads and writes PlayerPrefs.json there.
        string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(dataDir))
            dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tile-puzzle");
        string assets = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
        PlayerPrefs.filePath = Path.Combine(dataDir, "PlayerPrefs.json");
        // An empty or missing GAME_ASSETS_DIR falls back to the Assets folder beside the host
        // sources. This is set before any scene is built, because builders such as Level Selection
        // read Application.dataPath.
        Application.dataPath = string.IsNullOrEmpty(assets) ? Scenes.DefaultAssetsPath : assets;

        HostConsole console = new HostConsole(Console.Out) { paced = true };
        console.Start();
        string line;
        // Each input line is one command. End of input ends the loop just as quit does, and either
        // way the process returns 0.
        while ((line = Console.ReadLine()) != null)
        {
            if (!console.Execute(line)) break;
        }
        return 0;
    }
}

/// <summary>The host's commands, as a player (or the engine's editor) would use the game.</summary>
public class HostConsole
{
    readonly TextWriter _out;
    readonly Stopwatch _clock = new Stopwatch();
    /// <summary>
    /// Counts the paced frames run since Start. Together with the clock, it gives each frame an
    /// absolute deadline of 20 ms times its count.
    /// </summary>
    long _pacedFrames;

    /// <summary>Game time follows the wall clock (a frame every 20 ms), so that two copies keep step.</summary>
    public bool paced;

    public HostConsole(TextWriter output) { _out = output; }

    public void Start()
    {
        Scenes.Register();
        EngineLoop.LoadSceneNow("Start");
        _clock.Start();
    }

    /// <summary>Runs one command line, then 1 s of game time; false on quit.</summary>
    public bool Execute(string line)
    {
        // Splits a line into the command word and the rest: "press A.B 3" gives "press" and "A.B
        // 3". A blank line returns at once and runs no game time.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1].Trim() : "";
        // This is the game time run after the command. It is 1 s by default, the given amount for
        // wait, and none for show or an unknown word. Quit returns before any time runs.
        float seconds = 1f;
        try
        {
            switch (words[0])
            {
                case "press": Press(rest); break;
                case "tap": Tap(rest); break;
                case "slot": Slot(int.Parse(rest)); break;
                case "set": SetField(rest); break;
                case "wait": seconds = float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture); break;
                case "show": Show(); seconds = 0; break;
                case "quit": return false;
                default: _out.WriteLine("unknown command: " + words[0]); seconds = 0; break;
            }
        }
        catch (Exception e)
        {
            // A failing command is reported and play goes on. Methods called through reflection
            // throw TargetInvocationException, so its inner message is shown instead. The time
            // already chosen still runs: a wait whose parse fails keeps the default 1 s.
            _out.WriteLine("command failed: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
        }
        Run(seconds);
        return true;
    }

    public void Run(float seconds)
    {
        // Seconds divided by the fixed step, rounded, gives the frame count. With a step of 0.02,
        // 1 s is 50 frames and 0.5 s is 25.
        int frames = Mathf.RoundToInt(seconds / Time.fixedDeltaTime);
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Frame();
            // From the second frame on, the pointer sits at the screen centre, so a position set
            // by tap is seen by the first frame only.
            if (i == 0) Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            if (!paced) continue;
            _pacedFrames++;
            // Deadlines count from the clock's start, not from the previous frame. After 100 paced
            // frames the target is 2000 ms, so at 1950 ms elapsed it sleeps 50 ms; a host running
            // late skips sleeping until it catches up.
            long wait = _pacedFrames * 20 - _clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
    }

    static IEnumerable<Component> ActiveComponents()
    {
        // The walk uses a copy of the object list taken when enumeration begins, so callers may
        // create or destroy objects meanwhile. Objects inactive in the hierarchy are skipped.
        foreach (GameObject go in EngineLoop.Objects.ToArray())
            if (go.activeInHierarchy)
                foreach (Component c in go.GetComponents<Component>())
                    yield return c;
    }

    static Component Find(string typeName)
    {
        // Matches the runtime type's simple name without namespace. When several components match,
        // the first in object order wins.
        Component found = ActiveComponents().FirstOrDefault(c => c.GetType().Name == typeName);
        if (found == null) throw new InvalidOperationException("no active " + typeName);
        return found;
    }

    static object Convert(string text, Type type)
    {
        // One pair of surrounding double quotes is stripped, so a value with spaces can be quoted.
        // The invariant culture means decimals take a dot, as in 0.5.
        if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"")) text = text.Substring(1, text.Length - 2);
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>press Type.Method [arg]: a button or input field wired to that method.</summary>
    void Press(string text)
    {
        string[] parts = text.Split(' ', 2);
        string[] target = parts[0].Split('.');
        // Wiring for the exact Type.Method key runs before the lookup, so a screen it activates is
        // already active when the method is found and called.
        if (Scenes.ButtonWiring.TryGetValue(parts[0], out Action wiring)) wiring();
        Component c = Find(target[0]);
        // With an argument word, the first public method of that name taking one parameter is
        // chosen, and the word is converted to that parameter's type. Without one, a method taking
        // none is chosen. A target with no dot, or no such method, throws and is reported by
        // Execute.
        int count = parts.Length > 1 ? 1 : 0;
        MethodInfo m = c.GetType().GetMethods().First(x => x.Name == target[1] && x.GetParameters().Length == count);
        object[] args = count == 0 ? new object[0] : new[] { Convert(parts[1], m.GetParameters()[0].ParameterType) };
        m.Invoke(c, args);
    }

    /// <summary>tap X Y: the mouse goes to the tile's screen point and button 0 is down for one frame.</summary>
    void Tap(string text)
    {
        int[] xy = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        // Tiles are matched by grid id. The tile's world position goes through the main camera to
        // get the screen point for the click.
        IPuzzleElement tile = Tiles().FirstOrDefault(e => e.id.x == xy[0] && e.id.y == xy[1]);
        if (tile == null) throw new InvalidOperationException("no tile " + xy[0] + " " + xy[1]);
        Input.Click(0, Camera.main.WorldToScreenPoint(tile.cTransform.position));
    }

    /// <summary>slot N: clicks the N-th active list slot.</summary>
    void Slot(int n)
    {
        // Slots are numbered from 0 in active-component order. An index out of range throws and
        // Execute reports it.
        UniversalSlotComponent[] slots = ActiveComponents().OfType<UniversalSlotComponent>().ToArray();
        slots[n].OnPointerClick(new PointerEventData());
    }

    /// <summary>set Type.field value: sets a public field, as the inspector would.</summary>
    void SetField(string text)
    {
        string[] parts = text.Split(' ', 2);
        string[] target = parts[0].Split('.');
        Component c = Find(target[0]);
        FieldInfo f = c.GetType().GetField(target[1]);
        // With no value given, the empty string is converted to the field's type.
        f.SetValue(c, Convert(parts.Length > 1 ? parts[1] : "", f.FieldType));
    }

    static IEnumerable<IPuzzleElement> Tiles()
    {
        return ActiveComponents().OfType<IPuzzleElement>();
    }

    /// <summary>The renderer's stand-in: the scene, its screens and texts, and the board.</summary>
    public void Show()
    {
        _out.WriteLine("scene: " + Application.loadedLevelName);
        List<string> screens = ActiveComponents().OfType<SceneElementShadow>().Select(s => s.name).ToList();
        if (screens.Count > 0) _out.WriteLine("screens: " + string.Join(", ", screens));
        // Texts whose direct parent holds a slot component are skipped, since each slot is printed
        // below with its name text. Empty texts are left out.
        foreach (Text t in ActiveComponents().OfType<Text>())
            if (!string.IsNullOrEmpty(t.text) && (t.transform.parent == null || t.transform.parent.GetComponent<UniversalSlotComponent>() == null)) _out.WriteLine("text " + Path(t.transform) + ": " + t.text);
        foreach (Image i in ActiveComponents().OfType<Image>())
            if (i.type == Image.Type.Filled) _out.WriteLine("bar " + Path(i.transform) + ": " + i.fillAmount.ToString("F2"));
        foreach (UniversalSlotComponent s in ActiveComponents().OfType<UniversalSlotComponent>())
            _out.WriteLine("slot: " + s.nameText.text + (s.nameText.color.a < 1 ? " (locked)" : ""));
        // Rows print from the highest y to the lowest, each row left to right, so the top row
        // comes first.
        List<IPuzzleElement> tiles = Tiles().OrderByDescending(e => e.id.y).ThenBy(e => e.id.x).ToList();
        if (tiles.Count > 0) _out.WriteLine("board (side 0 up, then clockwise; * charged):");
        foreach (IPuzzleElement e in tiles)
        {
            string open = "";
            for (int side = 0; side < e.connections.Length; side++)
                if (e.connections[side] == ConnectionType.Connected) open += "URDL"[side];
            _out.WriteLine("  " + e.id.x + " " + e.id.y + " " + string.Join("+", e.elementType).PadRight(18) + " open " + (open == "" ? "-" : open).PadRight(4) + (e.charged ? " *" : ""));
        }
    }

    static string Path(Transform t)
    {
        // Builds the path from the root down, e.g. Canvas/HUD/Timer.
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
