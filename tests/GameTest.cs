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

/// <summary>
/// A store that takes payment, for tests only: the store stand-in always answers unpaid.
/// </summary>
public sealed class PaidStore : UnityEngine.Purchasing.IStoreController
{
    public void InitiatePurchase(string id) =>
        Purchaser.Instance.ProcessPurchase(new UnityEngine.Purchasing.PurchaseEventArgs(
            new UnityEngine.Purchasing.Product(new UnityEngine.Purchasing.ProductDefinition(id, UnityEngine.Purchasing.ProductType.Consumable))));
}

/// <summary>
/// Plays a run as a player would: watches the road ahead of each car (what `show` lists) and
/// presses LeftDown or RightDown to pick up gas cans and to miss cars and blocks.
/// </summary>
public static class Autopilot
{
    static readonly System.Reflection.FieldInfo velLeft = typeof(PlayerController).GetField("velLeft", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
    static readonly System.Reflection.FieldInfo velRight = typeof(PlayerController).GetField("velRight", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    public static void Drive(float seconds, Func<bool> until = null)
    {
        int frames = (int)(seconds * 60);
        for (int i = 0; i < frames && !(until?.Invoke() ?? false); i++)
        {
            var pc = Host.Find<PlayerController>();
            if (pc != null && pc.enabled && !pc.isDead && Time.timeScale > 0)
            {
                Steer(pc, true);
                Steer(pc, false);
            }
            Host.Frame();
        }
    }

    static void Steer(PlayerController pc, bool left)
    {
        int inner = left ? 3 : -3, outer = left ? 8 : -8;
        float vel = (float)(left ? velLeft : velRight).GetValue(pc);
        int heading = (left ? vel == -1f : vel == 1f) ? inner : outer;
        int other = heading == inner ? outer : inner;
        var ahead = Show.Ahead(left, 70);
        float Hazard(int lane, float within) => ahead.Where(a => a.tag == "Block" && (a.lane == lane || a.lane == 0 && lane == inner) && a.metres >= -2 && a.metres <= within)
            .Select(a => (float)a.metres).DefaultIfEmpty(float.MaxValue).Min();
        var gas = ahead.FirstOrDefault(a => a.tag == "Gas" && a.metres > 0);
        bool want;
        if (gas.tag != null && gas.lane != heading)
            want = Hazard(gas.lane, gas.metres + 2) == float.MaxValue || Hazard(heading, 30) < Hazard(gas.lane, 70);
        else if (gas.tag != null && Hazard(heading, gas.metres + 2) > gas.metres)
            want = false;
        else
            want = Hazard(heading, 32) < float.MaxValue && Hazard(other, 18) == float.MaxValue;
        if (!want) return;
        if (left) pc.LeftDown(); else pc.RightDown();
    }
}
