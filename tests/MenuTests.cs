/*
 * Checks the main menu as a fresh launch leaves it: top distance, coins, gift panel, theme music
 * and the fade that clears after the waiting scene. It also feeds typed commands to the start
 * program and checks that only buttons on screen are pressed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuShowsTopCoinsGiftAndThemeThenFades()
    {
        Assert.Equal("0M", Text("MenuTop"));
        Assert.Equal("0", Text("MenuCoin"));
        Assert.True(Shown("GiftPanel"));
        var theme = Find<Music>().audio;
        Assert.True(theme.isPlaying);
        // clips[7..10] is a C# range, so the theme must be one of clips 7, 8 or 9.
        Assert.Contains(theme.clip, Find<Music>().clips[7..10]);
        var fade = Obj("Fade").GetComponent<UnityEngine.UI.Image>();
        Wait(1.0f);
        Assert.Equal(1f, fade.alpha);
        Wait(0.6f);
        Assert.Equal(0f, fade.alpha);
    }

    // Typed commands reach only the buttons on screen, and a mistyped one is told, not fatal.
    [Fact]
    public void StartProgramPressesOnlyButtonsOnScreen()
    {
        // Waits past the 1.5 s waiting scene so that the menu's buttons are on screen.
        Wait(1.5f);
        var console = Console.Out;
        var output = new StringWriter();
        // Console output is captured so that the replies can be counted; the finally block
        // restores it even when an assert fails.
        Console.SetOut(output);
        try
        {
            foreach (var command in new[]
            {
                "press Extension.OnPurchase rr_15000coins", "press GiftAnimation.Set 1500", "press GameModeSelector.PurchaseMode 2",
                "press MapSelector.Select 3", "press GameModeSelector.Active", "press ScrollSnapRect.NextScreen",
                "press GameModeSelector.Select", "press MapSelector.Purchase one", "wait x", "key",
            })
                Assert.True(Program.Run(command));
        }
        finally
        {
            Console.SetOut(console);
        }
        var lines = output.ToString().Split('\n');
        // Each command still returns true, while six are answered as naming no button and two as
        // unreadable.
        Assert.Equal(6, lines.Count(l => l.StartsWith("No button")));
        Assert.Equal(2, lines.Count(l => l.StartsWith("Cannot read")));
        Assert.True(Shown("ModeSelector"));
        // None of the presses changed the gift amount, the coins, the unlocked mode, the map or
        // the mode.
        Assert.Equal(10, Find<GiftAnimation>().rewardedAmount);
        Assert.Equal((0, 0, 0, 0), (PlayerPrefs.GetInt("Coin"), PlayerPrefs.GetInt("UnlockedMode2"), PlayerPrefs.GetInt("Map"), PlayerPrefs.GetInt("Mode")));
    }
}
