using System;

namespace FennoDor.TimerTween
{
    /// <summary>
    /// Makes timers; each one waits for its Start.
    /// </summary>
    public static class TimerTween
    {
        public static Timer Delay(float delay, Action onComplete)
        {
            return new Timer(delay, 1, null, null, onComplete);
        }

        // onUpdate gets from + (to - from) * progress every frame, ending with to.
        public static Timer Value(float from, float to, float duration, Action<float> onUpdate, Action onComplete)
        {
            return new Timer(duration, 1, null, v => onUpdate(from + (to - from) * v), onComplete);
        }

        // onRepeat runs after each interval, count times at most; returning false stops it.
        public static Timer RepeatCount(float interval, int count, Func<bool> onRepeat)
        {
            return new Timer(interval, count, onRepeat, null, null);
        }
    }
}
