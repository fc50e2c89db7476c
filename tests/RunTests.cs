/*
 * Drives a built scene through scripted commands to check a run. Firing kicks the gun upward and
 * spends bullets, and the score follows the highest point. Items laid along the gun's path give
 * coins, bullets, speed and praise, and the ammo bar and best line update. Pause freezes motion,
 * and falling a screen below the peak ends the run and keeps the best. Each test starts from Play,
 * which builds the scene, starts a run and drains what was said so far, so later Said calls see
 * only that test's output.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// The current test's scene; set by Play and rebuilt in the game-over test, and Height and
    /// Ahead read it at each use.
    /// </summary>
    Scene s;

    Scene Play()
    {
        s = Scene.Build();
        s.Do("play");
        Said();
        return s;
    }

    float Height => s.gun.transform.localPosition.y;

    /// <summary>Puts the first item of that kind just above the gun, in its path.</summary>
    SpriteItem Ahead(SpriteItemType type, float above = 0)
    {
        // First throws if the scene has no item of that type; the chosen item leaves its place in
        // the laid-out path.
        var item = s.gameMgr.items.First(i => i.m_type == type);
        // x is 0 so the item sits in the gun's column; a negative above puts it below the gun, for
        // a fall to pass through.
        item.transform.localPosition = new Vector3(0, Height + above, 0);
        return item;
    }

    [Fact]
    public void FireKicksTheGunUpAndTheScoreIsItsHighestPointOver100()
    {
        Play();
        Assert.True(s.gaming.gameObject.activeSelf);
        Assert.False(s.main.gameObject.activeSelf);
        Assert.Equal("0", s.gaming.score.text);
        // A run starts with a full magazine of 20.
        Assert.Equal((20, 20), (DataModel.Instance.bullet, DataModel.Instance.bulletMax));

        s.Do("fire");
        s.Do("fire");
        // Each shot spends one bullet: 20 - 2 = 18.
        Assert.Equal(18, DataModel.Instance.bullet);
        s.Do("wait 0.5");
        Assert.True(Height > 100);
        // The score is the highest point divided by 100 and truncated, so a highest of 345 gives
        // 3.
        Assert.Equal((int)(s.gun.highest / 100), DataModel.Instance.curScore);
        Assert.Equal(DataModel.Instance.curScore.ToString(), s.gaming.score.text);
    }

    [Fact]
    public void WithNoBulletsLeftATapDoesNothing()
    {
        Play();
        DataModel.Instance.bullet = 0;
        s.Do("fire");
        Assert.Equal(0, DataModel.Instance.bullet);
        // The gun got no kick and has only fallen, so it is below zero.
        Assert.True(Height < 0);
    }

    [Fact]
    public void ItemsAreHandedTheGunAndLaidUpItsPath()
    {
        Play();
        var heights = s.gameMgr.items.Select(i => i.transform.localPosition.y).ToArray();
        Assert.All(heights, y => Assert.True(y > 0));
        // Items are listed in rising order, so items[0] is the lowest.
        Assert.Equal(heights.OrderBy(y => y), heights);
        // Every coin component under any item refers to this scene's gun.
        Assert.All(s.gameMgr.items.SelectMany(i => i.GetComponentsInChildren<SpriteItemCoin>()), c => Assert.Same(s.gun, c.gun));

        // An item a screen below the gun goes above the highest one.
        var first = s.gameMgr.items[0];
        // Lifts the gun 200 beyond a full screen above the lowest item, so that item is left
        // behind.
        s.gun.transform.localPosition = new Vector3(0, heights[0] + Screen.height + 200, 0);
        s.Run(1);
        // The item is laid out again above every starting height.
        Assert.True(first.transform.localPosition.y > heights.Max());
    }

    [Fact]
    public void ACoinAddsOneCoin()
    {
        Play();
        Ahead(SpriteItemType.coin);
        s.Run(1);
        Assert.Equal(1, DataModel.Instance.coin);
        // Exactly one sound line: the coin plays its sound once.
        Assert.Equal("sound: coin\n", Said());
    }

    [Fact]
    public void CoinsSinceTheLastShotBringPraise()
    {
        Play();
        // This coin sits far above, out of reach for now.
        Ahead(SpriteItemType.coin, 2000);
        Ahead(SpriteItemType.coin7);
        s.Do("fire");
        s.Do("wait 0.2");
        Assert.True(s.gaming.perfect.activeSelf);
        s.Do("wait 0.6");
        // Praise moves from perfect to amazing over time, and only one word shows at once.
        Assert.True(s.gaming.amazing.activeSelf);
        Assert.False(s.gaming.perfect.activeSelf);
        // The score label's Outline is switched on alongside the praise.
        Assert.True(s.gaming.score.GetComponent<Outline>().enabled);

        // A shot starts the count again; then the gun falls through three coins.
        s.Do("fire");
        // Placed 450 below the gun, these coins are met only once the shot's rise turns into a
        // fall.
        Ahead(SpriteItemType.coin3, -450);
        s.Do("wait 2");
        Assert.True(s.gaming.nice.activeSelf);
    }

    [Fact]
    public void ABulletItemAddsFiveUpToTheMaximum()
    {
        Play();
        DataModel.Instance.bullet = 10;
        Ahead(SpriteItemType.bullet);
        s.Run(1);
        // 10 + 5 = 15.
        Assert.Equal(15, DataModel.Instance.bullet);
        Assert.Equal("sound: bullet\n", Said());

        DataModel.Instance.bullet = 17;
        // Moves the item onto the gun's exact position rather than through Ahead.
        s.gameMgr.items.Last(i => i.m_type == SpriteItemType.bullet).transform.localPosition = s.gun.transform.localPosition;
        s.Run(1);
        // 17 + 5 would be 22, but the count stops at the maximum of 20.
        Assert.Equal(20, DataModel.Instance.bullet);
    }

    [Fact]
    public void ASpeedItemPushesTheGunUpAndShowsTheEffectForASecond()
    {
        Play();
        Ahead(SpriteItemType.speed);
        s.Run(1);
        Assert.Equal("sound: speed\n", Said());
        Assert.True(s.gameMgr.speedEffect.activeSelf);
        s.Do("wait 0.5");
        // Without a shot, the push alone lifts the gun past 200 in half a second.
        Assert.True(Height > 200);
        s.Do("wait 0.6");
        // The effect is still on at 0.5 s and off by 1.1 s.
        Assert.False(s.gameMgr.speedEffect.activeSelf);
    }

    [Fact]
    public void PassingTheBestLinePlaysTheBestSound()
    {
        // Set before Play so the run reads it at start; a best of 3 puts the line at 3 * 100 =
        // 300.
        DataModel.Instance.maxScore = 3;
        Play();
        Assert.True(s.bestLine.gameObject.activeSelf);
        Assert.Equal(300, s.bestLine.transform.localPosition.y);
        s.Run(1);
        Assert.Equal("3", s.bestLine.transform.Find("Text").Find("outline").GetComponent<TextMesh>().text);

        s.Do("fire");
        s.Do("wait 0.5");
        // One shot carries the gun past 300 within half a second; Contains allows other sounds
        // said alongside.
        Assert.Contains("sound: best\n", Said());
    }

    [Fact]
    public void TheAmmoBarLightsItsShareOfTwelveAndWarnsAtTwoOrFewer()
    {
        Play();
        // The icons are read once, so the same Image objects are checked after each change.
        var icons = s.gaming.transform.Find("bulletLeft").GetComponentsInChildren<Image>();
        Assert.All(icons, i => Assert.Equal(s.gaming.nomarl, i.color));

        DataModel.Instance.bullet = 5;
        s.Run(1);
        Assert.Equal("5", s.gaming.bulletLeftNum.text);
        // Each of the twelve icons stands for 20 / 12 bullets: 5 / 20 * 12 = 3 lit.
        Assert.Equal(3, icons.Count(i => i.color.Equals(s.gaming.nomarl)));
        // The count label is enlarged to near 2 when it changes.
        Assert.InRange(s.gaming.bulletLeftNum.transform.localScale.x, 1.8f, 2);

        s.Do("fire");
        Assert.Equal(2, icons.Count(i => i.color.Equals(s.gaming.warning)));
        // After the shot 4 bullets remain: 4 / 20 * 12 = 2.4, so two icons show the warning colour
        // and ten are empty.
        Assert.Equal(10, icons.Count(i => i.color.Equals(s.gaming.empty)));
        Assert.Equal(s.gaming.warning, s.gaming.bulletLeftNum.color);
        s.Do("wait 0.3");
        // The label is back to normal size within 0.3 s.
        Assert.Equal(1, s.gaming.bulletLeftNum.transform.localScale.x);
    }

    [Fact]
    public void PauseFreezesTheRun()
    {
        Play();
        s.Do("fire");
        s.Do("pause");
        float height = Height;
        s.Do("wait 1");
        Assert.Equal(height, Height);
        s.Do("resume");
        // The gun is moving again by the time the resume command returns.
        Assert.NotEqual(height, Height);
    }

    [Fact]
    public void FallingAScreenBelowTheHighestPointEndsTheRunAndKeepsTheBest()
    {
        Play();
        s.Do("fire");
        s.Do("fire");
        s.Do("wait 5");
        int score = DataModel.Instance.curScore;
        Assert.True(score > 0);
        Assert.True(s.gameOver.gameObject.activeSelf);
        Assert.False(s.gaming.gameObject.activeSelf);
        // The run ends once the drop from the highest point reaches a screen height; up to 50 more
        // is allowed for the last frame's step.
        Assert.InRange(s.gun.highest - Height, Screen.height, Screen.height + 50);
        Assert.Equal(score.ToString(), s.gameOver.score.text);
        Assert.Equal(score.ToString(), s.gameOver.scoreBest.text);

        s.Do("home");
        Assert.True(s.main.gameObject.activeSelf);
        // A fresh build shows the best was stored and read back.
        s = Scene.Build();
        Assert.Equal(score, DataModel.Instance.maxScore);

        // A lower score leaves the best as it is.
        s.Do("play");
        // No shot this time, so the gun only falls and scores 0.
        s.Do("wait 5");
        Assert.Equal(0, DataModel.Instance.curScore);
        Assert.Equal(score.ToString(), s.gameOver.scoreBest.text);
    }
}
