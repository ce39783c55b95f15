// The host: plays Unity's part (player settings, scene loading, frame loop) and reads typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Adman;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static void Main(string[] args)
    {
        // game is the scene used when no --scene is given.
        string scene = "game";
        // Arguments come in option and value pairs. An unknown option, or one missing its value
        // such as a trailing "--scene", prints usage and exits before any scene loads.
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (value == null ? "" : args[i])
            {
                case "--cloud": LANRIDORCloud.ServerUrl = value; break;
                // One host value sets both ad domains.
                case "--ads": AdmanConst.ValleroAdDomain = AdmanConst.MailruAdDomain = value; break;
                case "--scene": scene = value; break;
                case "--data": Application.persistentDataPath = value; break;
                default:
                    Console.WriteLine("usage: example [--cloud URL] [--ads HOST:PORT] [--scene game|testads|adman] [--data DIR]");
                    return;
            }
        }
        Host.Start(scene);
        string line;
        // Reads until input ends; blank lines are skipped.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Host.Run(line);
            // quit is run first, so its echo prints, and then reading stops.
            if (line.Trim() == "quit") break;
        }
    }
}

public static class Host
{
    /// <summary>
    /// Each frame advances 1/30 s of game time, so one second of wait is 30 frames.
    /// </summary>
    public const float Step = 1f / 30;
    /// <summary>
    /// Kept so the scene builder and Show can use it.
    /// </summary>
    static string scene;

    // A fresh start of the player with the given scene; SceneManager.LoadScene rebuilds the same scene.
    public static void Start(string sceneName)
    {
        scene = sceneName;
        Engine.Reset();
        // A new player process: the books are read again.
        GBNHZinit._isLoaded = false;
        Application.companyName = "Dravario";
        Application.productName = "Duel";
        Application.bundleIdentifier = "com.example.duel";
        // The builder ignores the index it is given and always rebuilds the scene stored above.
        SceneManager.sceneBuilder = i => Build.Load(scene);
        Build.Load(scene);
        // One frame runs right after the build.
        Frame();
    }

    // Runs one command line and returns what it printed (it is printed too).
    public static string Run(string commandLine)
    {
        // Console output is captured while the command runs so it can be returned; finally
        // restores the real writer even after an error.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Execute(commandLine.Trim());
        }
        catch (Exception e)
        {
            // Errors go into the captured output, so the caller sees them as text instead of an
            // exception.
            Console.WriteLine("Error: " + e.Message);
        }
        finally
        {
            Console.SetOut(console);
        }
        console.Write(output);
        return output.ToString();
    }

    static void Frame()
    {
        Engine.Frame(Step);
        // Gives network requests real time to answer while frames run faster than real time.
        Thread.Sleep(3);
    }

    static void Execute(string line)
    {
        Console.WriteLine("> " + line);
        int space = line.IndexOf(' ');
        // The command is the first word and the argument is the trimmed rest, e.g. "wait 1.5"
        // gives wait and 1.5.
        string cmd = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (cmd)
        {
            case "click": Click(arg); break;
            case "press": Pointer(arg, ExecuteEvents.pointerDownHandler); break;
            case "release": Pointer(arg, ExecuteEvents.pointerUpHandler); break;
            case "key":
                // Key names parse without regard to case, e.g. escape or Escape; a bad name
                // throws, and Run prints it as an error.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                Frame();
                break;
            case "wait":
                // Seconds become frames by rounding: 1.5 / (1/30) gives 45 frames, while 0.01
                // rounds to 0 and runs none.
                for (int i = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Step); i > 0; i--) Frame();
                break;
            case "show": Show(); break;
            // quit does nothing here; Main stops reading after it.
            case "quit": break;
            default: Console.WriteLine("Unknown command: " + line); break;
        }
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive objects, so the parts of
    /// hidden screens are ignored. The r =&gt; r test drops roots that have been destroyed.
    /// </summary>
    static T[] Active<T>() { return Build.roots.Where(r => r).SelectMany(r => r.GetComponentsInChildren<T>()).ToArray(); }

    static void Click(string name)
    {
        // The first active, enabled button with that name is the one clicked.
        var b = Active<Button>().FirstOrDefault(x => x.name == name && x.isActiveAndEnabled);
        if (b == null)
        {
            Console.WriteLine("No active button " + name);
            return;
        }
        if (!b.interactable)
        {
            Console.WriteLine(name + " is not interactable");
            return;
        }
        // A throwing listener is logged, and the frame still runs.
        try
        {
            b.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        Frame();
    }

    static void Pointer<T>(string name, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
    {
        // The first active object with that name, e.g. Block for press and release.
        var t = Active<Transform>().FirstOrDefault(x => x.name == name);
        if (t == null)
        {
            Console.WriteLine("No active object " + name);
            return;
        }
        // The event is sent only to that object's handlers, such as the Block button's
        // EventTrigger entries.
        ExecuteEvents.Execute(t.gameObject, new PointerEventData(EventSystem.current), handler);
        Frame();
    }

    // The active screen, the 3D stage, every active label, the bars and the stat levels.
    static void Show()
    {
        var mm = UnityEngine.Object.FindObjectOfType<MainManager>();
        if (mm == null)
            Console.WriteLine("Scene: " + scene);
        else
        {
            // The first screen whose own active flag is set, in MainManager's order; "none" when
            // all are hidden.
            var screen = new[] { mm.screenMM, mm.screenFirstLaunch, mm.screenFighters, mm.screenLocations, mm.screenDifficulty, mm.screenBattleGUI, mm.screenEndBattle }.FirstOrDefault(s => s.activeSelf);
            Console.WriteLine("Screen: " + (screen != null ? screen.name : "none"));
            // Lists the active children of LocationsManager, MenuFighters and BattleFighters, each
            // tagged with its manager's name.
            foreach (var c in new Component[] { LocationsManager.Instance, MenuFighters.Instance, BattleFighters.Instance })
                foreach (Transform m in c.transform)
                    if (m.gameObject.activeSelf) Console.WriteLine("  [" + c.name + "] " + m.name);
        }
        // Multi-line text prints on one line, with trailing newlines dropped and inner ones shown
        // as |.
        foreach (var t in Active<Text>()) Console.WriteLine("  " + t.name + ": " + t.text.TrimEnd('\n').Replace("\n", " | "));
        // Only images whose names end in Fill, the health and stamina bars, printed with
        // fillAmount to two decimals.
        foreach (var i in Active<Image>().Where(i => i.name.EndsWith("Fill"))) Console.WriteLine("  " + i.name + ": " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (var w in Active<WinsIndicator>()) Console.WriteLine("  " + w.name + ": " + (w.IsWin() ? "won a round" : "-"));
        // Each stat prints its name without the view prefix and its count of filled cells, e.g.
        // "Stats: Health 3 Regen 0 ...".
        foreach (var v in Active<StatsView>())
            Console.WriteLine("  " + v.name + ": " + string.Join(" ", v.statsArray.Select(s => s.name.Substring(v.name.Length) + " " + s.imgParent.Cast<Transform>().Count(c => c.GetComponent<Image>().sprite == v.filled))));
    }
}
