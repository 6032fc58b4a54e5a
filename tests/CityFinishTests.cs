/*
 * These tests play a city to its end and go through the finish window and the garbage-deal
 * mini-game. They then check the next city, the 50-diamond finish reward and the per-city flags
 * kept in the archive. The build offer is closed so that the finish comes from the garbage alone.
 * One test restarts in the middle of the mini-game, and one checks that finishing city 5 resets
 * all progress to city 1.
 */
using FennoDor.Window;
using UnityEngine;
using Xunit;

public class CityFinishTests
{
    static void WaitFor(TestGame game, string window, float seconds)
    {
        // The test polls in half-second steps, so 10 seconds gives at most 20 waits; the window
        // name is passed as the assertion message so a failure says which window never opened.
        for (float t = 0; t < seconds && !WindowManager.Instance.IsWindowOpen(window); t += 0.5f) game.Wait(0.5f);
        Assert.True(WindowManager.Instance.IsWindowOpen(window), window);
    }

    [Fact]
    public void TheLastGarbageFinishesTheCityAndNextLoadsCity2WithTheRewardPaidOnce()
    {
        var game = TestGame.Start(beforeStart: g => { TestWorld.ServeCity(1); TestWorld.ServeCity(2); });
        WaitFor(game, WindowNames.BuildWindow, 60);
        game.Run("click BuildWindow/CloseBtn");
        WaitFor(game, WindowNames.GameFinishWindow, 10);
        // Diamonds are read before Next is pressed, so the +50 below is the finish reward alone.
        int diamonds = GameData.Instance.commonData.DiamondCount;

        game.Run("click GameFinishWindow/NextBtn", "wait 6", "click GarbageDealWindow/NoramlTapBtn", "wait 16");
        game.Run("click GarbageDealWindow/Next");
        WaitFor(game, WindowNames.MainWindow, 10);

        Assert.Equal(2, GameData.Instance.commonData.CurCityId);
        Assert.Equal(2, GameData.Instance.commonData.UnlockedMaxCityId);
        Assert.Equal(diamonds + 50, GameData.Instance.commonData.DiamondCount);
        Assert.True(Archive.Instance.GetCityData(1).GarbageDealedAfterFinish);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AQuitDuringTheMiniGameDoesNotPayTheFinishRewardAgain()
    {
        var first = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1));
        WaitFor(first, WindowNames.BuildWindow, 60);
        first.Run("click BuildWindow/CloseBtn");
        WaitFor(first, WindowNames.GameFinishWindow, 10);
        int diamonds = GameData.Instance.commonData.DiamondCount;
        first.Run("click GameFinishWindow/NextBtn", "wait 2");

        // The restart comes two seconds into the mini-game, and the restarted game opens at the
        // finish window again.
        var game = first.Restart(g => { TestWorld.ServeCity(1); TestWorld.ServeCity(2); });
        WaitFor(game, WindowNames.GameFinishWindow, 60);
        game.Run("click GameFinishWindow/NextBtn", "wait 5", "click GarbageDealWindow/NoramlTapBtn", "wait 16", "click GarbageDealWindow/Next");
        WaitFor(game, WindowNames.MainWindow, 10);

        Assert.Equal(2, GameData.Instance.commonData.CurCityId);
        // Next was pressed in both runs, yet the diamonds rise by 50 only once.
        Assert.Equal(diamonds + 50, GameData.Instance.commonData.DiamondCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FinishingCity5StartsTheProgressAgainAtCity1()
    {
        var first = TestGame.Start();
        var common = GameData.Instance.commonData;
        // City 5 is set up with a building, three slot pieces and finished-city flags on city 4,
        // so that the reset shows on each of them.
        common.CurCityId = common.UnlockedMaxCityId = 5;
        common.OwnBuildings.Add("Building_1_1");
        common.SlotsPiecesCount = 3;
        Archive.Instance.SaveCityData(new CityData(4) { GarbageDealedAfterFinish = true, CoinRewardedAfterFinish = true });
        var game = first.Restart(g => { TestWorld.ServeCity(5); TestWorld.ServeCity(1); });

        WaitFor(game, WindowNames.BuildWindow, 60);
        game.Run("click BuildWindow/CloseBtn");
        WaitFor(game, WindowNames.GameFinishWindow, 10);
        game.Run("click GameFinishWindow/NextBtn", "wait 5", "hold GarbageDealWindow/NoramlTapBtn 2", "wait 7", "click GarbageDealWindow/Next");
        WaitFor(game, WindowNames.MainWindow, 10);

        // The earlier reference was read in the first run, before Restart, so commonData is read
        // again.
        common = GameData.Instance.commonData;
        Assert.Equal(1, common.CurCityId);
        Assert.Equal(1, common.UnlockedMaxCityId);
        Assert.Empty(common.OwnBuildings);
        Assert.Equal(0, common.SlotsPiecesCount);
        Assert.Empty(GameData.Instance.curCityData.GarbageCollected);
        Assert.False(Archive.Instance.GetCityData(4).GarbageDealedAfterFinish);
        Assert.Empty(EngineHost.Exceptions);
    }
}
