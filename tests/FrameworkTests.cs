/*
 * These tests pin down the framework rules the game rests on. The window manager reuses a closed
 * window until it is destroyed, delivers messages only to open windows and pauses time while a
 * window is shown. The FSM follows only the current state's transitions. TimerTween delays run on
 * game or real time, tweens rotate to their target, timed tasks repeat a set number of times, a
 * load keeps its result for a later callback, and listeners removed during a dispatch are skipped.
 */
using System.Collections.Generic;
using FennoDor.FSM;
using FennoDor.TimerTween;
using FennoDor.Window;
using UnityEngine;
using Xunit;

/// <summary>The rules of the game's own framework that the jobs rest on.</summary>
public class FrameworkTests
{
    static WindowManager Windows => WindowManager.Instance;

    [Fact]
    public void ShowWindowShowsBeforeItsCallbackAndAClosedWindowIsReusedUntilDestroyed()
    {
        var game = TestGame.Start();
        // A second show of an open window returns the same instance.
        var first = Windows.ShowWindow(WindowNames.SettingWindow, false, WindowLayer.Hud);
        Assert.Same(first, Windows.ShowWindow(WindowNames.SettingWindow, false, WindowLayer.Hud));

        // Closed: hidden, kept, and shown again as the same window (its listeners added once),
        // open by the time the callback runs.
        Windows.CloseWindow(WindowNames.SettingWindow);
        Assert.False(Windows.IsWindowOpen(WindowNames.SettingWindow));
        bool openInCallback = false;
        Assert.Same(first, Windows.ShowWindow(WindowNames.SettingWindow, false, WindowLayer.Hud,
            () => openInCallback = Windows.IsWindowOpen(WindowNames.SettingWindow)));
        Assert.True(openInCallback);
        // One click turns music off; listeners added twice would toggle it twice and leave it on.
        game.Run("click SettingWindow/MusicBtn");
        Assert.False(AlbeRex.SoundsManger.Instance.EnableMusic);

        // Destroyed: gone, and the next show builds a new one.
        Windows.CloseWindow(WindowNames.SettingWindow, true);
        // The destroy only takes effect after a frame, and the == null check uses Unity's own null
        // test for destroyed objects.
        game.Wait(0.1f);
        Assert.True(first.rootObj == null);
        Assert.Null(Windows.GetWindow(WindowNames.SettingWindow));
        var second = Windows.ShowWindow(WindowNames.SettingWindow, false, WindowLayer.Hud);
        Assert.NotSame(first, second);
        Assert.True(Windows.IsWindowOpen(WindowNames.SettingWindow));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AMessageReachesAWindowOnlyWhileItIsOpen()
    {
        var game = TestGame.Start();
        Windows.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "while open");
        Assert.Contains("while open", game.Run("wait 0.5", "screen"));

        Windows.CloseWindow(WindowNames.TipWindow);
        Windows.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "while closed");
        // The message sent while the window was closed is dropped rather than kept for when it
        // opens again.
        Windows.ShowWindow(WindowNames.TipWindow, false, WindowLayer.Msg);
        Assert.DoesNotContain("while closed", game.Run("wait 1", "screen"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AWindowThatHidesItselfIsNoLongerOpenAndTheGameResumes()
    {
        var game = TestGame.Start();
        Windows.ShowWindow(WindowNames.ShopWindow, false, WindowLayer.Hud);
        Assert.True(Windows.IsWindowOpen(WindowNames.ShopWindow));
        // Showing the shop window sets the time scale to 0, and closing it with its own button
        // restores 1.
        Assert.Equal(0f, Time.timeScale);

        game.Run("click ShopWindow/CloseBtn", "wait 1");
        Assert.False(Windows.IsWindowOpen(WindowNames.ShopWindow));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>A state that logs its entering and leaving.</summary>
    class LoggedState : FSMState
    {
        readonly List<string> log;
        public LoggedState(int type, List<string> log, int transition = 0, int to = 0)
        {
            StateType = type;
            this.log = log;
            // Only a non-zero transition is registered.
            if (transition != 0) AddTransition(transition, to);
        }
        /// <summary>
        /// A null params array adds no suffix, so the first state entered logs "enter 2" and the
        /// entry with "hit" logs "enter 4 hit".
        /// </summary>
        public override void DoAfterEntering(params object[] paras) => log.Add("enter " + (int)StateType + (paras == null ? "" : " " + paras[0]));
        public override void DoBeforeLeaving() => log.Add("leave " + (int)StateType);
    }

    [Fact]
    public void ATransitionOfTheCurrentStateLeavesItThenEntersItsTargetAndOthersAreIgnored()
    {
        var log = new List<string>();
        var fsm = new FSMSystem();
        fsm.AddState(new LoggedState(StateType.PlayerMove, log, TransitionType.PlayerToStop, StateType.PlayerStop));
        fsm.AddState(new LoggedState(StateType.PlayerBuild, log));
        fsm.AddState(new LoggedState(StateType.PlayerStop, log, TransitionType.PlayerToMove, StateType.PlayerMove));

        fsm.PerformTransition(TransitionType.PlayerToStop, "hit");
        Assert.Equal(StateType.PlayerStop, fsm.CurStateType);
        // PlayerStop has no PlayerToStop transition, so this call is ignored and logs nothing.
        fsm.PerformTransition(TransitionType.PlayerToStop);
        Assert.Equal(StateType.PlayerStop, fsm.CurStateType);
        Assert.Equal(new[] { "enter 2", "leave 2", "enter 4 hit" }, log);
    }

    [Fact]
    public void ADelayWaitsForGameTimeUnlessItRunsOnRealTime()
    {
        var game = TestGame.Start();
        int onGameTime = 0, onRealTime = 0;
        // A 1.5-second delay has not fired at 1.4 seconds and has fired by 1.6 seconds.
        TimerTween.Delay(1.5f, () => onGameTime++).Start();
        game.Wait(1.4f);
        Assert.Equal(0, onGameTime);
        game.Wait(0.2f);
        Assert.Equal(1, onGameTime);

        Time.timeScale = 0;
        TimerTween.Delay(0.5f, () => onGameTime++).Start();
        TimerTween.Delay(0.5f, () => onRealTime++).SetUseRealTime(true).Start();
        game.Wait(1);
        // At time scale 0 only the real-time delay fires; the game-time count is still the 1 from
        // before.
        Assert.Equal((1, 1), (onGameTime, onRealTime));
        Time.timeScale = 1;
        game.Wait(1);
        // Once time runs again, the game-time delay fires as well.
        Assert.Equal((2, 1), (onGameTime, onRealTime));
    }

    [Fact]
    public void ARotationEndsOnItsTargetAndARunAfterAPingPongStartsForward()
    {
        // The city camera is set to y 100, and SwitchCameraToFinish turns the main camera to match
        // within 5.5 seconds.
        var game = TestGame.Start(beforeStart: g => TestWorld.ServeCity(1).transform.Find("cityCamera").rotation = Quaternion.Euler(0, 100, 0));
        GameCenter.Instance.SwitchCameraToFinish(null);
        game.Wait(5.5f);
        Assert.InRange(GameCenter.Instance.mainCamera.transform.eulerAngles.y, 99.99f, 100.01f);

        var box = new GameObject("box");
        // A one-second turn to 90 played ping-pong twice lasts 2 seconds, so it is over by 2.5
        // seconds.
        var turn = new FennoDor.cc.RotateTo(1, new Vector3(0, 90, 0), Space.World).SetRepeatTimes(2).SetRepeatType(FennoDor.RepeatType.PingPong);
        FennoDor.cc.TweenExt.RunTween(box, turn);
        game.Wait(2.5f);
        FennoDor.cc.TweenExt.RunTween(box, turn);
        game.Wait(0.25f);
        // The rerun starts forward again: about 0.25 × 90 = 22.5 degrees after a quarter second.
        Assert.InRange(box.transform.eulerAngles.y, 20f, 25f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ATimeTaskRunsEveryDelayForItsCount()
    {
        var game = TestGame.Start();
        int runs = 0;
        // The task runs every second, three times: 0 runs at 0.9 s, 1 at 1.1 s, still 1 at 1.8 s,
        // 3 at 3.1 s, and no more after that.
        TimerSys.Instance.AddTimeTask(() => runs++, 1, PETimeUnit.Second, 3);
        game.Wait(0.9f);
        Assert.Equal(0, runs);
        game.Wait(0.2f);
        Assert.Equal(1, runs);
        game.Wait(0.7f);
        Assert.Equal(1, runs);
        game.Wait(1.3f);
        Assert.Equal(3, runs);
        game.Wait(3);
        Assert.Equal(3, runs);
    }

    [Fact]
    public void ALoadWithoutACallbackLeavesTheNextLoadOfItsKeyToCallBack()
    {
        var game = TestGame.Start();
        var resources = AlbeRex.ResourceManager.Instance;
        resources.Load("Prefabs/Garbages/Garbage2", AlbeRex.ResType.Garbage, 2);
        game.Wait(0.1f);
        Object loaded = null;
        // The load without a callback leaves its result for this second load of the same key,
        // whose callback gets the clone.
        resources.Load("Prefabs/Garbages/Garbage2", AlbeRex.ResType.Garbage, 2, null, (id, go, data) => loaded = go);
        game.Wait(0.1f);
        Assert.Equal("Garbage2(Clone)", loaded?.name);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AListenerRemovedDuringADispatchIsSkipped()
    {
        var log = new List<string>();
        System.Action<string, object[]> second = (id, p) => log.Add("second");
        System.Action<string, object[]> first = null;
        first = (id, p) =>
        {
            log.Add("first " + p[0]);
            // The first listener removes itself and the second one during the dispatch, so the
            // second is skipped while the third still runs.
            EventDispatcher.Instance.RemoveListener(id, first);
            EventDispatcher.Instance.RemoveListener(id, second);
        };
        EventDispatcher.Instance.AddListener("t", first);
        EventDispatcher.Instance.AddListener("t", second);
        EventDispatcher.Instance.AddListener("t", (id, p) => log.Add("third"));

        EventDispatcher.Instance.DispatchEvent("t", 1);
        EventDispatcher.Instance.DispatchEvent("t", 2);
        // The second dispatch reaches only the third listener.
        Assert.Equal(new[] { "first 1", "third", "third" }, log);
    }
}
