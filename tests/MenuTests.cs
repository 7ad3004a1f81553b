using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void J1_MenuShowsTopCoinsGiftAndThemeThenFades()
    {
        Assert.Equal("0M", Text("MenuTop"));
        Assert.Equal("0", Text("MenuCoin"));
        Assert.True(Shown("GiftPanel"));
        var theme = Find<Music>().audio;
        Assert.True(theme.isPlaying);
        Assert.Contains(theme.clip, Find<Music>().clips[7..10]);
        var fade = Obj("Fade").GetComponent<UnityEngine.UI.Image>();
        Wait(1.0f);
        Assert.Equal(1f, fade.alpha);
        Wait(0.6f);
        Assert.Equal(0f, fade.alpha);
    }
}
