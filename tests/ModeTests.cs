/*
 * Runs each game mode through the test host and checks what sets it apart: speed, camera flip and
 * reversed steering in mode 3, hidden cars in mode 4, its own obstacles and no crowd in mode 5. It
 * also checks music, sound effects, the store, the day log and the gas tank. Play writes a
 * returning player's save for a mode and relaunches, so the run that follows starts in that mode.
 * Autopilot.Drive keeps the cars alive while time passes, whereas Crash runs frames with no
 * steering until the player dies and then allows two seconds for the result.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ModeTests : GameTest
{
    // A returning player's save in that mode (eye-in-the-sky tutorial already seen), then a launch.
    void Play(int mode, int seed = 7)
    {
        // Launch keeps the data folder, so the prefs written here are what the relaunched program
        // reads.
        PlayerPrefs.SetInt("Mode", mode);
        PlayerPrefs.SetInt("UnlockedMode" + mode, 1);
        // EyeInTheSkyTutorialFlipsInSlowMotion leaves this key out and so gets the slow-motion
        // flip.
        PlayerPrefs.SetInt("EITSCount", 3);
        Launch(seed);
    }

    static PlayerController Pc => Find<PlayerController>();
    /// <summary>
    /// Distance along the road is read from the pinned transform's local x.
    /// </summary>
    static float Dist => Pc.pinnedPos.localPosition.x;
    /// <summary>
    /// A car counts as hidden only when every mesh renderer under it is off; All also returns true
    /// for an object that has no renderers.
    /// </summary>
    static bool Hidden(GameObject go) => go.GetComponentsInChildren<MeshRenderer>().All(m => !m.enabled);
    static bool Dead() => Pc.isDead;

    // Drives on without steering until the run ends.
    static void Crash()
    {
        // At most 600 frames, ten seconds at the host's 60 frames per second, then two seconds for
        // the result to show.
        for (int i = 0; i < 600 && !Pc.isDead; i++) Host.Frame();
        Wait(2);
    }

    [Fact]
    public void EyeInTheSkyCountsDownFlipsAndReversesSteering()
    {
        Play(3);
        StartRun();
        var cam = Obj("Main Camera").transform;
        // The expected timeline: speed 43 after 3 s, the countdown at 3 near 5 s with a beep, the
        // camera still at 90° at 1, then isReverve near 8.3 s with the camera at 270° and normal
        // time.
        float t0 = Time.time;
        Autopilot.Drive(3);
        Assert.Equal(43, Pc.moveSpeed);
        Autopilot.Drive(8, () => Text("Countdown") == "3");
        Assert.Equal(5, Time.time - t0, 0.2f);
        Assert.Contains(Find<EyeInTheSkyMode>().beep, Find<EyeInTheSkyMode>().audio.played);
        Autopilot.Drive(3, () => Text("Countdown") == "1");
        Assert.Equal(90, cam.eulerAngles.y, 1f);
        Autopilot.Drive(3, () => EyeInTheSkyMode.isReverve);
        Assert.Equal(270, cam.eulerAngles.y, 1.5f);
        Assert.Equal(8.3f, Time.time - t0, 0.3f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("", Text("Countdown"));
        // Upside down, the left half of the screen steers the right car.
        var left = Obj("LeftCar").transform; var right = Obj("RightCar").transform;
        // After LeftDown the right car must move by more than the tolerance while the left car
        // stays in place.
        float lz = left.position.z, rz = right.position.z;
        Press("PlayerController.LeftDown");
        Wait(0.5f);
        Assert.Equal(lz, left.position.z, 0.5f);
        Assert.NotEqual(rz, right.position.z, 2f);
    }

    [Fact]
    public void EyeInTheSkyTutorialFlipsInSlowMotion()
    {
        PlayerPrefs.SetInt("Mode", 3);
        PlayerPrefs.SetInt("UnlockedMode3", 1);
        Launch();
        StartRun();
        // Without EITSCount the flip plays as the tutorial does.
        Autopilot.Drive(12, () => Text("Countdown") == "1");
        Autopilot.Drive(3, () => Obj("Main Camera").transform.eulerAngles.y > 91);
        // Once the camera has turned past 91°, time must run at between a quarter and 0.3 of
        // normal speed.
        Assert.InRange(Time.timeScale, 0.25f, 0.3f);
    }

    [Fact]
    public void EyeInTheSkyStaysStillOnceCrashed()
    {
        Play(3);
        StartRun();
        Crash();
        // Ten more seconds after a crash bring no flip, no reversal and no beep, so the camera
        // stays at 90°.
        Wait(10);
        Assert.Equal(90, Obj("Main Camera").transform.eulerAngles.y, 1f);
        Assert.False(EyeInTheSkyMode.isReverve);
        Assert.Empty(Find<EyeInTheSkyMode>().audio.played);
    }

    [Fact]
    public void InvisibleModeHidesCarsAndTraffic()
    {
        Play(4);
        StartRun();
        Autopilot.Drive(1);
        // Mode 4 runs at 50, against 43 in mode 3.
        Assert.Equal(50, Pc.moveSpeed);
        bool aiHidden = false;
        // aiHidden latches true on the first frame any active traffic car is hidden, and driving
        // goes on until the player is also past 150; the player's cars are still shown then and
        // are hidden two seconds later.
        Autopilot.Drive(10, () => (aiHidden |= Host.FindAll<AIController2>().Any(a => a.gameObject.activeInHierarchy && Hidden(a.gameObject))) && Dist > 150);
        Assert.True(aiHidden);
        Assert.False(Hidden(Obj("LeftCar")));
        Autopilot.Drive(2);
        Assert.True(Hidden(Obj("LeftCar")) && Hidden(Obj("RightCar")));
        // Once the run ends, the hidden traffic still on the road shows itself.
        var hiddenCars = Host.FindAll<AIController2>().Where(a => a.gameObject.activeInHierarchy && Hidden(a.gameObject)).ToList();
        Crash();
        // Cars taken off the road during the crash no longer count; every remaining car must show
        // again.
        hiddenCars.RemoveAll(a => !a.gameObject.activeSelf);
        Assert.NotEmpty(hiddenCars);
        Assert.All(hiddenCars, a => Assert.False(Hidden(a.gameObject)));
        // Mode 5's obstacles never come in another mode.
        var pool = Obj("Blocks2Pool").transform;
        // The mode-5 pool holds five obstacles, and all of them stay inactive in mode 4.
        Assert.Equal(5, pool.childCount);
        Assert.All(Enumerable.Range(0, 5), i => Assert.False(pool.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void Mode5DropsItsOwnObstaclesWithoutTheCrowd()
    {
        // Seed 1 in mode 5; the menu theme is one of clips 5 and 6, and the same clip is still
        // playing on the result screen.
        Play(5, 1);
        var music = Find<Music>();
        Assert.Contains(music.audio.clip, music.clips[5..7]);
        var theme = music.audio.clip;
        StartRun();
        Assert.False(Shown("Crowd"));
        // Even a direct call to activate the crowd leaves it hidden in mode 5.
        CrowdController.Instance.Active(100);
        Assert.False(Shown("Crowd"));
        // Steers into the first mode-5 obstacle that lies on the road ahead.
        Collider hit = null;
        Autopilot.Drive(20, () => (hit = Block2Ahead()) != null);
        Assert.NotNull(hit);
        // A positive z picks the left car, which changes lane once if it is more than 2 away from
        // the obstacle's z.
        bool left = hit.transform.position.z > 0;
        var car = Obj(left ? "LeftCar" : "RightCar").transform;
        if (Math.Abs(car.position.z - hit.transform.position.z) > 2) Press(left ? "PlayerController.LeftDown" : "PlayerController.RightDown");
        // Up to 300 frames without steering; the crash must come at that obstacle, which ends
        // between 2 behind and 8 ahead of the car in x.
        for (int i = 0; i < 300 && !Pc.isDead; i++) Host.Frame();
        Assert.True(Pc.isDead);
        Assert.InRange(hit.transform.position.x - car.position.x, -2, 8);
        Wait(2);
        Assert.True(Shown("ResultScene"));
        Assert.Equal(theme, music.audio.clip);
    }

    [Fact]
    public void Mode5MeteoriteFallsOntoItsSpotLeavesAndIsPlacedAgain()
    {
        Play(5, 3);
        StartRun();
        // Single requires the pool to hold exactly one meteorite, which is found even while
        // inactive.
        var meteorite = Obj("Blocks2Pool").GetComponentsInChildren<MeteoriteController>(true).Single().gameObject;
        bool fell = false, landed = false, was = false;
        int placed = 0, left = 0;
        Autopilot.Drive(100, () =>
        {
            // Each frame counts activations as placed and deactivations as left; fell records the
            // meteorite high above the road, and landed records a later frame near the ground
            // while it is still active.
            bool on = meteorite.activeSelf;
            if (on && !was) placed++;
            if (!on && was) left++;
            was = on;
            fell |= on && meteorite.transform.position.y > 20;
            landed |= fell && on && meteorite.transform.position.y < 1.6f;
            return Shown("ResultScene");
        });
        Assert.True(fell && landed);
        // At least one departure and a second placement show that the same meteorite is placed
        // again.
        Assert.True(left >= 1 && placed >= 2);
    }

    /// <summary>
    /// Walks up the parents, so any descendant of the pool qualifies; a root's null parent ends the
    /// recursion.
    /// </summary>
    static bool InPool(Transform t) => t != null && (t.name == "Blocks2Pool" || InPool(t.parent));

    // A mode-5 obstacle standing in a lane 30 to 60 m ahead.
    static Collider Block2Ahead() => Host.FindAll<Collider>().FirstOrDefault(c =>
        c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("Block") && InPool(c.transform) && c.transform.position.y < 3
        && SceneBuilder.Lanes.Any(l => Math.Abs(c.transform.position.z - l) < 0.5f)
        && c.transform.position.x - Obj("LeftCar").transform.position.x is > 30 and < 60);

    [Fact]
    public void FpsLabelShowsFrameTimeAndRate()
    {
        Wait(2);
        // After two seconds the host's GUI labels must include the frame time with its rate.
        Assert.Contains("16.7 ms (60 fps)", Host.GuiLabels);
    }

    // A store that takes the money: only tests may make a purchase succeed.
    [Fact]
    public void AdsPurchasesAndUnlocksAreRecorded()
    {
        // FURY_MODE saved before launch must produce unlock_mode_fury as the first analytics line.
        PlayerPrefs.SetInt("FURY_MODE", 1);
        Launch();
        Wait(1.5f);
        Press("Store.Active");
        Press("Extension.ShowRewardedVideoAd FreeCoin");
        Wait(0.1f);
        // The ad is watched before PaidStore is installed; only after OnInitialized with PaidStore
        // does the next purchase succeed.
        Purchaser.Instance.OnInitialized(new PaidStore(), null);
        Press("Store.Active");
        Press("Extension.Purchase rr_remove_ads");
        // The log must hold exactly these three lines, in this order.
        Assert.Equal(new[] { "unlock_mode_fury", "watch_ad type=FreeCoin", "purchase_item item=rr_remove_ads" },
            File.ReadAllLines(Path.Combine(data, "analytics.log")));
    }

    [Fact]
    public void MusicPerModeNewBestResultAndEffects()
    {
        // With a top of 150, passing 160 is a new best: the run starts on clip 0, is on clip 14
        // past 160, and after the crash effect clip 1 or 2 has played and the result plays clip
        // 11.
        PlayerPrefs.SetInt("Top0", 150);
        Launch();
        var music = Find<Music>();
        var sm = Find<SoundManagement>();
        Assert.Contains(music.audio.clip, music.clips[7..10]);
        StartRun();
        Assert.Equal(music.clips[0], music.audio.clip);
        Autopilot.Drive(8, () => Dist > 160);
        Assert.Equal(music.clips[14], music.audio.clip);
        Crash();
        Assert.Contains(sm.player.played, c => c == sm.clips[1] || c == sm.clips[2]);
        Assert.Equal(music.clips[11], music.audio.clip);
        Assert.True(music.audio.isPlaying);
    }

    [Fact]
    public void MutedRunPlaysNoEffectsAndFarFromTopGetsTheOtherResultMusic()
    {
        // A top of 5000 leaves a short run far from the best, so the result plays clip 13 instead
        // of clip 11.
        PlayerPrefs.SetInt("Top0", 5000);
        Launch();
        // Mute is set directly on the Settings component after launch; neither the player nor the
        // item sound source may play anything.
        Find<Settings>().isMute = true;
        var sm = Find<SoundManagement>();
        StartRun();
        Crash();
        Assert.Empty(sm.player.played.Concat(sm.item.played));
        Assert.Equal(Find<Music>().clips[13], Find<Music>().audio.clip);
    }

    [Fact]
    public void ShowBestSlidesInHoldsAndLeaves()
    {
        var best = new GameObject("Best").AddComponent<ShowBest>();
        best.transform.localPosition = new Vector3(-700, 0, 0);
        // The coroutine is started by hand; the panel slides from -700 to -7 within 1.5 s, holds
        // there over the next 4 s, and is at -707 three seconds later.
        best.StartCoroutine(best.ShowPanel());
        Wait(1.5f);
        Assert.Equal(-7, best.transform.localPosition.x, 0.01f);
        Wait(4);
        Assert.Equal(-7, best.transform.localPosition.x, 0.01f);
        Wait(3);
        Assert.Equal(-707, best.transform.localPosition.x, 0.01f);
    }

    [Fact]
    public void GasTankDrainsRefillsAndRunsOut()
    {
        // Nothing places the tank: it is made here beside the menu's player, whose cars are not dead.
        var go = new GameObject("GasTank");
        var tank = go.AddComponent<GasTankController>();
        tank.pc = Pc;
        tank.emptyTank = new Texture();
        RawImage[] Levels() => Enumerable.Range(0, 10).Select(i => new GameObject("Level" + i).AddComponent<RawImage>()).ToArray();
        tank.L_GasLevel = Levels();
        tank.R_GasLevel = Levels();
        // Only index 9 gets the full texture, yet after AddGas every left level must show it.
        var full = tank.L_GasLevel[9].texture = tank.R_GasLevel[9].texture = new Texture();
        tank.L_AddGas();
        tank.R_AddGas();
        Assert.All(tank.L_GasLevel, l => Assert.True(l.gameObject.activeSelf && l.texture == full));
        int Right() => tank.R_GasLevel.Count(l => l.gameObject.activeSelf);
        // The right tank is never refilled and must drain to three visible levels within 900
        // frames (15 s), and those three show the empty texture.
        for (int i = 0; i < 900 && Right() != 3; i++) Host.Frame();
        Assert.All(tank.R_GasLevel.Take(3), l => Assert.Equal(tank.emptyTank, l.texture));
        tank.L_AddGas();
        float t0 = Time.time;
        Assert.All(tank.L_GasLevel, l => Assert.True(l.gameObject.activeSelf && l.texture == full));
        // After the left refill the player dies about 6 s later, and the right side's current
        // level then reads 9.
        for (int i = 0; i < 480 && !Dead(); i++) Host.Frame();
        Assert.Equal(6, Time.time - t0, 0.1f);
        Wait(1);
        Assert.True(Obj("ResultScene").activeSelf);
        Assert.Equal(9, tank.R_CurrentLevel);
    }

    [Fact]
    public void CheckDayAddsTodayKeepsNineteenDaysAndSaves()
    {
        var log = Log.Instance;
        var now = DateTime.Now;
        // Nineteen days ending yesterday, the oldest with 40 ads and the rest with 2; CheckDay
        // drops the oldest and adds today, so the 19 kept days hold 18 × 2 = 36 ads, a rate of
        // 36/19.
        log.listDay = Enumerable.Range(0, 19).Select(i => new Log.Day(now.AddDays(i - 19)) { adPerDay = i == 0 ? 40 : 2 }).ToList();
        log.CheckDay();
        Assert.Equal(19, log.listDay.Count);
        Assert.Equal(now.Date, log.listDay[18].time.Date);
        Assert.Equal(36f / 19, log.GetAdRate(), 3);
        Assert.True(File.Exists(Path.Combine(data, "log.txt")));
        // A second call on the same day adds no day.
        log.CheckDay();
        Assert.Equal(19, log.listDay.Count);
    }

    [Fact]
    public void BlockGeneratorResetPlacesBothRootsAtThePlayer()
    {
        StartRun();
        Autopilot.Drive(3);
        var bg = Find<BlockGenerator>();
        bg.Reset();
        // The roots are private fields, read by reflection; Reset must put both 17 behind the
        // player's distance.
        float Root(string side) => (float)typeof(BlockGenerator).GetField(side + "_Root", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bg);
        Assert.Equal(Dist - 17, Root("L"));
        Assert.Equal(Dist - 17, Root("R"));
    }
}
