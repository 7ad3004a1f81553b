/*
 * Plays runs to their end and checks the result screen and what it saves: best distance and the
 * next mode's unlock, the continue and double-coin ads, restarts with their interstitial count,
 * pause, quests, screenshots and the player log. Metres reads the distance from the game
 * controller's player, and Result parses the number shown on the result screen. RunTo drives with
 * the autopilot up to a distance and then lets the car crash. Restarts repeats whole runs, each
 * ended by a crash and followed by the Restart button and a second's wait.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ResultTests : GameTest
{
    static GameController GC => Find<GameController>();
    static int Metres => (int)GC.player.localPosition.x;
    /// <summary>
    /// The label ends in 'm', which is trimmed before parsing.
    /// </summary>
    static int Result => int.Parse(Text("ResultDistance").TrimEnd('m'));
    static string[] Quests => Enumerable.Range(0, 3).Select(i => Text("Quest" + i)).ToArray();

    // Drives safely to a distance, then lets go of the wheel until the result shows.
    static void RunTo(int metres)
    {
        // Up to 100 s of driving, then up to 3600 frames (60 s) without steering; RunTo(0) thus
        // crashes at once, and RunTo(int.MaxValue) drives the full 100 s.
        Autopilot.Drive(100, () => Metres >= metres || Shown("ResultScene"));
        for (int i = 0; i < 3600 && !Shown("ResultScene"); i++) Host.Frame();
        Assert.True(Shown("ResultScene"));
    }

    static void Restarts(int count)
    {
        for (int i = 0; i < count; i++)
        {
            RunTo(0);
            Press("GameController.Restart");
            Wait(1);
        }
    }

    [Fact]
    public void NewBestWithCoinTrailThenNextModeUnlockedPopsUpAndIsSelected()
    {
        PlayerPrefs.SetInt("Top0", 150);
        Launch(112);
        StartRun();
        Assert.Equal("Top 150m", Text("Top"));
        // The old top shows until the player passes it; past 155 the label reads NEW BEST, the
        // first bonus coin is out and Music14 plays.
        Autopilot.Drive(30, () => Metres > 155);
        Assert.Equal("NEW BEST", Text("Top"));
        Assert.True(Shown("BonusCoin0"));
        Assert.Equal("Music14", Find<Music>().audio.clip.name);
        // With this seed the run passes 2222 m once it has used its continue.
        Autopilot.Drive(100, () => Find<PlayerController>().isDead);
        for (int i = 0; i < 600 && !Shown("ResultScene"); i++) Host.Frame();
        // The Continue ad is pressed once the result shows, and 2222 is reached after it; the
        // result is then saved as the new top and FURY_MODE is set to 1.
        Press("Extension.ShowRewardedVideoAd Continue");
        Wait(1);
        RunTo(2222);
        Assert.Equal(1, PlayerPrefs.GetInt("FURY_MODE"));
        Assert.Equal(Result, PlayerPrefs.GetInt("Top0"));
        Assert.Equal(Result + "m", Text("ResultTop"));
        // Back home, the unlocked mode pops up, is saved as mode 1, and its title is the only one
        // shown.
        Press("GameController.ToHome");
        Wait(2);
        Assert.True(Shown("Fury"));
        Assert.Equal(1, PlayerPrefs.GetInt("Mode"));
        Assert.Equal("Title1", Obj("Titles").GetComponentsInChildren<TMPro.TMP_Text>().Single().name);
    }

    [Fact]
    public void UnlockNoticeCountsDownPast400mButNotOnceTheNextModeIsBought()
    {
        Launch(7);
        StartRun();
        RunTo(420);
        Assert.InRange(Result, 401, 2221);
        Assert.True(Shown("NotifyText"));
        // The notice counts down to 2222: for example, a 500 m run shows "1722 more to unlock new
        // mode".
        Assert.Equal(2222 - Result + " more to unlock new mode", Text("NotifyText"));

        // With mode 1 already unlocked, the same seed and distance bring no notice panel.
        PlayerPrefs.SetInt("UnlockedMode1", 1);
        Launch(7);
        StartRun();
        RunTo(420);
        Assert.InRange(Result, 401, 2221);
        Assert.False(Shown("NotifyPanel"));
    }

    [Fact]
    public void ContinueAdResumesTheRunWithAnInvincibleDashOncePerRun()
    {
        StartRun();
        RunTo(100);
        Assert.True(Shown("ContinuePanel"));
        int at = Metres;
        // After the ad the player is alive and invincible, is more than 20 on within a second,
        // AdCount is 1 and the ad is logged; the next crash offers no continue panel.
        Press("Extension.ShowRewardedVideoAd Continue");
        Wait(1);
        Assert.False(Shown("ResultScene"));
        var pc = Find<PlayerController>();
        Assert.False(pc.isDead);
        Assert.True(pc.invinsible);
        Assert.True(Metres > at + 20);
        Assert.Equal(1, PlayerPrefs.GetInt("AdCount"));
        Assert.Contains("watch_ad type=Continue", File.ReadAllText(Path.Combine(data, "analytics.log")));
        RunTo(0);
        Assert.False(Shown("ContinuePanel"));
    }

    [Fact]
    public void DoubleAdAddsTheEarnedCoinsTimesTheShownMultiplier()
    {
        StartRun();
        RunTo(int.MaxValue);
        int earned = GC.totalCoin, saved = PlayerPrefs.GetInt("Coin");
        Assert.True(earned > 0);
        Assert.True(Shown("DoubleCoinLabel"));
        // The multiplier is the sprite's index plus 2: with 30 coins earned and index 1 (×3), 90
        // is added to the saved coins and the label shows 120.
        int times = Array.IndexOf(GC.multiply_Coin_Sprites, Obj("Multiply").GetComponent<Image>().sprite) + 2;
        Press("UnityAds.ShowRewardedAd Double");
        // The wait grows with the coins added, earned × times sixtieths of a second, plus one
        // second.
        Wait(earned * times / 60f + 1);
        Assert.False(Shown("DoubleCoinPanel"));
        Assert.Equal(saved + earned * times, PlayerPrefs.GetInt("Coin"));
        Assert.Equal((earned * (times + 1)).ToString(), Text("EarnedCoin"));
    }

    [Fact]
    public void RestartGoesIntoANewRunHomeStopsAtTheMenuAndTheSixthRestartShowsAnInterstitial()
    {
        int ads = Advertisement.shown;
        StartRun();
        var first = GC;
        // Five restarts count five in PlayTime and show no interstitial; the sixth shows one, and
        // RATE, which Launch sets to 6, must end between 6 and 8.
        Restarts(5);
        Assert.NotSame(first, GC);
        Assert.True(Find<PlayerController>().enabled);
        Assert.Equal(5, PlayerPrefs.GetInt("PlayTime"));
        Assert.Equal(ads, Advertisement.shown);
        Restarts(1);
        Assert.Equal(ads + 1, Advertisement.shown);
        Assert.InRange(GameController.RATE, 6, 8);
        RunTo(0);
        // Going home stops at the menu, with the player disabled and GAME_STARTED false.
        Press("GameController.ToHome");
        Wait(2);
        Assert.True(Shown("MainMenu"));
        Assert.False(Find<PlayerController>().enabled);
        Assert.False(GameController.GAME_STARTED);
    }

    [Fact]
    public void InterstitialNeverShowsOnceNoAdsIsBought()
    {
        // With NoAds saved as 1, six restarts show no interstitial.
        PlayerPrefs.SetInt("NoAds", 1);
        Launch();
        int ads = Advertisement.shown;
        StartRun();
        Restarts(6);
        Assert.Equal(ads, Advertisement.shown);
    }

    [Fact]
    public void PauseFreezesTheRunAndLowersTheMusicUntilTheNextPause()
    {
        StartRun();
        // Waits for bullet time to end, so that time runs at 1 before the pause.
        Autopilot.Drive(10, () => !BulletTime.Instance.isBulletTime);
        Autopilot.Drive(1);
        Assert.Equal(1, Time.timeScale);
        var music = Find<Music>().audio;
        float volume = music.volume;
        // Escape pauses: time stops, the distance holds for a second and the music drops to 0.06;
        // the Pause button resumes the run and restores the volume.
        Host.PressKey("escape");
        Wait(0.1f);
        int at = Metres;
        Assert.Equal(0, Time.timeScale);
        Wait(1);
        Assert.Equal(at, Metres);
        Assert.True(Shown("Paused"));
        Assert.Equal(0.06f, music.volume);
        Press("GameController.Pause");
        Assert.False(Shown("Paused"));
        Assert.Equal(volume, music.volume);
        Autopilot.Drive(1);
        Assert.True(Metres > at + 20);
    }

    [Fact]
    public void QuestCountersGoDownRunByRunAndAFinishedQuestOpensThePanel()
    {
        // Quests holds the active ids separated by commas, and each QuestN holds that quest's text
        // and fields separated by '|'.
        PlayerPrefs.SetString("Quests", "0");
        PlayerPrefs.SetString("Quest0", "Reach 150m in 2 runs|150|2|0|0|0");
        Launch(1);
        StartRun();
        Assert.True(Shown("QuestPanel"));
        Assert.Equal("Reach 150m in 2 runs", Text("Quest0"));
        // The first run past 150 lowers the count from 2 to 1 without the panel; the second brings
        // it to 0, and the panel shows it as done.
        RunTo(150);
        Assert.False(Shown("QuestPanel"));
        Press("GameController.Restart");
        Wait(1);
        Assert.Equal("Reach 150m in 1 runs", Text("Quest0"));
        RunTo(150);
        Assert.True(Shown("QuestPanel"));
        Assert.Equal("Done: Reach 150m in 0 runs", Text("Quest0"));
    }

    [Fact]
    public void QuestBoxesFinishesWhenARunBreaksMoreThanLeft()
    {
        // Quest 14 is the only quest, so it shows in the first slot; seed 87 breaks two boxes,
        // more than the one asked for, and the count still ends at 0.
        PlayerPrefs.SetString("Quests", "14");
        PlayerPrefs.SetString("Quest14", "Break 1 wooden boxes|0|1|0|0|0");
        Launch(87);
        StartRun();
        int broken = 0;
        Autopilot.Drive(100, () =>
        {
            broken = Math.Max(broken, Log.Instance.boxCount);
            return Shown("ResultScene");
        });
        Assert.Equal(2, broken);
        Assert.True(Shown("QuestPanel"));
        Assert.Equal("Done: Break 0 wooden boxes", Text("Quest0"));
    }

    [Fact]
    public void QuestCountsOncePerRunKeepsProgressAcrossLaunchesAndTheQuestAdDrawsNewOnes()
    {
        PlayerPrefs.SetString("Quests", "0,4");
        PlayerPrefs.SetString("Quest0", "Reach 150m in 3 runs|150|3|0|0|0");
        Launch(1);
        StartRun();
        RunTo(150);
        // Continuing makes the run end twice, yet the 150 m quest must drop by one only, from 3 to
        // 2.
        Press("Extension.ShowRewardedVideoAd Continue");
        RunTo(0);
        Press("GameController.ToHome");
        Wait(1);
        // A new launch reads the saved progress; quest 4 shows as "Continue 1 times" and the third
        // slot is empty.
        Launch(1);
        Assert.Equal(new[] { "Reach 150m in 2 runs", "Continue 1 times", "" }, Quests);
        Wait(1.5f);
        // The Quest ad must leave three distinct ids, none of them the empty slot or the two
        // quests shown before.
        Press("Extension.ShowRewardedVideoAd Quest");
        Assert.Equal(3, PlayerPrefs.GetString("Quests").Split(',').Distinct().Count());
        Assert.DoesNotContain("", Quests);
        Assert.DoesNotContain("Reach 150m in 2 runs", Quests);
        Assert.DoesNotContain("Continue 1 times", Quests);
    }

    [Fact]
    public void ScreenshotsAreNumberedFilesAndTheCounterIsSaved()
    {
        StartRun();
        // N and B each save a screenshot named by the SS counter, which ends at 2; after the host
        // pauses and resumes, YoLO.PNG must also exist.
        Host.PressKey("n");
        Wait(0.1f);
        Host.PressKey("b");
        Wait(0.1f);
        Host.Pause(true);
        Host.Pause(false);
        Assert.True(File.Exists(Path.Combine(data, "0.png")));
        Assert.True(File.Exists(Path.Combine(data, "1.png")));
        Assert.True(File.Exists(Path.Combine(data, "YoLO.PNG")));
        Assert.Equal(2, PlayerPrefs.GetInt("SS"));
    }

    [Fact]
    public void PlayerLogCountsPlaysAdsAndInvitesAndKeepsTheDayList()
    {
        // A fresh player is type 1.
        Assert.Equal(1, Log.Instance.playerType);
        Wait(1.5f);
        // One invite, one watched ad and one started run must each be counted once after the
        // relaunch.
        Press("Extension.Invite");
        Press("Store.Active");
        Press("Extension.ShowRewardedVideoAd FreeCoin");
        Host.Frame();
        Press("MenuController.StartGame");
        // Two days saved here must be read back with the same time, ads and plays.
        var days = new[] { new Log.Day(DateTime.Today.AddDays(-1)) { adPerDay = 2 }, new Log.Day(DateTime.Today) { playCount = 3 } };
        Log.Instance.listDay.AddRange(days);
        Log.Instance.SaveListDay();
        Launch();
        var log = Log.Instance;
        Assert.Equal((1, 1, 1), (log.totalPlayCount, log.totalAdCount, log.totalInviteCount));
        log.GetListDay();
        Assert.Equal(days.Select(d => (d.time, d.adPerDay, d.playCount)), log.listDay.Select(d => (d.time, d.adPerDay, d.playCount)));
    }

    [Fact]
    public void PlayerTypeIsNewUpToTwentyPlaysThenAwayFromFiveDaysThenByAdRate()
    {
        var log = Log.Instance;
        log.now = DateTime.Now;
        // Each row is plays, ads, days away and expected type: 20 plays give 1; 21 plays and 5
        // days away give 5; 21/21 and 10/100 ads give 2, 9/100 and 5/100 give 3, and 4/100 gives
        // 4.
        foreach (var (plays, ads, away, type) in new[] {
            (20, 0, 9.0, 1), (21, 0, 5.0, 5), (21, 21, 4.9, 2), (100, 10, 0, 2), (100, 9, 0, 3), (100, 5, 0, 3), (100, 4, 0, 4) })
        {
            (log.totalPlayCount, log.totalAdCount, log.lastTime) = (plays, ads, log.now.AddDays(-away));
            Assert.Equal(type, log.GetPlayerType());
        }
        // A launch reads the last time played before the menu moves it to today.
        PlayerPrefs.SetInt("PlayCount", 21);
        // LastTime is saved as a DateTime.ToBinary value; with 21 plays and six days away, the
        // launch must set type 5.
        PlayerPrefs.SetString("LastTime", DateTime.Now.AddDays(-6).ToBinary().ToString());
        Launch();
        Assert.Equal(5, Log.Instance.playerType);
    }
}
