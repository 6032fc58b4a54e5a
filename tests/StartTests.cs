/*
 * Sets coins and diamonds in a first run, restarts on its saves, and checks that the main window
 * shows both values in the Basic layer.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainWindowWithTheSavedCoinsAndDiamonds()
    {
        var first = TestGame.Start();
        GameData.Instance.curCityData.CoinCount = 500;
        GameData.Instance.commonData.DiamondCount = 56;

        var second = first.Restart();
        var screen = second.Run("screen");

        Assert.Contains("[Basic] MainWindow", screen);
        Assert.Contains("CoinCountDesTxt: 500", screen);
        Assert.Contains("DiamondCountDesTxt: 56", screen);
        Assert.Empty(EngineHost.Exceptions);
    }
}
