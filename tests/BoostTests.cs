/*
 * Drives a restarted game through its video-boost offers by clicking UI paths and advancing game
 * time, then checks the timers, countdown text, coin multiplier, speed buffer and end-of-boost
 * summaries. Played gives each test a game restarted after PromptSteps is set to 30. Watch clicks
 * a chain of paths, then alternates real sleeps with short game waits until its condition holds.
 * Each test ends by checking that the host recorded no exceptions.
 */
using System.Threading;
using UnityEngine;
using FennoDor.Window;
using Xunit;

public class BoostTests
{
    /// <summary>A game past the tutorial, started again on its saves.</summary>
    internal static TestGame Played()
    {
        var first = TestGame.Start();
        // This is set on the first game's data before Restart, so the second start begins from
        // saves that already hold it.
        GameData.Instance.commonData.PromptSteps = 30;
        return first.Restart();
    }

    /// <summary>Takes an offer by video: the ad stand-in answers next frame, then the boost waits 0.1 s of real time.</summary>
    internal static void Watch(TestGame game, System.Func<bool> done, params string[] clicks)
    {
        foreach (var click in clicks) game.Run("click " + click);
        // There are at most 200 rounds, about 2 s of real sleep and 4 s of game time. If done
        // never holds, the loop ends without failing and leaves the caller's asserts to catch it.
        for (int i = 0; i < 200 && !done(); i++) { Thread.Sleep(10); game.Run("wait 0.02"); }
    }

    [Fact]
    public void EachBoostRunsByVideoWithItsCountdownAndEndsWithItsSummary()
    {
        var game = Played();
        var city = GameData.Instance.curCityData;
        var common = GameData.Instance.commonData;
        // Each boost is bought 10 s of game time after the previous one, so the earlier timers
        // have run longer by the time the screen is read.
        Watch(game, () => city.ADTempCleanerLeftTime > 0, "MainWindow/ADTempArea/ADBufferBtn", "BuffAskWindow/Panel/adButton");
        game.Wait(10);
        Watch(game, () => city.ADPowerCleanerLeftTime > 0, "MainWindow/ADBufferArea/ADBufferBtn", "BuffAskWindow/Panel/adButton");
        game.Wait(10);
        Watch(game, () => city.ADSpeedingLeftTime > 0, "MainWindow/ADSpeedArea/ADBufferBtn", "BuffAskWindow/Panel/adButton");
        game.Wait(10);
        Watch(game, () => common.ADCoinMultyLeftTime > 0, "MainWindow/ADBufferDoubleCoinArea/DoubleCoinBtn", "BuffAskWindow/Panel/adButton");

        // t_adBuffer: 180 s (+30) for the three, 300 s for the first coin offer; each area counts down mm:ss.
        var screen = game.Run("screen");
        Assert.InRange(city.ADTempCleanerLeftTime, 170f, 181f);
        Assert.Matches("ADTempArea/SuperCoinImg: 02:[45]", screen);
        Assert.Matches("ADBufferArea/SuperCoinImg: 03:0", screen);
        Assert.Matches("ADSpeedArea/SuperCoinImg: 03:[01]", screen);
        Assert.Contains("LeftTimeDesTxt: 04:59", screen);
        Assert.Equal(2f, BufferData.GetADBufferMultyCoin());
        Assert.NotNull(GameCenter.Instance.player.GetBuffer(BufferID.ADSpeedUp));

        // What each boost earned (normally added as coins are collected) shows when it ends.
        city.TempCoin = 90; city.SuperCoin = 80; city.SpeedCoin = 140; city.DoubleCoin = 100;
        // The expected texts show the temp and super tallies in full but only half of the speed
        // and double tallies: 140 gives 70 and 100 gives 50. The coin boost started last with 300
        // s, and 184+10+10+100 = 304 s passes its end.
        Assert.Contains("三个临时清洁工期间,你额外获得了90金币", game.Run("wait 184", "screen"));
        Assert.Contains("超级清洁工期间,你额外获得了80金币", game.Run("wait 10", "screen"));
        Assert.Contains("速度翻倍期间,你额外获得了70金币", game.Run("wait 10", "screen"));
        Assert.Null(GameCenter.Instance.player.GetBuffer(BufferID.ADSpeedUp));
        Assert.Contains("金币翻倍期间,你额外获得了50金币", game.Run("wait 100", "screen"));
        Assert.Equal(1f, BufferData.GetADBufferMultyCoin());
        // Expects the four tallies to be cleared once their summaries have shown.
        Assert.Equal(0, city.TempCoin + city.SuperCoin + city.SpeedCoin + city.DoubleCoin);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NoGivesNoBoostAndARunningBoostShowsItsTallyInsteadOfAnotherOffer()
    {
        var game = Played();
        var city = GameData.Instance.curCityData;
        game.Run("click MainWindow/ADTempArea/ADBufferBtn", "click BuffAskWindow/Panel/noAdButton", "wait 1");
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.BuffAskWindow));
        // Declining closes the ask window and starts no timer.
        Assert.Equal(0f, city.ADTempCleanerLeftTime);

        Watch(game, () => city.ADTempCleanerLeftTime > 0, "MainWindow/ADTempArea/ADBufferBtn", "BuffAskWindow/Panel/adButton");
        city.TempCoin = 40;
        // Clicking the area of a boost that is already running brings its summary, with the tally
        // so far, instead of a new offer.
        var screen = game.Run("click MainWindow/ADTempArea/ADBufferBtn", "wait 1", "screen");
        Assert.Contains("三个临时清洁工期间,你额外获得了40金币", screen);
        Assert.DoesNotContain("[Hud] BuffAskWindow", screen);
        // 180 s plus the 30 s bonus is 210 s, less the few seconds spent in Watch and the 1 s
        // wait.
        Assert.InRange(city.ADTempCleanerLeftTime, 205f, 210f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheFifteenMinuteCoinOfferComesThirtySecondsAfterTheFirstAndAddsToTheTimeLeft()
    {
        var game = Played();
        var city = GameData.Instance.curCityData;
        var common = GameData.Instance.commonData;
        // The other boosts run meanwhile, so no random offer takes the ask window.
        city.ADTempCleanerLeftTime = city.ADPowerCleanerLeftTime = city.ADSpeedingLeftTime = 1000;
        Watch(game, () => common.ADCoinMultyLeftTime > 0, "MainWindow/ADBufferDoubleCoinArea/DoubleCoinBtn", "BuffAskWindow/Panel/adButton");
        // Waiting 31 s passes the 30 s delay after which the 15-minute offer opens.
        Assert.Contains("获得双倍金币15分钟", game.Run("wait 31", "screen"));
        float left = common.ADCoinMultyLeftTime;
        // A click count of 2 marks the second offer as taken.
        Watch(game, () => common.ADCoinMultyClickTime == 2, "BuffAskWindow/Panel/adButton");
        // 15 minutes is 900 s; the 10 s margin covers game time spent inside Watch.
        Assert.InRange(common.ADCoinMultyLeftTime, left + 890f, left + 900f);
        // A further 60 s brings no new offer.
        Assert.DoesNotContain("BuffAskWindow", game.Run("wait 60", "screen"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
