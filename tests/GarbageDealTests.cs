/*
 * These tests play the garbage-deal mini-game in its three types, shown by their tips: 0 buries, 1
 * burns and 2 compresses. Deal opens a type from the GM panel, and
 * AssertEndedAndNextReturnsToTheCity checks the ending tip and that Next leads back to the main
 * window. Other tests show that releasing a hold pauses progress and that a tap during the dump is
 * ignored. They also check the order of the burn step events, the hand hint's loops, the laugh
 * pair on a reshown light, and a start that first runs the unfinished city's mini-game.
 */
using System.Collections.Generic;
using AlbeRex;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarbageDealTests
{
    /// <summary>Opens the mini-game of this type from the GM panel, as a developer does.</summary>
    static TestGame Deal(int type)
    {
        var game = TestGame.Start();
        // Right taps open a mini-game, whereas left taps load a city.
        game.Run("click GMWindow/RightBtn", "click GMWindow/RightBtn", "click GMWindow/RightBtn", "type GMWindow/InputField " + type, "click GMWindow/ConfirmBtn");
        return game;
    }

    static void AssertEndedAndNextReturnsToTheCity(TestGame game, string tip)
    {
        // The test waits five seconds for the ending, then expects both the tip text and the Next
        // button.
        var screen = game.Run("wait 5", "screen");
        Assert.Contains("TipsText: " + tip, screen);
        Assert.Contains("button GarbageDealWindow/Next", screen);
        game.Run("click GarbageDealWindow/Next", "wait 1");
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.GarbageDealWindow));
        Assert.True(WindowManager.Instance.IsWindowOpen(WindowNames.MainWindow));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BuriedDumpsThenATapDrivesOverTheBridgeAndTheWorkersCheer()
    {
        var game = Deal(0);
        game.Run("wait 6", "click GarbageDealWindow/NoramlTapBtn", "wait 11");
        AssertEndedAndNextReturnsToTheCity(game, "The garbage is buried safely.");
    }

    [Fact]
    public void BurnCarriesTheGarbageInThenAHeldFireBurnsIt()
    {
        var game = Deal(1);
        game.Run("wait 12", "hold GarbageDealWindow/FireBtnl 7");
        AssertEndedAndNextReturnsToTheCity(game, "The garbage is burned to make power.");
    }

    [Fact]
    public void CompressDumpsThenAHeldPressCompressesAndTheCarTakesItAway()
    {
        var game = Deal(2);
        game.Run("wait 5", "hold GarbageDealWindow/NoramlTapBtn 2", "wait 2");
        AssertEndedAndNextReturnsToTheCity(game, "The garbage is pressed for recycling.");
    }

    [Fact]
    public void ReleasingTheHoldPausesTheBridgeAndThePress()
    {
        var game = Deal(0);
        // Holding for 2 seconds is not enough to drive over the bridge; after 16 seconds there is
        // still no tip, and a tap then carries it to the end.
        game.Run("wait 6", "hold GarbageDealWindow/NoramlTapBtn 2", "wait 16");
        Assert.DoesNotContain("TipsText", game.Run("screen"));
        game.Run("click GarbageDealWindow/NoramlTapBtn", "wait 16");
        Assert.Contains("button GarbageDealWindow/Next", game.Run("screen"));

        game = Deal(2);
        // A 0.7-second hold does not finish the press, and a later 2-second hold does.
        game.Run("wait 5", "hold GarbageDealWindow/NoramlTapBtn 0.7", "wait 3");
        Assert.DoesNotContain("button GarbageDealWindow/Next", game.Run("screen"));
        game.Run("hold GarbageDealWindow/NoramlTapBtn 2", "wait 7");
        Assert.Contains("button GarbageDealWindow/Next", game.Run("screen"));
    }

    [Fact]
    public void ATapWhileCompressIsDumpingDoesNotDumpAgain()
    {
        var game = Deal(2);
        game.Run("wait 0.5", "click GarbageDealWindow/NoramlTapBtn", "wait 5");
        Assert.Contains("HandNoticeText: Hold the button", game.Run("screen"));
        // The tap during the dump only brings up the hold hint; the compress still holds 10
        // pieces, not a second load.
        Assert.Equal(10, SLGarbageDealControl.instance.mCompressCtl.transform.GetComponentsInChildren<SLGarbageBuriedItem>(true).Length);
    }

    [Fact]
    public void TheBurnCarryStepEndsWithTheLastWorkersThrow()
    {
        var game = Deal(1);
        var order = new List<string>();
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurningGarBageSuccessKey, order, _ => order.Add("all thrown"));
        EventManager.instance.AddObserver(NotificationKey.OnGarbageDealStepEndKey, order, _ => order.Add("step end"));
        game.Wait(12);
        // The all-thrown notice comes before the step end.
        Assert.Equal(new[] { "all thrown", "step end" }, order);
    }

    [Fact]
    public void TheHandHintStopsWhenHiddenAndRunsOneLoopWhenShownAgain()
    {
        var game = Deal(1);
        var hand = ((GarbageDealWindow)WindowManager.Instance.GetWindow(WindowNames.GarbageDealWindow)).ui_Hand;
        // The test waits up to 20 seconds for the hand hint to appear.
        for (int i = 0; i < 200 && !hand.gameObject.activeSelf; i++) game.Wait(0.1f);
        // Hidden by a tap while its last circle grows: that circle does not restart the hand.
        game.Run("wait 1.6", "click GarbageDealWindow/FireBtnl", "wait 2");
        // The hand is back at full scale and not shrinking into a new loop.
        Assert.Equal(Vector3.one, hand.mHand.transform.localScale);

        // Hidden and shown again during the hand's 0.75 s shrink: one loop, so two circles are made.
        hand.SetViewActive(true);
        game.Wait(0.3f);
        hand.SetViewActive(false);
        hand.SetViewActive(true);
        game.Wait(6);
        Assert.Equal(4, hand.GetComponentsInChildren<Image>(true).Length);
    }

    [Fact]
    public void ALaughPairHiddenMidRiseTakesTurnsAgainWhenShown()
    {
        var game = TestGame.Start();
        // A burn light, hidden, with the laugh pair the burn lights give each light (delays 0 and 0.9).
        var light = new GameObject("Light");
        light.SetActive(false);
        for (int i = 0; i < 2; i++) Object.Instantiate(SLGarbageDealControl.instance.mLightsControl.mBurnLights.mDefaultItem, light.transform).mDelay = i * 0.9f;
        int posts = 0;
        // Only posts whose "par" is this light's transform are counted, compared by reference.
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurnLaughAnimationEndedKey, this, o => posts += ((Dictionary<string, object>)o)["par"] == (object)light.transform ? 1 : 0);
        // Shown, hidden after the first item's post but before its rise ends, and shown again.
        light.SetActive(true);
        game.Wait(1);
        light.SetActive(false);
        light.SetActive(true);
        // The count is reset after the reshow, so 3 or 4 posts in 3 seconds show that the two
        // items take turns again.
        posts = 0;
        game.Wait(3);
        Assert.InRange(posts, 3, 4);
    }

    [Fact]
    public void AStartAfterAnUnprocessedCityRunsItsMiniGameFirst()
    {
        var first = TestGame.Start();
        // City 2 is reached without marking city 1's garbage as dealt, so the restart runs the
        // buried mini-game before the city.
        GameData.Instance.commonData.CurCityId = GameData.Instance.commonData.UnlockedMaxCityId = 2;
        var game = first.Restart();
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.MainWindow));
        Assert.Equal(SLGarbageDealType.buried, SLGarbageDealControl.instance.mtype);

        game.Run("wait 6", "click GarbageDealWindow/NoramlTapBtn", "wait 11");
        AssertEndedAndNextReturnsToTheCity(game, "The garbage is buried safely.");
        // Finishing the mini-game marks city 1 as dealt and leaves play in city 2.
        Assert.True(Archive.Instance.GetCityData(1).GarbageDealedAfterFinish);
        Assert.Equal(2, GameData.Instance.curCityData.CityId);
    }
}
