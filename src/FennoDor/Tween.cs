/*
 * Eases, repeat modes and the base of the cc tweens. A tween is set up through its chained
 * setters. Run then stamps its start time and direction, and each Update turns the run time, less
 * paused time, into a clamped rate, eases it and hands it to Apply. When a pass ends,
 * OnPartialTweenFinished either starts the next pass through Run or calls Finish, which fires the
 * complete callback and TweenFinished.
 */
using System;
using FennoDor.cc;
using UnityEngine;

namespace FennoDor
{
    public enum Ease
    {
        Linear,
        OutCubic
    }

    public enum RepeatType
    {
        Restart,
        PingPong
    }

    public static class EaseTool
    {
        public static Func<float, float> Get(Ease ease)
        {
            // OutCubic is 1 - (1 - t)^3, so t = 0.5 gives 0.875: fast at first and slow near the
            // end. Any other value falls back to linear.
            return ease == Ease.OutCubic ? t => 1f - (1f - t) * (1f - t) * (1f - t) : t => t;
        }
    }

    public class TweenFinishedEventArgs : EventArgs
    {
        public readonly GameObject holder;
        public readonly Tween tween;

        public TweenFinishedEventArgs(GameObject holder, Tween tween)
        {
            this.holder = holder;
            this.tween = tween;
        }
    }

    /// <summary>
    /// A cocos2d-style action run on a holder GameObject (GameObject.RunTween). Times are in
    /// seconds of game time, or real time after IgnoreTimeScale. repeatTimes passes are played
    /// (-1: forever); tweenDiretion is 1 on forward passes and -1 on backward ones.
    /// </summary>
    public abstract class Tween
    {
        protected GameObject holder;
        protected bool isDone, isPause, ignoreTimeScale;
        /// <summary>
        /// startTime is the clock reading at Run less the paused time up to then, and
        /// truePartialRunTime is the seconds played in the current pass.
        /// </summary>
        protected float duration, startTime, truePartialRunTime, lastPausedTime, totalPausedTime;
        protected int repeatTimes = 1, repeatedTimes, tweenDiretion = 1;
        protected RepeatType repeatType;
        protected string tweenName;
        protected Func<float, float> easeFunc = EaseTool.Get(Ease.Linear);
        protected Action<object[]> completeCallback;
        protected object[] completeCallbackParams;
        protected Action<float> updateCallback;

        public virtual event EventHandler<TweenFinishedEventArgs> TweenFinished;

        public abstract Tween Delay(float time);
        public abstract Tween Easing(Ease ease);
        public abstract void Finish();
        public abstract Tween OnComplete(Action<object[]> callback, params object[] param);
        public abstract Tween OnUpdate(Action<float> callback);
        public abstract void Pause();
        public abstract void Resume();
        public abstract void Run();
        // Advances one frame; true once the tween is done.
        public abstract bool Update();
        protected abstract void OnPartialTweenFinished();

        public Tween IgnoreTimeScale(bool ignore = true) { ignoreTimeScale = ignore; return this; }
        public Tween SetRepeatTimes(int times) { repeatTimes = times; return this; }
        public Tween SetRepeatType(RepeatType type) { repeatType = type; return this; }
        public RepeatType GetRepeatType() { return repeatType; }
        public GameObject GetHolder() { return holder; }
        internal void SetHolder(GameObject go) { holder = go; }
        public bool IsDone() { return isDone; }
        public bool IsPause() { return isPause; }
        public void SetDuration(float duration) { this.duration = duration; }
        public void SetTweenName(string name) { tweenName = name; }
        /// <summary>
        /// Ticker.time grows by the scaled frame time, so it stands still while Time.timeScale is
        /// 0, and realTime does not. Set IgnoreTimeScale before Run, because startTime and later
        /// readings must come from the same clock.
        /// </summary>
        public float GetTime() { return ignoreTimeScale ? Ticker.realTime : Ticker.time; }
        public float GetTotalPausedTime() { return totalPausedTime; }
    }

    /// <summary>
    /// A tween over its duration: each frame it hands Apply the eased progress from the start
    /// (0) to the target (1), read backwards on backward passes. OnStart captures the start on
    /// the first pass, which plays forward.
    /// </summary>
    public abstract class TweenInterval : Tween
    {
        public override event EventHandler<TweenFinishedEventArgs> TweenFinished;

        protected virtual void OnStart() { }

        protected virtual void Apply(float t) { }

        /// <summary>
        /// Returns a new Sequence of a DelayTime and this tween, and that Sequence, not this one,
        /// is the tween to run.
        /// </summary>
        public override Tween Delay(float time)
        {
            return new Sequence(new DelayTime(time), this);
        }

        public override Tween Easing(Ease ease)
        {
            easeFunc = EaseTool.Get(ease);
            return this;
        }

        public override void Finish()
        {
            isDone = true;
            // Resetting the pass count lets a later Run start over with OnStart, facing forward.
            repeatedTimes = 0;
            if (completeCallback != null) completeCallback(completeCallbackParams);
            if (TweenFinished != null) TweenFinished(this, new TweenFinishedEventArgs(holder, this));
        }

        public override Tween OnComplete(Action<object[]> callback, params object[] param)
        {
            completeCallback = callback;
            completeCallbackParams = param;
            return this;
        }

        public override Tween OnUpdate(Action<float> callback)
        {
            updateCallback = callback;
            return this;
        }

        public override void Pause()
        {
            if (isPause) return;
            isPause = true;
            lastPausedTime = GetTime();
        }

        public override void Resume()
        {
            if (!isPause) return;
            isPause = false;
            // The pause span is added to totalPausedTime, which Update subtracts, so the tween
            // carries on where it stopped.
            totalPausedTime += GetTime() - lastPausedTime;
        }

        public override void Run()
        {
            isDone = false;
            // Later passes reuse the start that was read before. With PingPong and three passes
            // the directions are 1, -1, 1, and with Restart every pass jumps back to the start.
            if (repeatedTimes == 0) { tweenDiretion = 1; OnStart(); }
            else tweenDiretion = repeatType == RepeatType.Restart ? 1 : -tweenDiretion;
            // Subtracting the paused time here cancels against Update's subtraction, so only
            // pauses after this Run count. For example, a Run at 10 with 2 s paused before gives
            // startTime 8, and at 15 with no new pause the pass has run 15 - 8 - 2 = 5 s.
            startTime = GetTime() - totalPausedTime;
            truePartialRunTime = 0;
        }

        public override bool Update()
        {
            if (isDone) return true;
            if (isPause) return false;
            truePartialRunTime = GetTime() - startTime - totalPausedTime;
            // The rate is clamped to 1 so the last frame lands exactly on the target, and a
            // duration of 0 or less ends the pass on its first Update.
            float rate = duration > 0 ? Mathf.Min(truePartialRunTime / duration, 1f) : 1f;
            float t = easeFunc(rate);
            Apply(tweenDiretion == 1 ? t : 1f - t);
            // The callback gets the seconds played in this pass, not the 0 to 1 progress.
            if (updateCallback != null) updateCallback(truePartialRunTime);
            if (rate >= 1f) OnPartialTweenFinished();
            return isDone;
        }

        protected override void OnPartialTweenFinished()
        {
            // The next pass restarts through Run, which reads a fresh start time, so any time past
            // the duration is dropped.
            if (++repeatedTimes == repeatTimes) Finish();
            else Run();
        }
    }
}
