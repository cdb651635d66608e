using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the example does, in a fresh data folder, with a seeded Random; a change to the
// save is made before the scene loads again.
static class Play
{
    public static void Begin(string scene, Action<GameAA> change = null)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "lanes-test-" + Guid.NewGuid());
        UnityEngine.Random.InitState(3);
        Program.Start(scene);
        if (change != null)
        {
            change(GameManager.AA);
            DataManager.Save();
            Engine.Load(scene);
        }
        Engine.Frame(Program.Step);
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}

static class Round
{
    // A round of the Game scene, unpaused.
    public static void Begin(Action<GameAA> change = null)
    {
        Play.Begin("Game", change);
        Program.Command("key Escape");
        Program.Run(1);
    }

    public static Transform Player { get { return GameManager.AA.PlayerObject; } }

    public static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    public static bool Shown(string name) { return GameObject.Find(name) != null; }

    // The player dies as a zombie's catch kills it.
    public static void Die() { Player.gameObject.SendMessage("Die", 1); }

    // A lane prefab from the Lanes pool laid at x, its cars stopped at z.
    public static GameObject Lay(string lane, float x, float z = 0)
    {
        GameObject g = PoolManager.Pools["Lanes"].Spawn(lane, new Vector3(x, 0, z), Quaternion.identity);
        foreach (Animation clip in g.GetComponentsInChildren<Animation>())
        {
            clip.enabled = false;
            clip.transform.localPosition = Vector3.zero;
        }
        return g;
    }

    // Clicks whichever of the named buttons is showing.
    public static void Click(params string[] names)
    {
        foreach (string name in names)
            if (Shown(name)) { Program.Click(name); return; }
        throw new Exception("none of " + string.Join(", ", names) + " is showing");
    }
}
