/*
 * These tests cover the GM panel. Three left taps, a city number and confirm load that city
 * without raising the unlocked maximum. The currency fields add coins, diamonds and slot pieces. A
 * tap run that mixes sides leaves the input inactive, and a non-numeric city loads nothing.
 */
using FennoDor.Window;
using UnityEngine;
using Xunit;

public class GMTests
{
    [Fact]
    public void ThreeLeftTapsAndACityNumberLoadThatCity()
    {
        var game = TestGame.Start();
        game.Run("click GMWindow/LeftBtn", "click GMWindow/LeftBtn", "click GMWindow/LeftBtn", "type GMWindow/InputField 2", "click GMWindow/ConfirmBtn", "wait 2");

        Assert.Equal(2, GameData.Instance.commonData.CurCityId);
        Assert.Equal(2, GameData.Instance.curCityData.CityId);
        // Loading city 2 this way leaves the unlocked maximum at 1.
        Assert.Equal(1, GameData.Instance.commonData.UnlockedMaxCityId);
        Assert.True(WindowManager.Instance.IsWindowOpen(WindowNames.MainWindow));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheCurrencyFieldsAreAdded()
    {
        var game = TestGame.Start();
        game.Run("type GMWindow/CoinInputField 100", "type GMWindow/DiamondInputField 20", "type GMWindow/FragmentInputField 3", "click GMWindow/ConfirmAddCurrencyBtn");

        Assert.Equal(100, GameData.Instance.curCityData.CoinCount);
        Assert.Equal(20, GameData.Instance.commonData.DiamondCount);
        Assert.Equal(3, GameData.Instance.commonData.SlotsPiecesCount);
    }

    [Fact]
    public void AMixedTapRunOrANonNumberOpensNothing()
    {
        var game = TestGame.Start();
        // After a left, left, right run the input field is inactive, so typing into it reports
        // that.
        Assert.Contains("is inactive", game.Run("click GMWindow/LeftBtn", "click GMWindow/LeftBtn", "click GMWindow/RightBtn", "type GMWindow/InputField 2"));

        game.Run("click GMWindow/LeftBtn", "click GMWindow/LeftBtn", "click GMWindow/LeftBtn", "type GMWindow/InputField two", "click GMWindow/ConfirmBtn", "wait 2");
        // With a non-numeric entry the confirm button stays on screen and the city stays at 1.
        Assert.Contains("button GMWindow/Content/ConfirmBtn", game.Run("screen"));
        Assert.Equal(1, GameData.Instance.commonData.CurCityId);
        Assert.Empty(EngineHost.Exceptions);
    }
}
