using System;
using System.Collections.Generic;
using UnityEngine;

namespace FennoDor
{
    /// <summary>
    /// Hidden per-frame driver of the TimerTween timers and the cc tweens. It is made on first use
    /// and made again after it is destroyed, which also drops everything it was running.
    /// </summary>
    internal class Ticker : MonoBehaviour
    {
        static Ticker inst;
        // Game time and real time since the first ticker, in seconds.
        internal static float time, realTime;
        readonly List<Func<bool>> jobs = new List<Func<bool>>();
        internal readonly Dictionary<int, Tween> tweens = new Dictionary<int, Tween>();

        internal static Ticker Get()
        {
            if (inst == null) inst = new GameObject("FennoDorTicker").AddComponent<Ticker>();
            return inst;
        }

        // A job runs once a frame until it returns true.
        internal static void Add(Func<bool> job) { Get().jobs.Add(job); }

        void Update()
        {
            time += Time.deltaTime;
            realTime += Time.unscaledDeltaTime;
            foreach (var job in jobs.ToArray())
                if (job()) jobs.Remove(job);
        }
    }
}
