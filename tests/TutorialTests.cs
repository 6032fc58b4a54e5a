/*
 * Drives the tutorial through TestGame's shell commands ("click", "wait", "screen", "tap") and
 * checks CommonData.PromptSteps, the city's coins and levels, and the screen text at each step.
 * Common and City read GameData.Instance on every access, so they follow the game after Restart or
 * JumpCity. PlayUntil waits in game time for a state the tutorial reaches by itself. SavedAt
 * starts a game at a chosen step, so later steps can be tested without replaying earlier ones.
 */
using System;
using System.IO;
using FennoDor.Window;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// The tests click this button to move past each tutorial dialog and the reward window.
    /// </summary>
    const string Ok = "click OfflineRewardsWindow/AniBg/BottomArea/noAdButton";
    static CommonData Common => GameData.Instance.commonData;
    static CityData City => GameData.Instance.curCityData;

    /// <summary>Plays until the condition holds (at most a minute of game time).</summary>
    static void PlayUntil(TestGame game, Func<bool> done)
    {
        // At most 120 waits of 0.5 s, which is 60 s of game time. The condition is checked before
        // each wait, so a state that already holds costs no time; the assert fails the test if the
        // limit runs out.
        for (int i = 0; i < 120 && !done(); i++) game.Wait(0.5f);
        Assert.True(done());
    }

    /// <summary>A game saved at that tutorial step, started again.</summary>
    static TestGame SavedAt(int step)
    {
        var first = TestGame.Start();
        // The step is set in the running game before Restart, so the restarted game begins at that
        // step.
        Common.PromptSteps = step;
        return first.Restart();
    }

    [Fact]
    public void NewGameLeadsThroughTheFirstCoinsAndTheThreeUpgrades()
    {
        // Only this test serves TestWorld's city 1, so the truck drives its road and reaches
        // garbage and the building site.
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1));
        Assert.Contains("GuidanceText: 欢迎来到", game.Run("screen"));
        Assert.DoesNotContain("HintPanel", game.Run("screen"));
        Assert.Contains("GuidanceText: 非常感谢你的帮助", game.Run(Ok, "wait 0.5", "screen"));
        game.Run(Ok);
        // Two Ok clicks, one per guidance dialog, bring the step from the start to 2.
        Assert.Equal(2, Common.PromptSteps);

        PlayUntil(game, () => WindowManager.Instance.IsWindowOpen(WindowNames.OfflineRewardsWindow));
        Assert.Contains("RewardText: 500", game.Run("screen"));
        int coins = City.CoinCount;
        Assert.Contains("button MainWindow/HintPanel/EarningBtn", game.Run(Ok, "wait 2", "screen"));
        // The Ok click on the offline-reward window adds its 500 coins and moves the step to 3.
        Assert.Equal((3, coins + 500), (Common.PromptSteps, City.CoinCount));

        Assert.Contains("RewardText: +10", game.Run("click MainWindow/HintPanel/EarningBtn", "screen"));
        game.Run(Ok);
        PlayUntil(game, () => HintPanel.Instance.SpeedBtn.gameObject.activeSelf);
        Assert.Contains("清洁工的移动速度更快了", game.Run("click MainWindow/HintPanel/SpeedBtn", "screen"));
        game.Run(Ok);
        PlayUntil(game, () => HintPanel.Instance.CleanerBtn.gameObject.activeSelf);
        Assert.Contains("每次升级都可以获得新的清洁工", game.Run("click MainWindow/HintPanel/CleanerBtn", "screen"));
        game.Run(Ok);
        PlayUntil(game, () => HintPanel.Instance.EarningBtn2.gameObject.activeSelf);
        coins = City.CoinCount;
        game.Run("click MainWindow/HintPanel/EarningBtn2");

        Assert.Equal(10, Common.PromptSteps);
        // Earning reaches 3 through EarningBtn and then EarningBtn2; SpeedBtn and CleanerBtn each
        // add one level.
        Assert.Equal((3, 2, 2), (City.EarningLv, City.SpeedLv, City.CleanerLv));
        // The test expects the EarningBtn2 click to give 1000 coins and to take the 60-coin price
        // of earning level 3.
        Assert.Equal(coins + 1000 - 60, City.CoinCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheLevelBarTheLevelUpAdAndTheFreeBoostFinishIt()
    {
        var game = SavedAt(10);
        var screen = game.Run("wait 25", "screen");
        Assert.DoesNotContain("HintPanel/UpgradeBtn", screen);
        // The boost offers stay hidden until the tutorial's free boost.
        Assert.DoesNotContain("ADTempArea", screen);
        Assert.DoesNotContain("ADBufferDoubleCoinArea", screen);
        Assert.Contains("button MainWindow/HintPanel/UpgradeBtn", game.Run("wait 6", "screen"));

        screen = game.Run("click MainWindow/HintPanel/UpgradeBtn", "screen");
        Assert.Contains("TitleText: LEVEL UP", screen);
        Assert.Contains("button OfflineRewardsWindow/OfflinePanel/panel/WatchAdBtn", screen);
        game.Run("click OfflineRewardsWindow/OfflinePanel/panel/WatchAdBtn", "wait 2");
        Assert.Equal((12, 1), (Common.PromptSteps, City.CurrentLevel));
        // The test expects 2000 coins after the level-up video: 1900 plus 100.
        Assert.Equal(1900 + 100, City.CoinCount);

        // From step 12 the first boost offer opens by itself, free.
        PlayUntil(game, () => WindowManager.Instance.IsWindowOpen(WindowNames.BuffAskWindow));
        Assert.Contains("(本次免费)", game.Run("screen"));
        game.Run("click BuffAskWindow/ShadePanel/adButton");
        Assert.Equal(13, Common.PromptSteps);
        // The free boost starts timers on all three boosts, more than 170 s in total.
        Assert.True(City.ADTempCleanerLeftTime + City.ADPowerCleanerLeftTime + City.ADSpeedingLeftTime > 170);
        screen = game.Run("screen");
        Assert.Contains("button MainWindow/ADTempArea/ADBufferBtn", screen);
        Assert.Contains("button MainWindow/ADSpeedArea/ADBufferBtn", screen);

        game.Wait(6);
        Assert.True(HintPanel.Instance.hand.activeSelf);
        // Ten taps with the hand shown move the step to 14 and hide the hand.
        for (int i = 0; i < 10; i++) game.Run("tap");
        Assert.Equal(14, Common.PromptSteps);
        Assert.False(HintPanel.Instance.hand.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AMainWindowBuiltAgainAnswersEachTutorialEventOnce()
    {
        // A car change or city jump closes the main window and builds a new one (GameCenter.JumpCity).
        var game = SavedAt(9);
        // The city jump is made at step 9, so the tutorial buttons belong to the rebuilt main
        // window.
        GameCenter.Instance.JumpCity(1);
        game.Wait(1);

        game.Run("click MainWindow/HintPanel/EarningBtn2");

        // Earning level 2 and 970 coins: 1000 coins from the click, minus the 30-coin price of
        // level 2.
        Assert.Equal((2, 1000 - 30), (City.EarningLv, City.CoinCount));
        // The level bar, started by that click, reports its level-up tap once.
        int reported = 0;
        EventDispatcher.Instance.AddListener("Main_BtnClick_Levelup", (evtId, paras) => reported++);
        game.Run("wait 31", "click MainWindow/HintPanel/UpgradeBtn");
        // A count of exactly 1 shows the old window does not answer the tap as well.
        Assert.Equal(1, reported);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ASaveWithoutTheStepSkipsTheTutorial()
    {
        var first = TestGame.Start();
        first.Shell.Run("quit");
        var file = Path.Combine(first.SaveDir, "Archive", "CommonData.txt");
        // The PromptSteps key is removed from the saved JSON, so the next load has no step to
        // read.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"PromptSteps\":0,", ""));

        var game = TestGame.Start(first.SaveDir);

        // The test expects step 30 and the boost area shown at once, with no reward window.
        Assert.Equal(30, Common.PromptSteps);
        Assert.False(WindowManager.Instance.IsWindowOpen(WindowNames.OfflineRewardsWindow));
        Assert.Contains("button MainWindow/ADTempArea/ADBufferBtn", game.Run("screen"));
    }

    [Fact]
    public void OfflineGoldIsPaidOnlyFromStep14()
    {
        foreach (int step in new[] { 13, 14 })
        {
            var first = TestGame.Start();
            Common.PromptSteps = step;
            first.Shell.Run("quit");
            var file = Path.Combine(first.SaveDir, "Archive", "CommonData.txt");
            var saved = File.ReadAllText(file);
            // 27 is the length of the quoted key, its colon and the value's opening quote, so at
            // points to the first character of the stored time.
            int at = saved.IndexOf("\"LastGamesOnDisFocusTime\":\"") + 27;
            // The stored time is replaced, up to its closing quote, with one ten minutes earlier.
            File.WriteAllText(file, saved.Substring(0, at) + DateTime.Now.AddMinutes(-10) + saved.Substring(saved.IndexOf('"', at)));

            var screen = TestGame.Start(first.SaveDir).Run("screen");

            // The offline bonus window must open at step 14 and must not open at step 13.
            Assert.Equal(step == 14, screen.Contains("TitleText: OFFLINE BONUS"));
        }
    }
}
