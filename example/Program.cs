// The program's start: loads the save, builds the first scene, runs the frame loop and takes typed
// commands, one a line (see README.md). Log lines print as they happen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame's length in seconds; every helper below advances the engine in fixed frames of
    /// 1/30 s, so half a second is 15 frames.
    /// </summary>
    public const float Step = 1f / 30;

    // The save is loaded before the first scene reads it.
    public static void Start(string scene)
    {
        Scenes.Register();
        DataManager.Load();
        Engine.Load(scene);
    }

    public static void Run(float seconds)
    {
        // The 1e-4 slack keeps float rounding from adding a frame. For 0.5 s, fifteen 1/30 steps
        // may sum to 0.49999, which is below 0.5 but not below 0.4999, so exactly 15 frames run.
        // Zero or negative seconds run none.
        for (float t = 0; t < seconds - 1e-4f; t += Step) Engine.Frame(Step);
    }

    public static void Main(string[] args)
    {
        Application.logMessageReceived += (text, stack, type) => Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        Start(args.Length > 0 ? args[0] : "Intro");
        Engine.Frame(Step);
        string scene = Application.loadedLevelName, line;
        Console.WriteLine("Scene: " + scene);
        while ((line = Console.ReadLine()) != null)
        {
            // A command that lacks an argument or has one that will not parse throws here. The
            // error is reported and the loop goes on; only "quit" or the end of input ends it.
            try { if (!Command(line)) break; }
            catch (Exception e) { Console.WriteLine("Bad command: " + e.Message); }
            // A command may have switched scenes, since a pending load runs at the end of a frame.
            // When it did, the new name is printed and one more frame lets the new scene start.
            if (scene == Application.loadedLevelName) continue;
            Console.WriteLine("Scene: " + (scene = Application.loadedLevelName));
            Engine.Frame(Step);
        }
    }

    public static bool Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        switch (w[0])
        {
            case "up": Axis("Vertical", 1); break;
            case "down": Axis("Vertical", -1); break;
            case "left": Axis("Horizontal", -1); break;
            case "right": Axis("Horizontal", 1); break;
            case "swipe": Swipe(w[1]); break;
            case "tap": Vector3 at = new Vector3(F(w[1]), F(w[2]), 0); Touch(at, at); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Engine.Frame(Step); break;
            case "click": Click(w[1]); break;
            case "wait": Run(F(w[1])); break;
            case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), 0); Run(0.5f); break;
            case "show": Show(); break;
            case "quit": return false;
            default: Console.WriteLine("Unknown command: " + w[0]); break;
        }
        return true;
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Axis(string axis, float value)
    {
        Input.SetAxis(axis, value);
        Engine.Frame(Step);
        Input.SetAxis(axis, 0);
        // The axis is held for exactly one frame and then released, and the game gets 15 more
        // frames to react.
        Run(0.5f);
    }

    public static void Swipe(string direction)
    {
        Vector3 from = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // Any direction word other than up, down or left swipes right. Every swipe covers 200
        // pixels from the screen centre.
        Vector3 by = direction == "up" ? new Vector3(0, 200, 0) : direction == "down" ? new Vector3(0, -200, 0)
            : direction == "left" ? new Vector3(-200, 0, 0) : new Vector3(200, 0, 0);
        Touch(from, from + by);
    }

    /// <summary>
    /// The press and the release land on consecutive frames, so the gesture reads as a move from
    /// "from" to "to"; a tap passes the same point twice.
    /// </summary>
    public static void Touch(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.SetMouseButton(true);
        Engine.Frame(Step);
        Input.mousePosition = to;
        Input.SetMouseButton(false);
        Engine.Frame(Step);
        Run(0.5f);
    }

    public static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        Button button = target ? target.GetComponent<Button>() : null;
        // A missing object, an object without a Button, or a Click that returns false all give the
        // same message, and the frame still runs.
        if (!button || !button.Click()) Console.WriteLine("No active button " + name);
        Engine.Frame(Step);
    }

    static void Show()
    {
        Console.WriteLine("Scene: " + Application.loadedLevelName);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine(text.name + ": " + text.text);
    }
}
