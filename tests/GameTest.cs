using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: a new data folder, a seeded random, the start program's own
/// scene, and frames driven through the engine stand-in.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest() => Launch();

    // A launch of the program on the data kept so far, as a player starts it.
    protected void Launch(int seed = 7)
    {
        Host.Echo = false;
        Host.Reset(data, seed);
        GameController.PLAY_COUNT = 0;
        GameController.RATE = 6;
        SceneBuilder.Register();
        Host.LoadScene(0);
        Host.Frame();
    }

    public void Dispose()
    {
        Assert.Empty(Host.Errors);
        Directory.Delete(data, true);
    }

    protected static void Wait(float seconds) => Host.Run(seconds);

    protected static void Press(string button)
    {
        Program.Press(button);
        Host.Frame();
    }

    protected static T Find<T>() where T : Component => Host.Find<T>();

    protected static GameObject Obj(string name) => Host.Objects.First(o => o.name == name);

    protected static string Text(string name) => Obj(name).GetComponent<TMP_Text>().text;

    protected static bool Shown(string name) => Obj(name).activeInHierarchy;

    // Starts a run from the menu, once the waiting scene has gone.
    protected static void StartRun()
    {
        Wait(1.5f);
        Press("MenuController.StartGame");
    }
}
