/*
 * These tests cover the map window's diamond pool, which owned buildings fill while the player is
 * away or playing. StartAway gives the first run two buildings and a past refresh time, then
 * restarts so the pool is worked out at load. After 30 minutes away the pool holds 10, and one
 * more comes after 301 seconds of play. Collecting the pool moves it into the diamond count and
 * hides the red dot, and a day away pays no more than 20. The map rows show their own unlocked or
 * locked state.
 */
using System;
using System.Collections.Generic;
using FennoDor.Window;
using UnityEngine;
using Xunit;

public class CityMapTests
{
    // Two type-4 buildings (cities 2 and 5) give 20 diamonds an hour: one per 5-minute tick.
    static TestGame StartAway(TimeSpan away)
    {
        var first = TestGame.Start();
        var common = GameData.Instance.commonData;
        common.OwnBuildings = new List<string> { "Building_2_2", "Building_5_1" };
        // The refresh time is stored as a DateTime string set back by the time away.
        common.withOutGetCityWindowDiamondRefreshTime = (DateTime.Now - away).ToString();
        return first.Restart();
    }

    [Fact]
    public void BuildingsFillTheMapPoolAndGetFliesItIntoTheDiamonds()
    {
        var game = StartAway(TimeSpan.FromMinutes(30));
        var common = GameData.Instance.commonData;
        var main = (MainWindow)WindowManager.Instance.GetWindow(WindowNames.MainWindow);
        Assert.Equal(10, common.wihtOutGetCityWindowDiammondCount);
        Assert.True(main.ui_RedDot.gameObject.activeSelf);

        // 301 seconds is just past five minutes, so the next tick has fired.
        game.Wait(301);
        Assert.Equal(11, common.wihtOutGetCityWindowDiammondCount);

        // The restart opens the offline rewards window, so it is dismissed before the map button
        // is pressed.
        var screen = game.Run("click OfflineRewardsWindow/AniBg/BottomArea/noAdButton", "click MainWindow/MapBtn", "screen");
        Assert.Contains("CityWindow/DiamondAmount: 11", screen);
        // Each row shows its own state's texts only: city 1 is being cleaned, city 2 is locked.
        Assert.Contains("mDefaultItem#1/mUnlockArea/mCurrentArea/mCurrentText: Cleaning", screen);
        Assert.DoesNotContain("mDefaultItem#1/mLockArea", screen);
        Assert.DoesNotContain("Completed", screen);
        Assert.Contains("mDefaultItem#2/mLockArea/mLockedText: Locked", screen);
        Assert.DoesNotContain("mDefaultItem#2/mUnlockArea", screen);
        int diamonds = common.DiamondCount;
        game.Run("click CityWindow/GetReardBtn", "wait 3");
        Assert.Equal(diamonds + 11, common.DiamondCount);
        Assert.Equal(0, common.wihtOutGetCityWindowDiammondCount);
        Assert.False(main.ui_RedDot.gameObject.activeSelf);
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.CityWindow));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TimeAwayPaysAtMostOneHourOfOutput()
    {
        StartAway(TimeSpan.FromDays(1));
        // A full day away still yields 20, the same as one hour of output.
        Assert.Equal(20, GameData.Instance.commonData.wihtOutGetCityWindowDiammondCount);
    }

    [Fact]
    public void TheMapShowsFinishedCitiesWithTheirOutputAndLocksThoseAhead()
    {
        var first = TestGame.Start();
        var common = GameData.Instance.commonData;
        // Two city-2 buildings and an unlock up to city 2 make city 1 finished, which shows 10/H
        // output and +1 cleaner.
        common.OwnBuildings = new List<string> { "Building_2_1", "Building_2_2" };
        common.UnlockedMaxCityId = 2;
        var game = first.Restart();

        var screen = game.Run("click OfflineRewardsWindow/AniBg/BottomArea/noAdButton", "click MainWindow/MapBtn", "screen");
        Assert.Contains("mCompleteDiamondText: 10/H", screen);
        Assert.Contains("mCompleteCleanerText: +1", screen);
        Assert.Contains("mCurrentProgressText: 0.00%", screen);
        var rows = WindowManager.Instance.GetWindow(WindowNames.CityWindow).rootObj.GetComponentsInChildren<CityScrollViewItem>();
        // The last five rows are taken; the two reached cities show their unlock area and the
        // three ahead do not.
        Assert.Equal(new[] { true, true, false, false, false }, Array.ConvertAll(rows[^5..], r => r.mUnlockArea.gameObject.activeSelf));
        Assert.Empty(EngineHost.Exceptions);
    }
}
