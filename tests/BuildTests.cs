/*
 * These tests bring a started game to the build offer window and check the choices it offers.
 * Buying with diamonds, closing it, or watching a video each change owned buildings, diamonds,
 * coins, the time scale and the main window's upgrade button in a set way. One test seeds owned
 * buildings directly and reads back the summed buffs. All but the buff test end by asserting that
 * the engine host recorded no exceptions.
 */
using FennoDor.Window;
using UnityEngine;
using Xunit;

public class BuildTests
{
    /// <summary>
    /// The loop stops as soon as the build window is open and gives up after 60 one-second waits
    /// without asserting, so a window that never opens shows up as a failed assertion in the
    /// caller.
    /// </summary>
    static TestGame AtTheSite(int diamonds)
    {
        // One street piece fewer, so the city is not finished with the building's garbage.
        var game = TestGame.Start(beforeStart: g => UnityEngine.Object.DestroyImmediate(TestWorld.ServeCity(1).transform.Find("GarbageRoot/Street/Can&Normal&4").gameObject));
        GameData.Instance.commonData.DiamondCount = diamonds;
        for (int i = 0; i < 60 && !WindowManager.Instance.IsWindowOpen(WindowNames.BuildWindow); i++) game.Wait(1);
        return game;
    }

    [Fact]
    public void BuildingWithDiamondsAddsTheBuildingAndItsCoins()
    {
        var game = AtTheSite(50);
        var screen = game.Run("screen");
        Assert.Contains("RewardText: 500", screen);
        Assert.Contains("DiamondText: 20", screen);
        // The open build window holds the game at time scale 0; every path out of it is checked to
        // bring the scale back to 1.
        Assert.Equal(0, Time.timeScale);
        int coins = GameData.Instance.curCityData.CoinCount, diamonds = GameData.Instance.commonData.DiamondCount;

        game.Run("click BuildWindow/DiamondBtn", "wait 3");

        Assert.Equal(new[] { "Building_1_1" }, GameData.Instance.commonData.OwnBuildings);
        Assert.Equal(diamonds - 20, GameData.Instance.commonData.DiamondCount);
        // The check uses at least rather than equal because coins can keep coming in during the
        // three-second wait after the purchase.
        Assert.True(GameData.Instance.curCityData.CoinCount >= coins + 500);
        Assert.True(GameCenter.Instance.cityScene.transform.Find("DIY_Building/Building_1_1").gameObject.activeSelf);
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.BuildWindow));
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("MainWindow/EarningArea/UpgradeBtn", game.Run("screen"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NoThanksGoesOnWithoutTheBuildingAndAVideoBuildsItForFree()
    {
        var game = AtTheSite(50);
        // The upgrade button is missing while the build offer is up and shows once the window is
        // closed.
        Assert.DoesNotContain("MainWindow/EarningArea/UpgradeBtn", game.Run("screen"));
        int diamonds = GameData.Instance.commonData.DiamondCount;
        game.Run("click BuildWindow/CloseBtn", "wait 1");
        Assert.Empty(GameData.Instance.commonData.OwnBuildings);
        Assert.Equal(diamonds, GameData.Instance.commonData.DiamondCount);
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.BuildWindow));
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("MainWindow/EarningArea/UpgradeBtn", game.Run("screen"));

        // A second game whose diamond count is set to 0, so the video button is the way to build.
        game = AtTheSite(0);
        diamonds = GameData.Instance.commonData.DiamondCount;
        game.Run("click BuildWindow/WatchAdBtn", "wait 1");
        Assert.Equal(new[] { "Building_1_1" }, GameData.Instance.commonData.OwnBuildings);
        // An unchanged diamond count shows that the video build costs no diamonds.
        Assert.Equal(diamonds, GameData.Instance.commonData.DiamondCount);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheBuffsAddUpOverTheOwnedBuildingsOfEachType()
    {
        TestGame.Start();
        GameData.Instance.commonData.OwnBuildings.AddRange(new[] { "Building_1_2", "Building_4_1", "Building_2_1", "Building_4_2", "Building_2_2", "Building_5_1", "Building_3_1", "Building_1_1" });

        // The expected values are the sums over exactly the eight buildings added above; city 4
        // accounts for one of the two extra normal cleaners, and city 2 for half of the 20
        // diamonds.
        Assert.Equal(1.4f, BufferData.GetBuildBufferMultySpeed(), 4);
        Assert.Equal(2, BufferData.GetBuildBufferAddNormalCleaner());
        Assert.Equal(1, GameData.Instance.bufferData.GetBuildBufferAddNormalCleanerWithCityId(4));
        Assert.Equal(20, GameData.Instance.bufferData.GetBuildBufferDiamondOutput());
        Assert.Equal(10, GameData.Instance.bufferData.GetCityBuildBufferDiamondOutput(2));
        Assert.Equal(1.2f, GameData.Instance.bufferData.GetBuildBufferOfflineReward(), 4);
    }

    [Fact]
    public void AWorkerBuildingAddsOneCleanerAlsoAfterACityChange()
    {
        var game = TestGame.Start(beforeStart: g => { TestWorld.ServeCity(1); TestWorld.ServeCity(2); });
        // Three left taps, a city number and confirm load city 2, whose building offer is
        // Building_2_1.
        game.Run("click GMWindow/LeftBtn", "click GMWindow/LeftBtn", "click GMWindow/LeftBtn", "type GMWindow/InputField 2", "click GMWindow/ConfirmBtn", "wait 1");
        GameData.Instance.commonData.DiamondCount = 100;
        for (int i = 0; i < 60 && !WindowManager.Instance.IsWindowOpen(WindowNames.BuildWindow); i++) game.Wait(1);
        // The cleaner count is taken after the city change, so the +1 below comes from the
        // building alone.
        int cleaners = CleanerManager.Instance.GetAllCleaners().Count;

        game.Run("click BuildWindow/DiamondBtn", "wait 1");

        Assert.Equal(new[] { "Building_2_1" }, GameData.Instance.commonData.OwnBuildings);
        Assert.Equal(cleaners + 1, CleanerManager.Instance.GetAllCleaners().Count);
        Assert.Equal(1, BufferData.GetBuildBufferAddNormalCleaner());
        Assert.Empty(EngineHost.Exceptions);
    }
}
