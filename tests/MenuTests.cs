using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static Color ImageColor(ScrollGunItem gun) => gun.transform.Find("gun").GetComponent<Image>().color;
    static bool Shown(ScrollGunItem gun, string child) => gun.transform.Find(child).gameObject.activeSelf;
    static bool Firing(ScrollGunItem gun) => gun.GetComponentsInChildren<ParticleSystem>()[0].isPlaying;

    [Fact]
    public void DragSnapsTheNearestGunToTheCentre()
    {
        var s = Scene.Build();
        s.Do("drag -300");
        s.Do("wait 1");

        Assert.InRange(s.carousel.content.localPosition.x, -221, -219);
        Assert.True(s.guns[1].selected);
        Assert.False(Shown(s.guns[1], "bg"));
        Assert.Equal(Color.white, ImageColor(s.guns[1]));
        Assert.True(Shown(s.guns[0], "bg"));
        Assert.NotEqual(Color.white, ImageColor(s.guns[2]));
        Assert.True(Shown(s.guns[2], "lock"));
    }

    [Fact]
    public void TapCentresAGunThenFiresItsPreview()
    {
        var s = Scene.Build();
        Said();
        s.Do("tap 2");
        s.Do("wait 1");
        Assert.InRange(s.carousel.content.localPosition.x, -441, -439);
        Assert.True(s.guns[2].selected);
        Assert.False(Firing(s.guns[0]));
        Assert.Contains("sound: fire", Said());

        s.Do("tap 2");
        Assert.True(Firing(s.guns[2]));
        Assert.Equal("sound: fire\n", Said());
        s.Do("wait 0.5");
        Assert.Equal("sound: reload\n", Said());
    }

    [Fact]
    public void ReadoutsFollowTheCentredGun()
    {
        var s = Scene.Build();
        Assert.Equal("20", s.main.ammo.text);
        Assert.True(s.play.gameObject.activeSelf);
        Assert.False(s.unlockCoin.gameObject.activeSelf);
        Assert.True(s.main.lightOn.activeSelf);

        s.Do("drag -220");
        Assert.Equal("15", s.main.ammo.text);
        Assert.Equal(new[] { Color.white, Color.white, Color.black }, System.Array.ConvertAll(s.main.weight, i => i.color));
        Assert.Equal(new[] { Color.white, Color.white, Color.black }, System.Array.ConvertAll(s.main.fire, i => i.color));
        Assert.False(s.play.gameObject.activeSelf);
        Assert.True(s.main.lightOff.activeSelf);
        var price = s.unlockCoin.GetComponentsInChildren<Text>()[0];
        Assert.Equal("10", price.text);
        Assert.Equal(Color.gray, price.color);
        Assert.False(s.unlockCoin.interactable);
        Assert.Equal("0 / 2", s.unlockAds.GetComponentsInChildren<Text>()[0].text);
    }

    [Fact]
    public void UnlockByCoinsIsKeptAcrossARestart()
    {
        DataModel.Instance.coin = 25;
        var s = Scene.Build();
        s.Do("drag -220");
        Said();
        Assert.Null(s.Do("coin"));

        Assert.Equal(15, DataModel.Instance.coin);
        Assert.False(Shown(s.guns[1], "lock"));
        Assert.True(s.play.gameObject.activeSelf);
        Assert.True(s.main.unlockLight.activeSelf);
        Assert.Contains("sound: unlock", Said());

        s = Scene.Build();
        Assert.True(DataModel.Instance.isGunUnlock(1));
        Assert.False(Shown(s.guns[1], "lock"));
        Assert.Equal(15, DataModel.Instance.coin);
    }

    [Fact]
    public void UnlockByCoinsIsRefusedWithTooFewCoins()
    {
        DataModel.Instance.coin = 9;
        var s = Scene.Build();
        s.Do("drag -220");
        Assert.Equal("btn_unlock_coin can't be pressed now\n", s.Do("coin"));

        // A button that went stale is checked again when pressed.
        s.main.UnLockByCoin();
        Assert.Equal(9, DataModel.Instance.coin);
        Assert.False(DataModel.Instance.isGunUnlock(1));
    }

    [Fact]
    public void RewardVideosCountUpThenUnlock()
    {
        var s = Scene.Build();
        s.Do("drag -220");
        Said();
        s.Do("ads");
        Assert.Equal("ads: reward video\n", Said());
        Assert.Equal(1, DataModel.Instance.WatchVideoCount);
        Assert.Equal("1 / 2", s.unlockAds.GetComponentsInChildren<Text>()[0].text);

        s.Do("ads");
        Assert.False(DataModel.Instance.isGunUnlock(1));
        Said();
        s.Do("ads");
        Assert.DoesNotContain("ads:", Said());
        Assert.True(DataModel.Instance.isGunUnlock(1));
        Assert.True(s.play.gameObject.activeSelf);
    }

    [Fact]
    public void EachPanelShowsABannerWhenItOpens()
    {
        var s = Scene.Build();
        Assert.Equal("ads: banner\n", Said());
        s.Do("play");
        Assert.Equal("ads: banner\n", Said());
        s.Do("wait 4");
        Assert.Equal("ads: banner\n", Said());
        s.Do("home");
        Assert.Equal("ads: banner\n", Said());
    }

    [Fact]
    public void ScheduleTicksItsItems()
    {
        var s = Scene.Build();
        var item = new Ticker();
        s.Do("wait 1");
        Assert.InRange(item.time, 0.99f, 1.01f);
        Schedule.UnRegister(item);

        // An item no longer used is let go.
        var unused = Unused();
        GC.Collect();
        GC.WaitForPendingFinalizers();
        s.Do("wait 1");
        Assert.False(unused.IsAlive);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static WeakReference Unused() => new WeakReference(new Ticker());

    class Ticker : ScheduleItemBase
    {
        public float time;
        public override void Update(float dt) => time += dt;
    }
}
