using System;
using System.Collections.Generic;
using UnityEngine;

public enum PETimeUnit
{
    Millisecond,
    Second,
    Minute,
    Hour,
    Day
}

/// <summary>
/// Time tasks on game time (Time.deltaTime summed in Update). A task runs its callback after its
/// delay and again every delay until it has run count times; a count of 0 or less never ends.
/// </summary>
public class TimerSys : MonoBehaviour
{
    public static TimerSys Instance { get; private set; }

    static readonly float[] unitMs = { 1f, 1000f, 60000f, 3600000f, 86400000f };
    readonly List<PETimeTask> tasks = new List<PETimeTask>();
    int tid;
    double nowMs;

    public void InitSys()
    {
        Instance = this;
    }

    public int AddTimeTask(Action callback, float delay, PETimeUnit timeUnit = PETimeUnit.Millisecond, int count = 1)
    {
        delay *= unitMs[(int)timeUnit];
        tasks.Add(new PETimeTask(++tid, (float)(nowMs + delay), callback, count, delay));
        return tid;
    }

    public void DeleteTimeTask(int tid)
    {
        tasks.RemoveAll(t => t.tid == tid);
    }

    void Update()
    {
        nowMs += Time.deltaTime * 1000.0;
        foreach (var task in tasks.ToArray())
        {
            if (task.destTime > nowMs || !tasks.Contains(task)) continue;
            task.callback();
            if (--task.count == 0) tasks.Remove(task);
            else task.destTime += task.nextDelay;
        }
    }
}
