// Stand-in for the Unity engine's UnityEngine.Events: runtime listeners, and the persistent (inspector-wired) calls of a
// UnityEvent, which Instantiate copies with their targets pointed at the clone; runtime listeners are not copied.
// UnityEditor.Events.UnityEventTools stands in for the editor's wiring of a persistent call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void RemoveListener(UnityAction call) => m_Calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke()
        {
            foreach (var p in m_PersistentCalls.ToArray())
                if (p.m_Target != null)
                    ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), p.m_Target, p.m_MethodName))();
            foreach (var c in m_Calls.ToArray()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_Calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (var c in m_Calls.ToArray()) c(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call) =>
            unityEvent.m_PersistentCalls.Add(new UnityEngine.Events.PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name });
    }
}
