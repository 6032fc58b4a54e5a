using System;
using System.Collections.Generic;

/// <summary>
/// Global event hub keyed by string ids. Listeners get the id and the parameters of the dispatch.
/// </summary>
public class EventDispatcher : Singleton<EventDispatcher>
{
    private Dictionary<string, List<Action<string, object[]>>> listeners = new Dictionary<string, List<Action<string, object[]>>>();

    public void AddListener(string evtId, Action<string, object[]> handler)
    {
        if (!listeners.TryGetValue(evtId, out var list))
        {
            listeners[evtId] = list = new List<Action<string, object[]>>();
        }
        list.Add(handler);
    }

    public void RemoveListener(string evtId, Action<string, object[]> handler)
    {
        if (listeners.TryGetValue(evtId, out var list))
        {
            list.Remove(handler);
        }
    }

    /// <summary>
    /// Runs the listeners in the order they were added. A listener added during the dispatch waits
    /// for the next one; a listener removed during it is skipped.
    /// </summary>
    public void DispatchEvent(string evtId, params object[] paras)
    {
        if (!listeners.TryGetValue(evtId, out var list))
        {
            return;
        }
        foreach (var handler in list.ToArray())
        {
            if (list.Contains(handler))
            {
                handler(evtId, paras);
            }
        }
    }
}
