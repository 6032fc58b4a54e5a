/*
 * Each test starts a new game, sets coins or levels directly on the current CityData, clicks an
 * area's upgrade button and checks the level, the coins left, the screen text and that no
 * exception was logged. City reads GameData.Instance on every access, so after JumpCity it returns
 * the new city's data. The prices checked here are 30 and 60 for earning, 30 for speed and 40 and
 * 80 for cleaners in city 1, and 60 and 120 for speed in city 2.
 */
using UnityEngine;
using Xunit;

public class UpgradeTests
{
    static CityData City => GameData.Instance.curCityData;

    [Fact]
    public void EarningUpgradeWithCoinsPaysThePriceAndShowsTheNextOne()
    {
        var game = TestGame.Start();
        City.CoinCount = 100;

        var screen = game.Run("click MainWindow/EarningArea/UpgradeBtn", "screen");

        Assert.Equal(2, City.EarningLv);
        // 100 − 30 = 70 coins left; the cost text then shows 60, the price of level 3.
        Assert.Equal(70, City.CoinCount);
        Assert.Contains("EarningArea/LevelDesTxt: Lv.2", screen);
        Assert.Contains("EarningArea/CostDesTxt: 60", screen);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SpeedUpgradeMakesTheTruckAndCleanersFasterForAMoment()
    {
        var game = TestGame.Start();
        City.CoinCount = 30;

        game.Run("click MainWindow/SpeedArea/UpgradeBtn");

        Assert.Equal(2, City.SpeedLv);
        // The level-2 speed price is exactly 30, so no coins remain.
        Assert.Equal(0, City.CoinCount);
        Assert.NotNull(GameCenter.Instance.player.GetBuffer(BufferID.SpeedLevelChange));
        Assert.All(CleanerManager.Instance.GetAllCleaners(), c => Assert.NotNull(c.GetBuffer(BufferID.SpeedLevelChange)));
        // Without this check, Assert.All above would also pass with no cleaners.
        Assert.NotEmpty(CleanerManager.Instance.GetAllCleaners());
        game.Wait(2);
        // The speed buffer on the truck is gone after 2 s of game time.
        Assert.Null(GameCenter.Instance.player.GetBuffer(BufferID.SpeedLevelChange));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WorkerUpgradeAddsOneNormalCleaner()
    {
        var game = TestGame.Start();
        City.CoinCount = 40;
        int before = CleanerManager.Instance.GetAllCleaners().Count;

        var screen = game.Run("click MainWindow/CleanerArea/UpgradeBtn", "screen");

        Assert.Equal(2, City.CleanerLv);
        Assert.Equal(before + 1, CleanerManager.Instance.GetAllCleaners().Count);
        // 40 coins pay the 40-coin level-2 price, and the cost text then offers a video.
        Assert.Contains("CleanerArea/CostDesTxt: 看视频升级", screen);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WithoutCoinsTheAskWindowsVideoRaisesTheLevel()
    {
        var game = TestGame.Start();

        var screen = game.Run("click MainWindow/EarningArea/UpgradeBtn", "screen");
        Assert.Contains("BuffAskWindow/Panel/Text: 您的金币不够，可看视频直接升级", screen);
        // The first game starts with too few coins for the 30-coin price, so the ask window opens
        // and the level stays at 1.
        Assert.Equal(1, City.EarningLv);

        // The level rises after a Task.Delay of 10 ms real time.
        BoostTests.Watch(game, () => City.EarningLv == 2, "BuffAskWindow/Panel/adButton");
        Assert.Equal(2, City.EarningLv);
        // The level comes from the video, so no coins are spent.
        Assert.Equal(0, City.CoinCount);
        Assert.False(FennoDor.Window.WindowManager.Instance.IsWindowOpen(WindowNames.BuffAskWindow));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NoThanksInTheAskWindowKeepsTheLevel()
    {
        var game = TestGame.Start();

        game.Run("click MainWindow/CleanerArea/UpgradeBtn", "click BuffAskWindow/Panel/noAdButton", "wait 0.5");

        // Refusing the video closes the window and leaves the level at 1.
        Assert.Equal(1, City.CleanerLv);
        Assert.False(FennoDor.Window.WindowManager.Instance.IsWindowOpen(WindowNames.BuffAskWindow));
    }

    [Fact]
    public void AtMaxNeitherCoinsNorTheVideoRaiseTheLevel()
    {
        // City 1 caps every level at 3; the price of the level before it stays the area's last price.
        var game = TestGame.Start();
        // 30 + 60 buys earning levels 2 and 3, and 40 + 80 buys cleaner levels 2 and 3; all 210
        // coins are spent.
        City.CoinCount = 30 + 60 + 40 + 80;
        game.Run("click MainWindow/EarningArea/UpgradeBtn", "click MainWindow/EarningArea/UpgradeBtn",
            "click MainWindow/CleanerArea/UpgradeBtn", "click MainWindow/CleanerArea/UpgradeBtn");
        City.SpeedLv = 3;
        City.CoinCount = 200;

        var screen = game.Run("click MainWindow/EarningArea/UpgradeBtn", "click MainWindow/CleanerArea/UpgradeBtn",
            "click MainWindow/SpeedArea/UpgradeBtn", "screen");
        // At level 3 the clicks take nothing from the 200 coins.
        Assert.Equal(200, City.CoinCount);
        Assert.Contains("EarningArea/CostDesTxt: MAX", screen);

        City.CoinCount = 10;
        game.Run("click MainWindow/EarningArea/UpgradeBtn", "click MainWindow/CleanerArea/UpgradeBtn",
            "click MainWindow/SpeedArea/UpgradeBtn", "wait 0.5");
        // With only 10 coins, a level below the maximum would open the ask window; at the maximum
        // no window opens.
        Assert.False(FennoDor.Window.WindowManager.Instance.IsWindowOpen(WindowNames.BuffAskWindow));
        Assert.Equal((3, 3, 3), (City.EarningLv, City.SpeedLv, City.CleanerLv));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PricesFollowTheCityLevelTableOfTheCurrentCity()
    {
        var first = TestGame.Start();
        // City 2 must be unlocked before JumpCity(2) switches to it.
        GameData.Instance.commonData.UnlockedMaxCityId = 2;
        GameCenter.Instance.JumpCity(2);
        first.Wait(1);
        City.CoinCount = 1000;

        var screen = first.Run("click MainWindow/SpeedArea/UpgradeBtn", "screen");

        // 1000 − 60 = 940 coins: city 2's level-2 speed price is 60, where city 1's is 30.
        Assert.Equal(940, City.CoinCount);
        Assert.Contains("SpeedArea/CostDesTxt: 120", screen);
        Assert.Contains("CleanerArea/CostDesTxt: 80", screen);
        Assert.Empty(EngineHost.Exceptions);
    }
}
