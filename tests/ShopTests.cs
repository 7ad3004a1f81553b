/*
 * Drives the menus and shop: game modes and their energy, cars, maps, gifts, the store, invites
 * and shares, the rate panel, escape handling, quitting and the coin panel. Most facts seed
 * PlayerPrefs through LaunchOnSave, press named handlers, and check the saved prefs alongside the
 * shown texts. Calling LaunchOnSave again with no arguments relaunches on what the previous launch
 * saved, which is how persistence is tested. Rewards offered in the gift panel are collected by
 * pressing GiftAnimation.Get and waiting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    // A returning player's save, then the program started on it and the waiting scene gone.
    void LaunchOnSave(params (string key, int value)[] prefs)
    {
        // Prefs are written before Launch so the started program reads them; the 1.5 s wait
        // matches the one that facts without a save begin with.
        foreach (var (k, v) in prefs) PlayerPrefs.SetInt(k, v);
        Launch();
        Wait(1.5f);
    }

    /// <summary>
    /// Null while no dialog is shown, so an equality check against dialog text fails in that case.
    /// </summary>
    static string Dialog => Shown("MessageDialog") ? Text("DialogText") : null;

    /// <summary>
    /// Matches by name prefix, so "Lock" covers every Lock-numbered object.
    /// </summary>
    static bool AnyShown(string prefix) => Host.Objects.Any(o => o.name.StartsWith(prefix) && o.activeInHierarchy);

    [Fact]
    public void ModeSelectorShowsModesAndSelectSetsUpDarkMode()
    {
        // Energy shown is 15 less ModeCount1: 4 plays gives 11 here, while 15 gives 0 and a reset
        // to 0 gives 15 in the facts below.
        LaunchOnSave(("Top0", 2500), ("Top1", 3400), ("ModeCount1", 4));
        Press("GameModeSelector.Active");
        Assert.True(Shown("ModeSelector"));
        Assert.False(Shown("MainMenu"));
        Assert.Equal("2500m", Text("ModeTop0"));
        Assert.Equal("Not Yet", Text("ModeTop2"));
        Assert.True(Shown("Certificate1"));
        Assert.Equal("11", Text("Energy1"));
        Press("ScrollSnapRect.NextScreen");
        Press("ScrollSnapRect.NextScreen");
        Press("GameModeSelector.Select");
        // Two screens on, Select picks mode 2. Its own top is unset and so shows 0M, and selecting
        // it sets the night sky, no light and a coin rate of 20.
        Assert.Equal(2, PlayerPrefs.GetInt("Mode"));
        Assert.False(Shown("ModeSelector"));
        Assert.Equal("0M", Text("MenuTop"));
        Assert.True(Shown("Title2") && !Shown("Title0"));
        Assert.Equal("SkyNight", Find<Skybox>().material.name);
        Assert.False(Find<GameController>().light.gameObject.activeSelf);
        Assert.Equal(20, Find<GameController>().coinRate);
    }

    [Fact]
    public void Modes_OutOfEnergyOpensSelectorBouncesBuyThenUnlockBy100Coins()
    {
        LaunchOnSave(("Top0", 2500), ("Mode", 1), ("ModeCount1", 15), ("Coin", 99));
        // Saving mode 1 with all 15 energy spent makes the launch open an out-of-energy dialog,
        // and closing it leads to the selector.
        Assert.StartsWith("Out Of Energy", Dialog);
        Press("MessageDialog.Close");
        Wait(0.1f);
        Assert.True(Shown("ModeSelector"));
        Assert.Equal("0", Text("Energy1"));
        Assert.True(Shown("UnlockToPlay1"));
        Press("ScrollSnapRect.NextScreen");
        Press("GameModeSelector.Select");
        // Selecting a spent mode pulses Buy1 above 1.2 scale, settling back to 1 within 0.5 s,
        // instead of playing.
        Assert.True(Obj("Buy1").transform.localScale.x > 1.2f);
        Wait(0.5f);
        Assert.Equal(1, Obj("Buy1").transform.localScale.x);
        Press("GameModeSelector.UnlockModeByCoin");
        // 99 coins are refused with the balance unchanged. At 100 the unlock takes all 100, resets
        // ModeCount1 to 0 and leaves mode 1 selected.
        Assert.Equal("NOT ENOUGH COIN", Dialog);
        Assert.Equal(99, PlayerPrefs.GetInt("Coin"));
        Press("MessageDialog.Close");
        PlayerPrefs.SetInt("Coin", 100);
        Press("GameModeSelector.UnlockModeByCoin");
        Assert.Equal("Thank you", Dialog);
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("ModeCount1"));
        Assert.Equal("15", Text("Energy1"));
        Assert.False(Shown("UnlockToPlay1"));
        Assert.Equal("0", Text("MenuCoin"));
        Assert.Equal(1, PlayerPrefs.GetInt("Mode"));
    }

    [Fact]
    public void Modes_SpentModeBouncesBuyButtonUntilAdUnlocks()
    {
        LaunchOnSave(("Top0", 2500), ("ModeCount1", 15));
        Press("GameModeSelector.Active");
        Press("ScrollSnapRect.NextScreen");
        Wait(0.1f);
        Press("GameModeSelector.Select");
        // The pulse runs through TweenScale, and the mode stays 0 until the rewarded ad restores
        // the energy.
        Assert.True(Obj("Buy1").GetComponent<TweenScale>().enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("Mode"));
        Press("Extension.ShowRewardedVideoAd Unlock");
        Wait(0.1f);
        Assert.Equal("Thank you", Dialog);
        Assert.Equal("15", Text("Energy1"));
        Press("GameModeSelector.Select");
        Assert.Equal(1, PlayerPrefs.GetInt("Mode"));
    }

    [Fact]
    public void Modes_LockedModesShowRequirementsAndNoPlayButton()
    {
        Wait(1.5f);
        Press("GameModeSelector.Active");
        // On a fresh save the locked modes show requirement text, no energy and no play button.
        Assert.Equal("BEAT 2222M\nIN FURY MODE\nTO UNLOCK", Text("Requirement2"));
        Assert.False(Shown("Energy1"));
        Press("ScrollSnapRect.NextScreen");
        Wait(0.1f);
        Assert.Equal("BEAT 2222M\nIN INFINITY MODE\nTO UNLOCK", Text("Requirement1"));
        Assert.True(Shown("Lock1") && !Shown("PlayButton"));
    }

    [Fact]
    public void BuyACarWithSwipeAndSelectForTheNextRun()
    {
        LaunchOnSave(("Coin", 200));
        Press("ChooseCar.Init");
        Assert.True(Shown("CarsScreen"));
        Wait(0.6f);
        // A swipe then Next lands on the car priced 200. The first Select spends all 200, saves
        // CarID 2 and clears the price; the second Select closes the screen.
        Host.Swipe(true);
        Wait(0.6f);
        Press("ChooseCar.Next");
        Wait(0.6f);
        Assert.Equal("200<size=90><sprite=0>", Text("CarPrice"));
        Press("ChooseCar.Select");
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(2, PlayerPrefs.GetInt("CarID"));
        Assert.Equal("", Text("CarPrice"));
        Press("ChooseCar.Select");
        Assert.False(Shown("CarsScreen"));
        Assert.Equal("0", Text("MenuCoin"));
        LaunchOnSave();
        var cars = Find<ChooseCar>().L_cars;
        Assert.Equal("", Text("CarPrice"));
        Press("MenuController.StartGame");
        Wait(0.5f);
        // After the relaunch, the bought car 2 is the one driven.
        Assert.True(cars[2].activeInHierarchy && !cars[0].activeSelf);
    }

    [Fact]
    public void Cars_TooFewCoinsOnlySoundAndBrowsingClampsAtBothEnds()
    {
        LaunchOnSave(("Coin", 199));
        var cars = Find<ChooseCar>().L_cars;
        Press("ChooseCar.Init");
        // Previous at the first car, then five Nexts from it, leave cars 0 and 3 centred, so
        // browsing stops at car 3 with car 4 hidden.
        Press("ChooseCar.Previous");
        Wait(0.5f);
        Assert.Equal(0f, cars[0].transform.localPosition.x);
        for (int i = 0; i < 5; i++) { Press("ChooseCar.Next"); Wait(0.5f); }
        Assert.Equal(0f, cars[3].transform.localPosition.x);
        Assert.False(cars[4].activeSelf);
        var sfx = Obj("OtherSFX").GetComponent<AudioSource>();
        sfx.played.Clear();
        Press("ChooseCar.Select");
        Assert.Equal(199, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("CarID"));
        Assert.True(Shown("CarsScreen"));
        // With 199 coins, Select saves nothing and keeps the screen open, playing only a click and
        // Sfx5.
        Assert.Equal(new[] { "Click", "Sfx5" }, sfx.played.Select(c => c.name));
    }

    [Fact]
    public void BuyAMapAndSelectItForMenuAndRoadside()
    {
        LaunchOnSave(("Coin", 1000));
        Press("MapSelector.Open");
        Assert.True(Shown("MapPanel"));
        Assert.Equal("1000<size=37><sprite=0>", Text("MapPrice2"));
        // Purchasing map 2 costs 1000 and relabels it Play Now. Pressing Purchase again on the
        // owned map closes the panel and switches the scenery and roadside blocks to the desert
        // set, which a relaunch keeps.
        Press("MapSelector.Purchase 2");
        Assert.Equal("New map unlocked", Dialog);
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("0", Text("MenuCoin"));
        Assert.Equal("Play Now", Text("MapPrice2"));
        Press("MessageDialog.Close");
        Press("MapSelector.Purchase 2");
        Assert.False(Shown("MapPanel"));
        Assert.True(Shown("DesertScene") && !Shown("ForestScene"));
        Assert.True(AnyShown("DesertBlock") && !AnyShown("ForestBlock"));
        LaunchOnSave();
        Assert.True(Shown("DesertScene"));
        Assert.Equal("Play Now", Text("MapPrice2"));
    }

    [Fact]
    public void Maps_PurchaseBelow1000CoinsRefused()
    {
        LaunchOnSave(("Coin", 999));
        Press("MapSelector.Open");
        Press("MapSelector.Purchase 3");
        // At 999 coins, map 3 stays unowned and priced at 1000.
        Assert.Equal("Not enough coin", Dialog);
        Assert.Equal(999, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("Map3"));
        Assert.Equal("1000<size=37><sprite=0>", Text("MapPrice3"));
    }

    [Fact]
    public void DailyFreeRewardAndTimedGiftsAddCoins()
    {
        Wait(1.5f);
        Assert.True(Shown("GiftPanel"));
        // The first launch opens a gift of 100. The store's free-coin ad adds another 100, and the
        // Reward ad adds 300 and hides its button, giving totals of 100, 200 and 500.
        Press("GiftAnimation.Get");
        Wait(3);
        Assert.Equal("100 <size=190><sprite=0>", Text("GiftAmount"));
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("100", Text("MenuCoin"));
        Assert.False(Shown("GiftPanel"));
        Press("Store.Active");
        Press("Extension.ShowRewardedVideoAd FreeCoin");
        Wait(0.1f);
        Press("GiftAnimation.Get");
        Wait(3);
        Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
        Press("Extension.ShowRewardedVideoAd Reward");
        Wait(0.1f);
        Assert.False(Shown("FreeCoinButton"));
        Press("GiftAnimation.Get");
        Wait(3);
        Assert.Equal(500, PlayerPrefs.GetInt("Coin"));
        // The saved time is a DateTime binary value written as a string; setting it 61 minutes
        // back makes the next launch offer a gift of 30 to 90 coins.
        PlayerPrefs.SetString("Time", DateTime.Now.AddMinutes(-61).ToBinary().ToString());
        LaunchOnSave();
        Assert.True(Shown("GiftPanel"));
        Press("GiftAnimation.Get");
        Wait(3);
        Assert.InRange(PlayerPrefs.GetInt("Coin") - 500, 30, 90);
    }

    [Fact]
    public void StoreAnswersUnpaidAndNothingIsGranted()
    {
        Wait(1.5f);
        Press("Store.Active");
        Assert.True(Shown("StorePanel") && !Shown("MainMenu"));
        // With the default store, a purchase reports failure and grants no coins.
        Press("Extension.Purchase rr_2000coins");
        Wait(0.1f);
        Assert.Equal("Purchase failed", Dialog);
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Press("MessageDialog.Close");
        Press("Store.Close");
        Assert.True(Shown("MainMenu") && !Shown("StorePanel"));
    }

    [Fact]
    public void Store_PaidPurchaseGrantsEachProduct()
    {
        Wait(1.5f);
        // Initializing the purchaser with PaidStore lets purchases succeed. The three packs add
        // 2000 + 5000 + 15000 = 22000, each through the gift panel.
        Purchaser.Instance.OnInitialized(new PaidStore(), null);
        foreach (var id in new[] { "rr_2000coins", "rr_5000coins", "rr_15000coins" })
        {
            Press("Store.Active");
            Press("Extension.Purchase " + id);
            Assert.True(Shown("GiftPanel") && !Shown("StorePanel"));
            Press("GiftAnimation.Get");
            Wait(3);
        }
        Assert.Equal(22000, PlayerPrefs.GetInt("Coin"));
        Press("Store.Active");
        Press("Extension.Purchase rr_remove_ads");
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        var modes = new[] { "fury", "dark", "eye", "invisible", "end" };
        // The mode products save UnlockedMode1 to 5 in this order, after which no Lock object
        // shows in the selector.
        for (int i = 0; i < 5; i++)
        {
            Press("Extension.Purchase rr_" + modes[i] + "_mode");
            Assert.Equal(1, PlayerPrefs.GetInt("UnlockedMode" + (i + 1)));
        }
        Press("Store.Close");
        Press("GameModeSelector.Active");
        Assert.False(AnyShown("Lock"));
    }

    [Fact]
    public void InviteAndShareRewardCoins()
    {
        Wait(1.5f);
        // The first invite saves InviteCount 1 and its gift brings 300 coins. Two shares then open
        // a gift worth 100 in total and save SHARED? as 1.
        Press("Extension.Invite");
        Wait(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("InviteCount"));
        Press("GiftAnimation.Get");
        Wait(3);
        Assert.Equal(300, PlayerPrefs.GetInt("Coin"));
        Extension.Instance.OnShare();
        Extension.Instance.OnShare();
        Assert.True(Shown("GiftPanel"));
        Press("GiftAnimation.Get");
        Wait(3);
        Assert.Equal(400, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("SHARED?"));
    }

    [Fact]
    public void Invite_ThrottledFor20MinutesAndAmountsFallByCount()
    {
        Wait(1.5f);
        var gift = Find<GiftAnimation>();
        // Backdates LastTimeInvite by minutesAgo in DateTime.ToString form (0 leaves the pref as
        // it is), invites, then checks the saved count and the gift's amount.
        void Invite(int minutesAgo, int count, int amount)
        {
            if (minutesAgo > 0) PlayerPrefs.SetString("LastTimeInvite", DateTime.Now.AddMinutes(-minutesAgo).ToString());
            Press("Extension.Invite");
            Wait(0.1f);
            Assert.Equal(count, PlayerPrefs.GetInt("InviteCount"));
            Assert.Equal(amount, gift.rewardedAmount);
        }
        // Repeats right away or 19 minutes later change neither the count nor the amount. Each
        // 21-minute gap counts one more, and the amount falls 30, 20, 10, 2.
        Invite(0, 1, 30);
        Invite(0, 1, 30);
        Invite(19, 1, 30);
        Invite(21, 2, 20);
        Invite(21, 3, 10);
        Invite(21, 4, 2);
    }

    [Fact]
    public void RatePanelOnceAfterTenPlaysAndRateOpensStorePage()
    {
        // Ten saved plays show the rate panel at launch. Rating logs an OpenURL to a Play store
        // page, escape hides the panel, and a relaunch does not show it again.
        LaunchOnSave(("PlayCount", 10));
        Assert.True(Shown("RatePanel"));
        Press("Extension.RateGame");
        Assert.Contains(Host.Log, l => l.StartsWith("OpenURL: https://play.google.com/store/apps/details?id="));
        Host.PressKey("escape");
        Wait(0.1f);
        Assert.False(Shown("RatePanel"));
        LaunchOnSave();
        Assert.False(Shown("RatePanel"));
    }

    [Fact]
    public void EscapeClosesPanelThenAsksToQuitAndCancelHides()
    {
        Wait(1.5f);
        Press("MapSelector.Open");
        Press("MapSelector.Purchase 1");
        // Escape closes the nearest layer first: the message dialog, then the map panel; after
        // that it asks to quit, and cancelling hides the question.
        Host.PressKey("escape");
        Wait(0.1f);
        Assert.True(!Shown("MessageDialog") && Shown("MapPanel"));
        Host.PressKey("escape");
        Wait(0.1f);
        Assert.True(Shown("MainMenu") && !Shown("MapPanel"));
        Host.PressKey("escape");
        Wait(0.1f);
        Assert.True(Shown("ConfirmQuitDialog"));
        Press("MenuController.CancelQuit");
        Assert.False(Shown("ConfirmQuitDialog"));
    }

    [Fact]
    public void Quit_EndsTheStartedProgram()
    {
        // Runs the program as its own dotnet process on the same data directory, feeding commands
        // on standard input.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true,
        };
        start.Environment["GAME_DATA_DIR"] = data;
        using var p = Process.Start(start);
        // Output is read while the process runs, so a full output pipe cannot stall it.
        var output = p.StandardOutput.ReadToEndAsync();
        p.StandardInput.WriteLine("wait 2\nkey escape\npress MenuController.Quit");
        p.StandardInput.Flush();
        bool ended = p.WaitForExit(30000);
        // A process still running after 30 s is killed along with its child processes, and the
        // test fails.
        if (!ended) p.Kill(true);
        Assert.True(ended);
        Assert.Contains("Ready.", output.Result);
        Assert.Equal(137, p.ExitCode); // killed, not ended by the end of input
    }

    [Fact]
    public void MessageShowsAndClosesAndCoinPanelSlidesInAndOut()
    {
        LaunchOnSave();
        // After two launches the dialog shows a graphics hint at font size 37.
        LaunchOnSave();
        Assert.Equal("You can change graphics in Settings ", Dialog);
        Assert.Equal(37, Obj("DialogText").GetComponent<TMPro.TMP_Text>().fontSize);
        Press("MessageDialog.Close");
        Assert.False(Shown("MessageDialog"));
        Press("MenuController.StartGame");
        var gc = Find<GameController>();
        var panel = Obj("CurrentCoin").transform;
        // Once the first coin is earned, the coin panel slides down to y 721 or below within 0.5 s
        // showing the count, then back up to 870 or above within 4 s.
        Autopilot.Drive(60, () => gc.totalCoin > 0);
        Autopilot.Drive(0.5f);
        Assert.Equal(gc.totalCoin.ToString(), Text("CurrentCoinText"));
        Assert.True(panel.localPosition.y <= 721);
        Autopilot.Drive(4, () => panel.localPosition.y >= 870);
        Assert.True(panel.localPosition.y >= 870);
    }
}
