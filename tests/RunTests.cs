/*
 * Plays whole driving runs through the test host and checks the scene, saved prefs, sounds and
 * generator fields they leave behind. Facts start a run, often after Launch with a seed, then step
 * it with Autopilot, presses, or the DriveTo and Until loops. Both loops cap their frame count and
 * assert at the end, so a stalled run fails instead of hanging. While DriveTo runs, Watch and Note
 * append every placement the generator makes to spawns. When Boost is passed as the per-frame
 * action, it appends each finished speed-up to boosts. The rule tests then check these lists
 * against the game's tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// Each shortcut looks its object up again on every access, so after a Launch it reaches the
    /// new scene's instance.
    /// </summary>
    static PlayerController Pc => Find<PlayerController>();
    static GameController Gc => Find<GameController>();
    static BlockGenerator Bg => Find<BlockGenerator>();
    static SoundManagement Sm => Find<SoundManagement>();
    /// <summary>
    /// The player's local x serves as the run's distance in metres; milestones such as 1111 and
    /// 2222 are compared with it.
    /// </summary>
    static float Metres => Prefab.Instance.player.localPosition.x;
    static Transform Cam => Obj("Main Camera").transform;

    // What the generator placed, in order: side (1 left, -1 right), object, lane (0 between).
    readonly List<(int side, GameObject go, int lane, string pool)> spawns = new List<(int, GameObject, int, string)>();
    /// <summary>
    /// Last seen x of each active watched object, used by Note to tell a new placement from an
    /// object merely moving along.
    /// </summary>
    readonly Dictionary<GameObject, float> seen = new Dictionary<GameObject, float>();

    /// <summary>
    /// Scans every child of the three pools plus both gas cans; DriveTo calls it every frame so
    /// placements are noted as they happen.
    /// </summary>
    void Watch()
    {
        foreach (var pool in new[] { "CarsPool", "BlocksPool", "ItemsPool" })
            foreach (Transform t in Obj(pool).transform) Note(t.gameObject, pool);
        Note(Bg.L_GasCan, "Gas");
        Note(Bg.R_GasCan, "Gas");
    }

    void Note(GameObject go, string pool)
    {
        float x = go.transform.position.x;
        // A placement is fresh when the object is active and either was not recorded or its x
        // jumped forward by more than 30. "Not recorded" means never seen, or inactive at the last
        // scan. The jump is how an object reused without being deactivated shows up: with a last x
        // of 100, 131 counts and 125 does not.
        bool fresh = go.activeInHierarchy && (!seen.TryGetValue(go, out var last) || x > last + 30);
        if (fresh)
        {
            float z = go.transform.position.z;
            // Positive z is the left side (1) and negative the right (-1); at z 0, a y rotation
            // over 90 degrees picks left. The lane kept is z rounded, such as 3, 8, -3 or -8.
            int side = z > 0 || z == 0 && go.transform.eulerAngles.y > 90 ? 1 : -1;
            spawns.Add((side, go, (int)Math.Round(z), pool));
        }
        // Dropping inactive objects makes their next activation count as fresh wherever it lands.
        if (go.activeInHierarchy) seen[go] = x; else seen.Remove(go);
    }

    // Each speed boost seen: board type, phase and the speed change at its extreme.
    readonly List<(int type, int phase, float change)> boosts = new List<(int, int, float)>();
    /// <summary>
    /// Carries the speed-up in progress across frames: whether one ran last frame, the speed at its
    /// start, the speed furthest from that so far, and the board and phase captured at its start.
    /// </summary>
    bool boosting;
    float before, peak;
    int type, phase;

    /// <summary>
    /// Detects the edges of Gc.speedingUp, so it must run every frame, plus once after a speed-up
    /// ends, to record it. On the rising edge it captures the speed, the active board's index (-1
    /// if none) and the phase, metres / 1111 capped at 3, so 2500 m gives phase 2. Peak keeps the
    /// speed furthest from the start in either direction, so slowing boards record negative
    /// changes.
    /// </summary>
    void Boost()
    {
        if (Gc.speedingUp && !boosting)
        {
            before = peak = Pc.moveSpeed;
            type = Array.FindIndex(Find<DashBoard>().boards, b => b.activeInHierarchy);
            phase = Math.Min((int)Metres / 1111, 3);
        }
        if (Math.Abs(Pc.moveSpeed - before) > Math.Abs(peak - before)) peak = Pc.moveSpeed;
        if (!Gc.speedingUp && boosting) boosts.Add((type, phase, peak - before));
        boosting = Gc.speedingUp;
    }

    // Plays safely (Autopilot) until the distance, watching spawns and calling each frame.
    void DriveTo(float metres, Action each = null)
    {
        // At most 60 * 200 = 12000 frames; the loop also stops at the distance or on death, and
        // the run must end alive.
        for (int i = 0; i < 60 * 200 && Metres < metres && !Pc.isDead; i++)
        {
            Autopilot.Drive(Host.FrameTime);
            Watch();
            each?.Invoke();
        }
        Assert.False(Pc.isDead);
    }

    /// <summary>
    /// Steps up to seconds * 60 frames, so the default of 20 allows 1200, then asserts the
    /// condition, failing if it never held.
    /// </summary>
    static void Until(Func<bool> done, float seconds = 20)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    [Fact]
    public void StartDrivesBothCarsCountsMeterShowsClockQuestsAndIntro()
    {
        // Starting a run counts a play and shows the quest panel with a skip prompt; time stays
        // slowed until a tap, after which both cars drive level.
        StartRun();
        Assert.Equal(1, PlayerPrefs.GetInt("PlayCount"));
        Assert.True(Shown("QuestPanel"));
        Assert.True(Shown("TouchToSkip"));
        Wait(1);
        Assert.True(Time.timeScale < 1);
        Host.Tap();
        Wait(1.5f);
        Assert.False(Shown("TouchToSkip"));
        Assert.False(Shown("QuestPanel"));
        Assert.Equal(1f, Time.timeScale);
        Autopilot.Drive(2);
        Assert.Equal("45 km/h", Text("Speed"));
        float left = Show.Car(true).position.x, right = Show.Car(false).position.x;
        Assert.True(left > 30 && Math.Abs(left - right) < 1);
        Assert.Matches("^[0-9]+m$", Text("DistanceMeter"));
        // The meter may lag the player's whole metres by up to 3.
        Assert.InRange(int.Parse(Text("DistanceMeter").TrimEnd('m')), (int)Metres - 3, (int)Metres);
    }

    [Fact]
    public void EachPressSwapsThatCarsLaneAndHoldsIt()
    {
        StartRun();
        Wait(1);
        Assert.Equal(3, Show.Car(true).position.z, 0.3);
        Assert.Equal(-3, Show.Car(false).position.z, 0.3);
        // Each press moves only its own car between its inner lane (3 or -3) and outer lane (8 or
        // -8). So the second pair returns the left car to 3 and sends the right one to -8.
        Press("PlayerController.LeftDown");
        Wait(2);
        Assert.Equal(8, Show.Car(true).position.z, 0.3);
        Assert.Equal(-3, Show.Car(false).position.z, 0.3);
        Press("PlayerController.RightDown");
        Press("PlayerController.LeftDown");
        Wait(2);
        Assert.Equal(3, Show.Car(true).position.z, 0.3);
        Assert.Equal(-8, Show.Car(false).position.z, 0.3);
    }

    [Fact]
    public void TrafficKeepsComingFromPoolsMovesChangesLanesAndStepsUp()
    {
        Launch(84);
        StartRun();
        int blocks = Host.Objects.Count(o => o.CompareTag("Block"));
        bool aheadBoth = true, laneChange = false;
        DriveTo(600, () =>
        {
            // Sampled every 60th frame once past 100 m; both sides must have a block ahead at
            // every sample.
            if (Time.frameCount % 60 == 0 && Metres > 100) aheadBoth &= new[] { true, false }.All(l => Show.Ahead(l).Any(a => a.tag == "Block"));
            foreach (Transform c in Obj("CarsPool").transform)
                laneChange |= c.gameObject.activeSelf && Math.Abs(c.position.z) % 5 > 0.5f && Math.Abs(c.position.z) % 5 < 2.5f;
        });
        Assert.True(aheadBoth);
        Assert.True(laneChange);
        // The number of Block-tagged objects is unchanged, and cars are placed more than twice per
        // distinct object, so traffic is reused from the pools rather than created.
        Assert.Equal(blocks, Host.Objects.Count(o => o.CompareTag("Block")));
        var cars = spawns.Where(s => s.pool == "CarsPool").ToList();
        Assert.True(cars.Count > 2 * cars.Select(s => s.go).Distinct().Count());
        Assert.True(Pc.moveSpeed >= 47);
    }

    [Fact]
    public void DifficultyRule_RatesStepUpAt1111And2222()
    {
        // The run of the new-best test's seed, which passes 2222 m with its one continue.
        PlayerPrefs.SetInt("Top0", 150);
        Launch(112);
        StartRun();
        // Drives past the stored top of 150, then on to a crash; the rewarded-ad continue follows
        // once the result scene is up.
        Autopilot.Drive(30, () => (int)Metres > 155);
        Autopilot.Drive(100, () => Pc.isDead);
        for (int i = 0; i < 600 && !Shown("ResultScene"); i++) Host.Frame();
        Press("Extension.ShowRewardedVideoAd Continue");
        Wait(1);
        // The four difficulty values are compared as one tuple three times: before 1111 m, just
        // past it, and just past 2222 m. Only the lane-change rate and the box rate differ between
        // the checks.
        Assert.Equal((10, 0, 0, 40), (Gc.changeLaneRate, Gc.changeLaneRate2, Gc.boxRate, Bg.distance_delta));
        // Each leg also stops if a result scene appears.
        Autopilot.Drive(100, () => Metres >= 1112 || Shown("ResultScene"));
        Assert.Equal((15, 0, 0, 40), (Gc.changeLaneRate, Gc.changeLaneRate2, Gc.boxRate, Bg.distance_delta));
        Autopilot.Drive(100, () => Metres >= 2223 || Shown("ResultScene"));
        Assert.Equal((20, 0, 2, 40), (Gc.changeLaneRate, Gc.changeLaneRate2, Gc.boxRate, Bg.distance_delta));
        // The crowd stands before the third milestone.
        Assert.True(Shown("Crowd"));
        Assert.Equal(3321, Obj("Crowd").transform.position.x);
    }

    [Fact]
    public void CrashShowsResultAndSavesTopAndCoins()
    {
        StartRun();
        // A crash plays the player's clip 1. The saved top lies between 100 and the final distance
        // plus 20, and appears as both result distances. The earned coins are shown and saved.
        Until(() => Pc.isDead);
        Assert.Contains(Sm.clips[1], Sm.player.played);
        Until(() => Shown("ResultScene"), 3);
        int d = PlayerPrefs.GetInt("Top0");
        Assert.InRange(d, 100, (int)Metres + 20);
        Assert.Equal(d + "m", Text("ResultDistance"));
        Assert.Equal(d + "m", Text("ResultTop"));
        Assert.Equal(Gc.totalCoin.ToString(), Text("EarnedCoin"));
        Assert.True(Gc.totalCoin > 0);
        Assert.Equal(Gc.totalCoin, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(Find<Music>().clips[11], Find<Music>().audio.clip);
    }

    [Fact]
    public void CollectedCanGoesAndComesBackMissedCanEndsOutOfGas()
    {
        StartRun();
        var can = Bg.R_GasCan;
        // Waits for item clip 5 as the right can is collected. The can stays active a moment, is
        // gone by 0.6 s, and within 3 s returns more than 20 further ahead.
        Until(() => Sm.item.played.Contains(Sm.clips[5]));
        float x = can.transform.position.x;
        Assert.True(can.activeSelf);
        Wait(0.6f);
        Assert.False(can.activeSelf);
        Until(() => can.activeSelf && can.transform.position.x > x + 20, 3);

        // Seed 7 ends the run with player clip 2 and without the crash clip 1.
        Launch(7);
        StartRun();
        Until(() => Pc.isDead);
        Assert.Contains(Sm.clips[2], Sm.player.played);
        Assert.DoesNotContain(Sm.clips[1], Sm.player.played);
        Until(() => Shown("ResultScene"), 3);
    }

    [Fact]
    public void CoinsBoxAndNitroPickups()
    {
        Launch(84);
        StartRun();
        var gains = new HashSet<int>();
        int coins = 0;
        bool burst = false;
        DriveTo(600, () =>
        {
            // Records every distinct per-frame coin gain; a gain of 10 must show its message in
            // that same frame.
            if (Gc.totalCoin != coins) gains.Add(Gc.totalCoin - coins);
            if (Gc.totalCoin - coins == 10) Assert.Equal("+ 10", Text("Message"));
            // A burst means exactly ten active BoxCoin clones in one frame.
            burst |= Host.Objects.Count(o => o.name == "BoxCoin(Clone)" && o.activeSelf) == 10;
            coins = Gc.totalCoin;
            Boost();
        });
        Assert.Equal(new[] { 1, 5, 10 }, gains.OrderBy(g => g));
        Assert.True(burst);
        Assert.Equal(coins.ToString(), Text("CoinText"));
        // At least one boost must come from board 0, 1 or 2 and reach that board's value in row 0
        // of nitro_IM, whatever its phase.
        Assert.Contains(boosts, b => b.type >= 0 && b.type < 3 && b.change >= GameController.nitro_IM[0, b.type]);
    }

    [Fact]
    public void CameraTweensToRoadViewFollowsAndShakesOnCrash()
    {
        // The camera starts at its pre-run position and, once its position tween ends, holds the
        // road view. Its x gap to the player may drift by at most 1.5 between 60 and 100 m.
        Assert.Equal(new Vector3(-40, 12, 18), Cam.position);
        StartRun();
        Until(() => !Cam.GetComponent<TweenPosition>().enabled, 5);
        Assert.Equal(32.99f, Cam.position.y, 0.01);
        Assert.Equal(-5.78f, Cam.position.z, 0.01);
        Assert.Equal(43.24f, Cam.eulerAngles.x, 0.1);
        Until(() => Metres > 60);
        float gap = Cam.position.x - Metres;
        Until(() => Metres > 100, 5);
        Assert.InRange(Cam.position.x - Metres - gap, -1.5f, 1.5f);
        // A shake stopped halfway, as a nitro stops the dash's at a continue, leaves the next free.
        var follow = CameraFollow.Instance;
        follow.StartCoroutine(follow.Shake(0.15f, 3f));
        follow.StopAll();
        Host.Frame();
        // Taken a frame after the stopped shake as the resting height; the crash must move the
        // camera more than 0.01 from it within 20 frames and settle within 0.15 of it after 4 s.
        float y = Cam.position.y;
        Until(() => Pc.isDead);
        bool shook = false;
        for (int i = 0; i < 20; i++) { Host.Frame(); shook |= Math.Abs(Cam.position.y - y) > 0.01f; }
        Assert.True(shook);
        Wait(4);
        Assert.Equal(y, Cam.position.y, 0.15);
        // A short screen shake started while a long one runs takes over from it.
        follow.ShakeScreen(0.35f, 2f);
        Host.Frame();
        follow.ShakeScreen(0.35f, 0.2f);
        // If the 2-second shake were still running after 1 s, the camera would move between these
        // two frames; it must stand still.
        Wait(1);
        var rest = Cam.position;
        Host.Frame();
        Assert.Equal(rest, Cam.position);
    }

    [Fact]
    public void RoadsideMilestonesTopMarkerAndEffects()
    {
        PlayerPrefs.SetInt("Top0", 500);
        Launch(84);
        // The top sign shows the saved 500 and stands at x 500.
        Assert.Equal("Top 500M", Obj("TopSign").GetComponent<TMPro.TextMeshPro>().text);
        Assert.Equal(500, Obj("TopDistance").transform.position.x);
        StartRun();
        Autopilot.Drive(3);
        // The newest smoke puff must have grown and be partly faded 0.35 s later, and be inactive
        // 0.5 s after that.
        var puff = Host.Objects.Last(o => o.name == "Smoke(Clone)");
        float small = puff.transform.localScale.x;
        var mat = puff.GetComponent<MeshRenderer>().material;
        Autopilot.Drive(0.35f);
        Assert.True(puff.transform.localScale.x > small);
        Assert.InRange(mat.color.a, 0.3f, 0.7f);
        Autopilot.Drive(0.5f);
        Assert.False(puff.activeSelf);
        Assert.Equal("1111m", Obj("MileSign").GetComponent<TMPro.TextMeshPro>().text);
        Assert.Equal(1111, Obj("MileStone").transform.position.x);
        DriveTo(600);
        // Active roadside pieces must include one less than 17 m behind the player and none more
        // than 260 m behind.
        var roadsideX = Obj("SideWay").GetComponentsInChildren<Destroy>(false).Select(d => d.transform.position.x).ToList();
        Assert.Contains(roadsideX, x => x > Metres - 17);
        Assert.All(roadsideX, x => Assert.True(x > Metres - 260));
    }

    [Fact]
    public void GasRule_AnEmptySideGetsItsCanNextUnlessInvincible()
    {
        Launch(84);
        StartRun();
        var cans = new[] { Bg.L_GasCan, Bg.R_GasCan };
        bool[] empty = { false, false };
        int seenCount = 0, refills = 0, dashSpawns = 0;
        // Each call judges only the spawns added since the last call, against which cans were
        // inactive at that last call. While invincible, no can may be placed. Otherwise a side
        // whose can was missing must get exactly that can next. Side 1 maps to index 0, the left
        // can.
        Action check = () =>
        {
            foreach (var s in spawns.Skip(seenCount))
            {
                if (Pc.invinsible) { dashSpawns++; Assert.DoesNotContain(s.go, cans); }
                else if (empty[s.side == 1 ? 0 : 1]) { refills++; Assert.Equal(cans[s.side == 1 ? 0 : 1], s.go); }
            }
            seenCount = spawns.Count;
            // Taken after judging, so the next spawns are compared with the state before them.
            empty = cans.Select(c => !c.activeSelf).ToArray();
        };
        DriveTo(600, check);
        Until(() => Pc.isDead);
        Until(() => Shown("ResultScene"), 3);
        Press("Extension.ShowRewardedVideoAd Continue");
        Until(() => Pc.invinsible, 2);
        Wait(0.1f);
        // Just after the continue turns on invincibility, both cans are gone and two blow effects
        // are present.
        Assert.All(cans, c => Assert.False(c.activeSelf));
        Assert.Equal(2, Host.Objects.Count(o => o.name == "BlowFX(Clone)"));
        // Stepped by hand because DriveTo returns at once when the distance is already past 600.
        for (int i = 0; i < 150; i++) { Autopilot.Drive(Host.FrameTime); Watch(); check(); }
        Assert.True(refills >= 4 && dashSpawns >= 2, refills + " " + dashSpawns);
        Assert.DoesNotContain(Host.Objects, o => o.name == "BlowFX(Clone)");
    }

    [Fact]
    public void LaneRule_NextSpawnAvoidsTheStoredLaneAndFullPoolsFallBackToItems()
    {
        Launch(84);
        StartRun();
        int seenCount = 0, items = 0;
        // A pool counts as full when every child is active.
        static bool Full(string pool) => Obj(pool).transform.Cast<Transform>().All(t => t.gameObject.activeSelf);
        DriveTo(600, () =>
        {
            foreach (var s in spawns.Skip(seenCount).Where(s => s.pool == "ItemsPool"))
            {
                items++;
                // Each item placement must happen while the car pool or the block pool is full.
                Assert.True(Full("CarsPool") || Full("BlocksPool"));
            }
            seenCount = spawns.Count;
        });
        Assert.True(items > 3);
        int pairs = 0, repeats = 0;
        foreach (int side in new[] { 1, -1 })
        {
            var mine = spawns.Where(s => s.side == side).ToList();
            for (int i = 1; i < mine.Count; i++)
            {
                var prev = mine[i - 1];
                // An item or a can leaves the other lane stored, so the next spawn shares its lane.
                int stored = prev.pool == "ItemsPool" || prev.pool == "Gas" ? (Math.Abs(prev.lane) == 3 ? 8 : 3) * side : prev.lane;
                pairs++;
                if (mine[i].lane == stored) repeats++;
            }
        }
        Assert.True(pairs > 30, pairs + " pairs");
        // At most one pair in more than 30 may land on the stored lane.
        Assert.True(repeats <= 1, repeats + " of " + pairs);
        // With every pool that a fallback reaches full, a spawn is skipped rather than retried for ever.
        foreach (var pool in new[] { "CarsPool", "BlocksPool", "ItemsPool" })
            foreach (Transform t in Obj(pool).transform) t.gameObject.SetActive(true);
        // The four calls run on a worker task; Wait returns false if they do not finish within
        // 5000 ms, which fails the test.
        Assert.True(System.Threading.Tasks.Task.Run(() => { Bg.L_Generate(); Bg.L_Generate(); Bg.R_Generate(); Bg.R_Generate(); }).Wait(5000));
    }

    [Fact]
    public void NitroRule_BoardsChangeSpeedByTheModesTable()
    {
        // Mode 2 with seed 245; after the drive the test waits for any speed-up in progress to
        // end, then calls Boost once more to record it.
        PlayerPrefs.SetInt("Mode", 2);
        Launch(245);
        StartRun();
        DriveTo(600, Boost);
        Until(() => !Gc.speedingUp, 6);
        Boost();
        // Every recorded change must equal the nitro_DM entry for its phase and board exactly,
        // with no tolerance.
        Assert.True(boosts.Count > 0 && boosts.All(b => b.change == GameController.nitro_DM[b.phase, b.type]), string.Join(" ", boosts));
    }
}
