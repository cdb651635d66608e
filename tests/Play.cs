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
        if (change == null) return;
        change(GameManager.AA);
        DataManager.Save();
        Engine.Load(scene);
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
