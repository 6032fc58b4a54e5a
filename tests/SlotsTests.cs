/*
 * Checks the slots draw, its diamond cost and its rewards. Weights sets the private m_weight of
 * each slots bean through reflection, and OnlyRow uses it to force one row. StartWithDiamonds sets
 * the diamond count, restarts, dismisses the offline window and sends the main window message 101.
 * The tests set weights after that call.
 */
using System.Linq;
using FennoDor.Window;
using UnityEngine;
using Xunit;

public class SlotsTests
{
    // Only the row with this id can be drawn.
    static void OnlyRow(int id) => Weights(b => b.t_id == id ? 1f : 0f);

    static void Weights(System.Func<Data.Beans.t_slotsBean, float> weightOf)
    {
        var weight = typeof(Data.Beans.t_slotsBean).GetField("m_weight", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        foreach (var bean in BeanManager.Instance.GetSlotsBeans()) weight.SetValue(bean, weightOf(bean));
    }

    static TestGame StartWithDiamonds(int diamonds, TestGame first = null)
    {
        // Without a game passed in, a fresh one is started.
        first ??= TestGame.Start();
        GameData.Instance.commonData.DiamondCount = diamonds;
        var game = first.Restart();
        game.Run("click OfflineRewardsWindow/AniBg/BottomArea/noAdButton");
        // The slots area comes back with the main window's UI after a building (message 101).
        WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, 101);
        return game;
    }

    [Fact]
    public void ASpinCostsAHundredDiamondsAndPaysTheDrawnRow()
    {
        var game = StartWithDiamonds(150);
        var common = GameData.Instance.commonData;
        OnlyRow(1);
        int coins = GameData.Instance.curCityData.CoinCount;
        int bonus = BeanManager.Instance.GetCurrentLimitRewardBean().bonus;

        game.Run("click MainWindow/SlotsArea/SlotsBtn", "wait 1", "click SlotsWindow/UseDiamondBtn");
        // One spin costs 100 diamonds: 150 − 100 = 50.
        Assert.Equal(50, common.DiamondCount);
        // Time is paused while the reels spin.
        Assert.Equal(0f, Time.timeScale);
        var screen = game.Run("wait 8", "screen");
        // Row 1 pays twice the current limit-reward bonus.
        Assert.Equal(coins + 2 * bonus, GameData.Instance.curCityData.CoinCount);
        Assert.Contains("SlotsWindow/RewardValue: " + 2 * bonus, screen);

        game.Run("click SlotsWindow/CloseBtn", "wait 1");
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.SlotsWindow));
        // Closing the window restores normal time.
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SkinRowsUnlockTheFeaturedCleanerAndTheCarToCollect()
    {
        var game = StartWithDiamonds(250);
        var common = GameData.Instance.commonData;
        OnlyRow(4);
        game.Run("click MainWindow/SlotsArea/SlotsBtn", "click SlotsWindow/UseDiamondBtn", "wait 8");
        Assert.True(common.CharacterUnlockInfo.ContainsKey("cleaner_002"));
        Assert.True(WindowManager.Instance.IsWindowOpen(WindowNames.SkinCollectWindow));
        game.Run("click SkinCollectWindow/CollectBtn", "wait 1");
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.SkinCollectWindow));

        OnlyRow(5);
        game.Run("click SlotsWindow/UseDiamondBtn", "wait 8");
        Assert.True(common.CharacterUnlockInfo.ContainsKey("car_002"));
        var screen = game.Run("screen");
        Assert.Contains("[Hud] SkinCollectWindow", screen);
        game.Run("click SkinCollectWindow/CollectBtn", "wait 1");
        // Two spins cost 200 of the 250 diamonds, leaving 50.
        Assert.Equal(50, common.DiamondCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheFeaturedSkinStaysForTheHourAfterARestartAndThreeSpinsComeForAVideo()
    {
        var game = StartWithDiamonds(100);
        game.Run("click MainWindow/SlotsArea/SlotsBtn", "wait 1", "click SlotsWindow/CloseBtn", "wait 1");
        game = StartWithDiamonds(100, game);
        game.Run("click MainWindow/SlotsArea/SlotsBtn", "wait 1");
        var slots = (SlotsWindow)WindowManager.Instance.GetWindow(WindowNames.SlotsWindow);
        Assert.Equal(2, slots.ui_RewardImg.mBestReward.t_id);
        // After the restart, the featured row is still row 2, and its timer shows just under an
        // hour.
        Assert.StartsWith("Refresh in 59:5", slots.ui_RewardImg.TimeText.text);

        OnlyRow(3);
        game.Run("click SlotsWindow/WatchAdsButton", "wait 20");
        // The video gives three spins of row 3; 3 pieces are collected after 20 s.
        Assert.Equal(3, GameData.Instance.commonData.SlotsPiecesCount);
        Assert.True(slots.ui_WatchAdsButton.interactable);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ADrawFollowsTheRowsWeightsAndPointsTheReelsAtItsRow()
    {
        TestGame.Start();
        Weights(b => b.t_id == 2 ? 1f : b.t_id == 5 ? 3f : 0f);
        var fetch = typeof(SlotsPanl).GetMethod("FetchCurrentReward", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var panl = new GameObject("Slots").AddComponent<SlotsPanl>();
        // FetchCurrentReward is called 400 times through reflection on a bare SlotsPanl, with no
        // window involved.
        var draws = Enumerable.Range(0, 400).Select(_ => (SlotsPanl.slotData)fetch.Invoke(panl, new object[] { new SlotsPanl.slotData() })).ToList();
        // Each draw's reel index equals its row id minus 1.
        Assert.All(draws, d => Assert.Equal(d._type.t_id - 1, d.idx));
        // Weights 1 and 3 give row 2 a quarter of the draws, about 100 of 400, checked within 60
        // to 140.
        Assert.InRange(draws.Count(d => d._type.t_id == 2), 60, 140);
        Assert.Equal(400, draws.Count(d => d._type.t_id == 2 || d._type.t_id == 5));
    }
}
