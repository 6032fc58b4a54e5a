/*
 * Drives the game through shell command lines and checks its reward flows: the level bar's
 * level-up bonus, the chest that appears each minute, offline gold after a quit or a focus loss,
 * and a few window lifecycle cases. Each test starts from BoostTests.Played. Results are read from
 * the text of the "screen" dump and from the city and common data in GameData. AwayFor edits the
 * save between a quit and a restart, so the restarted game sees a chosen time away and a chosen
 * building list. Many tests end by asserting that EngineHost recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using FennoDor.Window;
using MiniJSON;
using UnityEngine;
using Xunit;

public class RewardTests
{
    /// <summary>
    /// Clicking the reward window's no-ad button pays the plain amount once; several tests use it
    /// as their closing step.
    /// </summary>
    const string Close = "click OfflineRewardsWindow/AniBg/BottomArea/noAdButton";

    /// <summary>The game quit, its save stamped that many minutes back, and started again.</summary>
    static TestGame AwayFor(TestGame game, double minutes, params string[] buildings)
    {
        // The game is quit before its save file is edited, so the restarted game reads the edited
        // values.
        game.Run("quit");
        var file = Path.Combine(game.SaveDir, "Archive", "CommonData.txt");
        var save = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(file));
        // The stamp is written in the local DateTime.ToString format. For example, minutes = 30
        // puts it half an hour back, which the next start counts as 30 minutes away.
        save["LastGamesOnDisFocusTime"] = DateTime.Now.AddMinutes(-minutes).ToString();
        // The whole building list is replaced. With no names given it becomes empty, so buildings
        // from an earlier call do not carry over.
        save["OwnBuildings"] = new List<object>(buildings);
        File.WriteAllText(file, Json.Serialize(save));
        // The new game runs on the same save folder.
        return TestGame.Start(game.SaveDir);
    }

    [Fact]
    public void TheFullLevelBarPaysItsBonusOnceOnCloseAndThreeTimesByVideo()
    {
        // No restart happens in this test, so the city object taken here stays the live one for
        // every assertion below.
        var game = BoostTests.Played();
        var city = GameData.Instance.curCityData;
        // t_roleLevel: 30 s to level 1, then 40 s; t_levelup bonus at levels 1/1/1 is 100.
        Assert.Contains("LevelProgress/LevelUp: <size=40>LV.1</size>", game.Run("screen"));
        Assert.Contains("LevelProgress/LevelUp: <size=36>LEVEL UP</size>", game.Run("wait 30", "screen"));
        var screen = game.Run("click MainWindow/LevelProgress/Btn", "screen");
        Assert.Contains("RewardText: 100", screen);
        // The video amount is three times the plain bonus: 3 × 100 = 300.
        Assert.Contains("BtnAmount: 300", screen);
        Assert.Contains("LevelProgress/LevelUp: <size=40>LV.2</size>", game.Run(Close, "wait 3", "screen"));
        // Closing pays 100 once and the level goes from 0 to 1.
        Assert.Equal(100, city.CoinCount);
        Assert.Equal(1, city.CurrentLevel);

        game.Run("wait 40", "click MainWindow/LevelProgress/Btn", "click OfflineRewardsWindow/WatchAdBtn", "wait 3");
        // The video pays 300 on top of the earlier 100: 100 + 300 = 400.
        Assert.Equal(400, city.CoinCount);
        Assert.Equal(2, city.CurrentLevel);

        // After a video the next level-up still pays on close.
        game.Run("wait 50", "click MainWindow/LevelProgress/Btn", Close, "wait 3");
        // The 50 s wait covers the next full bar; closing adds one plain bonus: 400 + 100 = 500.
        Assert.Equal(500, city.CoinCount);
        Assert.Equal(3, city.CurrentLevel);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheLevelButtonDoesNothingBeforeTheBarIsFull()
    {
        var game = BoostTests.Played();
        // 20 s is short of the 30 s the first level needs, so the click opens no reward window and
        // the level stays 0.
        Assert.DoesNotContain("OfflineRewardsWindow", game.Run("wait 20", "click MainWindow/LevelProgress/Btn", "screen"));
        Assert.Equal(0, GameData.Instance.curCityData.CurrentLevel);
    }

    [Fact]
    public void TheLevelBarResumedTwiceKeepsItsTimeLeft()
    {
        // 30 s to level 1: 10 s played, then 5 s after a restart, leave about 13 s after the next.
        var game = BoostTests.Played();
        game.Run("wait 10");
        game = game.Restart();
        game.Run("wait 5");
        game = game.Restart();
        // After 10 s of the third run the bar is still not full, and 4 s more bring LEVEL UP. This
        // shows the seconds played in earlier runs were kept: a bar restarted from zero would
        // still need 30 s.
        Assert.DoesNotContain("LEVEL UP", game.Run("wait 10", "screen"));
        Assert.Contains("LevelProgress/LevelUp: <size=36>LEVEL UP</size>", game.Run("wait 4", "screen"));
    }

    [Fact]
    public void AChestComesEveryMinuteAndPaysOnlyByVideo()
    {
        var game = BoostTests.Played();
        // At 58 s no gold chest shows yet; the next 4 s take the game past the minute.
        Assert.DoesNotContain("LimitedRewardArea/mGold", game.Run("wait 58", "screen"));
        var screen = game.Run("wait 4", "click MainWindow/LimitedRewardArea/mGold", "screen");
        Assert.Contains("TitleText: GIFT", screen);
        Assert.Contains("RewardText: 100", screen);
        Assert.DoesNotContain("LimitedRewardArea/mGold", game.Run(Close, "wait 3", "screen"));
        // Closing removes the chest but pays nothing, so coins stay 0.
        Assert.Equal(0, GameData.Instance.curCityData.CoinCount);

        // The next chest, after another 62 s, is the diamond one, worth 5.
        screen = game.Run("wait 62", "click MainWindow/LimitedRewardArea/mDiamond", "screen");
        Assert.Contains("RewardText: 5", screen);
        game.Run("click OfflineRewardsWindow/WatchAdBtnDiamond", "wait 3");
        Assert.Equal(5, GameData.Instance.commonData.DiamondCount);

        game.Run("wait 62", "click MainWindow/LimitedRewardArea/mGold", "click OfflineRewardsWindow/WatchAdBtnDiamond", "wait 3");
        // The video on a gold chest pays its 100 once, not three times.
        Assert.Equal(100, GameData.Instance.curCityData.CoinCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ThirtyMinutesAwayPayOnceOnCloseOrThreeTimesByVideoAndOneMinutePaysNothing()
    {
        // t_idle at levels 1/1/1: 20 coins a minute away.
        var game = AwayFor(BoostTests.Played(), 30);
        // 30 minutes × 20 coins = 600.
        Assert.Contains("RewardText: 600", game.Run("screen"));
        game.Run(Close, "wait 3");
        Assert.Equal(600, GameData.Instance.curCityData.CoinCount);

        game = AwayFor(game, 30);
        // The video amount is three times the offline gold: 3 × 600 = 1800, shown as 1.8K.
        Assert.Contains("BtnAmount: 1.8K", game.Run("screen"));
        game.Run("click OfflineRewardsWindow/WatchAdBtn", "wait 3");
        // The video adds 1800 to the earlier 600: 600 + 1800 = 2400.
        Assert.Equal(2400, GameData.Instance.curCityData.CoinCount);

        game = AwayFor(game, 1);
        // One minute away opens no reward window at all.
        Assert.DoesNotContain("OfflineRewardsWindow", game.Run("screen"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void OfflineGoldStopsAtSixtyMinutesAndGrowsWithTheOfflineBuilding()
    {
        var game = AwayFor(BoostTests.Played(), 180);
        // 180 minutes away pay as 60: 60 × 20 = 1200, shown as 1.2K.
        Assert.Contains("RewardText: 1.2K", game.Run("screen"));
        // Building_3_1 gives t_buildingBuffer 5: +20 % offline coins.
        game = AwayFor(game, 30, "Building_3_1");
        // 30 minutes with the +20 % building: 600 × 1.2 = 720.
        Assert.Contains("RewardText: 720", game.Run("screen"));
    }

    [Fact]
    public void ARegainedFocusPaysForTheTimeAwayOnly()
    {
        var game = BoostTests.Played();
        var common = GameData.Instance.commonData;
        // Last paid 30 minutes ago and played since: a short absence pays nothing.
        common.LastGamesOnDisFocusTime = DateTime.Now.AddMinutes(-30).ToString();
        // Only the time between losing and regaining focus counts. A quick focus round trip
        // therefore opens no window, even though the stamp was 30 minutes old.
        Assert.DoesNotContain("OfflineRewardsWindow", game.Run("focus false", "focus true", "screen"));

        // Away 30 minutes (the stamp taken on leaving moved back as if time had passed).
        game.Run("focus false");
        // The stamp written on losing focus is moved back 30 minutes, worth 30 × 20 = 600.
        common.LastGamesOnDisFocusTime = DateTime.Parse(common.LastGamesOnDisFocusTime).AddMinutes(-30).ToString();
        Assert.Contains("RewardText: 600", game.Run("focus true", "screen"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AWindowThatHidItselfDoesNotStopOfflineGold()
    {
        var game = BoostTests.Played();
        WindowManager.Instance.ShowWindow(WindowNames.SlotsWindow, false, WindowLayer.Hud);
        // The slots window closes itself through its own button. The screen taken after focus is
        // lost no longer lists it in the Hud layer.
        Assert.DoesNotContain("[Hud] SlotsWindow", game.Run("click SlotsWindow/CloseBtn", "wait 1", "focus false", "screen"));
        var common = GameData.Instance.commonData;
        common.LastGamesOnDisFocusTime = DateTime.Parse(common.LastGamesOnDisFocusTime).AddMinutes(-30).ToString();
        // With that window gone, the focus return still pays the full 600.
        Assert.Contains("RewardText: 600", game.Run("focus true", "screen"));
    }

    [Fact]
    public void ADestroyedRewardWindowNoLongerAnswersTheOfflinePanel()
    {
        var game = AwayFor(BoostTests.Played(), 30);
        // This pays the 600 once, which is the total checked at the end.
        game.Run(Close, "wait 3");
        // Destroyed (as GameCenter destroys a window), then OfflinePanel's button dispatches its event.
        WindowManager.Instance.CloseWindow(WindowNames.OfflineRewardsWindow, true);
        game.Run("wait 0.1");
        EventDispatcher.Instance.DispatchEvent("watchadbtn");
        game.Run("wait 3");
        // The dispatched event adds nothing, and no exception is raised. The destroyed window
        // therefore no longer handles "watchadbtn".
        Assert.Equal(600, GameData.Instance.curCityData.CoinCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EachFlyBurstCallsBackItsOwnCallerOnceItsIconsLand()
    {
        var game = BoostTests.Played();
        int calls = 0;
        // The lambda counts how often this burst's callback runs.
        WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, 1, 2, Vector3.zero, (Action)(() => calls++), 10);
        game.Run("wait 0.5");
        // A second burst, with no callback, starts before the first has landed.
        WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, 1, 2, Vector3.zero);
        game.Run("wait 2");
        // After both bursts land, the first callback has run exactly once; the second burst did
        // not call it again.
        Assert.Equal(1, calls);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AShareIsConfirmedAndTheButtonReturnsWhenTheNextRecordingEnds()
    {
        var game = BoostTests.Played();
        var screen = game.Run("click MainWindow/shareButton", "wait 1", "screen");
        Assert.Contains("分享成功", screen);
        // After a share, the share button is missing from the screen dump.
        Assert.DoesNotContain("button MainWindow/shareButton", screen);

        // The recording cycle counts real seconds (Task.Delay); start it near its 90th.
        var main = WindowManager.Instance.GetWindow(WindowNames.MainWindow);
        // The private shareTime field is set through reflection, so the test does not wait out the
        // whole recording cycle.
        typeof(MainWindow).GetField("shareTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, 88);
        // The loop polls for at most 400 rounds of 10 ms real sleep, about 4 s, each advancing the
        // game 0.02 s. It stops as soon as the button is back.
        for (int i = 0; i < 400 && !screen.Contains("button MainWindow/shareButton"); i++)
        {
            Thread.Sleep(10);
            screen = game.Run("wait 0.02", "screen");
        }
        Assert.Contains("button MainWindow/shareButton", screen);
    }

    [Fact]
    public void TheBannerRaisesTheBottomArea()
    {
        var game = BoostTests.Played();
        // A city jump (also a car change) builds a new main window.
        GameCenter.Instance.JumpCity(1);
        game.Run("wait 2");
        // The main window is fetched after the jump, so the check runs on the rebuilt window.
        var main = (MainWindow)WindowManager.Instance.GetWindow(WindowNames.MainWindow);
        Singleton<EventDispatcher>.Instance.DispatchEvent("200");
        // The rebuilt window reacts to the "200" event by setting its bottom area's anchored y to
        // 100.
        Assert.Equal(100f, main.ui_BottomArea.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheSlotsWindowShownAgainListensOnceForDiamonds()
    {
        var game = BoostTests.Played();
        // The private delegate field is read through reflection to count its subscribers.
        var handlers = typeof(CommonData).GetField("onDiamondCountChanged", BindingFlags.NonPublic | BindingFlags.Instance);
        int before = ((Delegate)handlers.GetValue(GameData.Instance.commonData)).GetInvocationList().Length;
        for (int i = 0; i < 2; i++)
        {
            WindowManager.Instance.ShowWindow(WindowNames.SlotsWindow, false, WindowLayer.Hud);
            game.Run("click SlotsWindow/CloseBtn", "wait 1");
        }
        // Showing and closing the window twice adds exactly one handler, not two.
        Assert.Equal(before + 1, ((Delegate)handlers.GetValue(GameData.Instance.commonData)).GetInvocationList().Length);
    }
}
