using System;
using UnityEngine;

namespace FennoDor.TimerTween
{
    /// <summary>
    /// Counts game time (or real time after SetUseRealTime(true)) from Start. Each time an interval
    /// passes, onRepeat runs; the timer ends after count intervals or when onRepeat returns false,
    /// then onComplete runs. onUpdate gets the progress of the current interval, 0 to 1.
    /// </summary>
    public class Timer
    {
        public readonly int id = ++TimerGlobal.Counter;
        readonly float interval;
        int count;
        readonly Func<bool> onRepeat;
        readonly Action<float> onUpdate;
        readonly Action onComplete;
        bool useRealTime, done;
        float elapsed;

        internal Timer(float interval, int count, Func<bool> onRepeat, Action<float> onUpdate, Action onComplete)
        {
            this.interval = interval;
            this.count = count;
            this.onRepeat = onRepeat;
            this.onUpdate = onUpdate;
            this.onComplete = onComplete;
        }

        public Timer SetUseRealTime(bool useRealTime)
        {
            this.useRealTime = useRealTime;
            return this;
        }

        public void Start() { Ticker.Add(Tick); }

        public void Cancel() { done = true; }

        bool Tick()
        {
            if (done) return true;
            elapsed += useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (onUpdate != null) onUpdate(interval > 0 ? Mathf.Min(elapsed / interval, 1f) : 1f);
            if (done || elapsed < interval) return done;
            elapsed -= interval;
            if (onRepeat != null && onRepeat() && --count > 0) return false;
            done = true;
            if (onComplete != null) onComplete();
            return true;
        }
    }
}
