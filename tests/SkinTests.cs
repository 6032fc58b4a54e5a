/*
 * Checks that unlocking skins spends pieces and reloads the city with the new car, and that a
 * re-dressed cleaner waits out of sight. WaitFor polls up to 100 rounds, each advancing the game
 * 0.05 s and sleeping 10 ms of real time, and stops early once the condition holds. It never fails
 * by itself; the asserts that follow it do.
 */
using System.Linq;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class SkinTests
{
    static void WaitFor(TestGame game, System.Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++) { game.Wait(0.05f); System.Threading.Thread.Sleep(10); }
    }

    [Fact]
    public void AVideoUnlocksASkinAndTheNewCarReloadsTheCity()
    {
        var game = TestGame.Start();
        var common = GameData.Instance.commonData;
        // 25 pieces pay for two unlocks of 10 each: 25 → 15 → 5.
        common.SlotsPiecesCount = 25;
        game.Run("click OfflineRewardsWindow/AniBg/BottomArea/noAdButton", "click MainWindow/ClothBtn");
        var skins = (SkinWindow)WindowManager.Instance.GetWindow(WindowNames.SkinWindow);

        Assert.Contains("button SkinWindow/GetBtn", game.Run("click SkinWindow/CleanerScrollView/defaultItem#2", "screen"));
        game.Run("click SkinWindow/GetBtn");
        WaitFor(game, () => common.CharacterUnlockInfo.ContainsKey("cleaner_002"));
        Assert.Equal(15, common.SlotsPiecesCount);
        // The get button hides once the cleaner is owned.
        Assert.False(skins.ui_GetBtn.gameObject.activeSelf);

        Assert.Contains("button SkinWindow/CrScrollView/defaultItem#3", game.Run("click SkinWindow/CarsBtn", "screen"));
        game.Run("click SkinWindow/CrScrollView/defaultItem#2", "click SkinWindow/GetBtn");
        WaitFor(game, () => common.CharacterUnlockInfo.ContainsKey("car_002"));
        Assert.Equal(5, common.SlotsPiecesCount);

        // Closing the skin window applies both choices; the 5 s wait covers the city reload.
        game.Run("click SkinWindow/CloseBtn", "wait 5");
        Assert.Equal(2, common.NormalCleanerId);
        Assert.Equal(2, common.CarId);
        Assert.Equal("Car_002(Clone)", GameCenter.Instance.player.obj.name);
        Assert.Contains("\"CarId\":2", System.IO.File.ReadAllText(game.SaveDir + "/Archive/CommonData.txt"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ACleanerPutInANewOutfitWaitsOutOfSightWithItsAgentOff()
    {
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1));
        GameData.Instance.commonData.CharacterUnlockInfo["cleaner_002"] = "1";
        game.Run("click OfflineRewardsWindow/AniBg/BottomArea/noAdButton", "click MainWindow/ClothBtn",
            "click SkinWindow/CleanerScrollView/defaultItem#2", "click SkinWindow/CloseBtn");
        var cleaner = CleanerManager.Instance.GetAllCleaners().First(c => c.id == 1);
        // The loop waits up to 300 × 0.1 = 30 s of game time for the cleaner's object name to end
        // in "id=2".
        for (int i = 0; i < 300 && !cleaner.obj.name.EndsWith("id=2"); i++) game.Wait(0.1f);

        Assert.Equal(StateType.CleanerInit, cleaner.fsm.CurStateType);
        // The cleaner waits far out of sight at 10000 on each axis, in its init state, with its
        // NavMeshAgent off.
        Assert.Equal(new Vector3(10000, 10000, 10000), cleaner.obj.transform.position);
        Assert.False(cleaner.obj.GetComponent<NavMeshAgent>().enabled);
        Assert.Empty(EngineHost.Exceptions);
    }
}
