/*
 * Keeps a publish/subscribe registry keyed by event name, where each entry pairs a combined
 * `Action<object>` delegate with a list of the observers that subscribed. `AddObserver` appends to
 * both the delegate and the list, so position N in the list matches position N in the delegate's
 * invocation list. `RemoveObserver` depends on that pairing to find the handler to take out.
 * `PostNotification` runs every handler stored under a name with one shared argument.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeRex
{
    
    /// <summary>
    /// 事件管理器
    /// </summary>
    public class EventManager : Singleton<EventManager>
    {
         Queue<int> removeQueue = new Queue<int>(); //事件管理器
         /// <summary>
         /// Maps an event name to its entry; unknown names are treated as having no subscribers.
         /// </summary>
         Dictionary<string, EventsObject> Events = new Dictionary<string, EventsObject>(); //事件管理器

         public void AddObserver(string _name, object _observer, System.Action<object> _selector)
         {
             var entry = Events.ContainsKey(_name) ? Events[_name] : new EventsObject();
             entry.defaultAction += _selector;
             if(entry.observers ==null)
             {
                entry.observers = new List<object>();
             }
             entry.observers.Add( _observer );
             // Storing the entry under the name inserts a new entry, and re-stores an existing one
             // after it changed.
             Events[_name] = entry;
         }


         private EventsObject RemoveObserver(string _name, object _observer)
         {
             if(!Events.ContainsKey(_name))
             {
                 return default(EventsObject);
             }
             var entry = Events[_name];
             // Uses the observer's list position to pick its handler; with observers [A,B] and
             // handlers [hA,hB], removing B takes index 1 and so removes hB.
             var index = entry.observers.IndexOf(_observer);
             var handler = entry.defaultAction.GetInvocationList()[index];
             entry.observers.RemoveAt( index);
             entry.defaultAction -= handler as System.Action<object>;
             return entry;
         }

         public void RemoveAllObserver(object _observer)
         {
             // Results go into a new dictionary because values can't be reassigned in `Events`
             // while it is being enumerated.
             var dic = new Dictionary<string, EventsObject>();
             foreach (var item in Events)
             {
                 if (item.Value.observers.Contains(_observer)) //如果存在观察者，就整改下，否则就要原样存起
                 {
                     var updated = RemoveObserver(item.Key, _observer);
                     // An observer added more than once under this name loses each entry.
                     while (updated.observers.Contains(_observer)) RemoveObserver(item.Key, _observer);
                     dic.Add(item.Key, updated);
                 }
                 else
                 {
                     dic.Add(item.Key, item.Value);
                 }
             }
             Events = dic;
         }

         public void PostNotification(string _name, object _obj = null)
         {
             if(!Events.ContainsKey(_name))
             {
                 return;
             }
             // Every handler gets the same `_obj`; the null check skips entries with no handlers
             // left.
             Events[_name].defaultAction?.Invoke(_obj);
         }

         public void Destory()
         {
             Events.Clear();
         }




         void DebugInofs()
         {
             foreach (var _item in Events)
             {
                 // Logs each name's observer count at error level.
                 Debug.LogError(string.Format("AddObserver: key:{0} value:{1}",_item.Key,_item.Value.observers.Count));
             }
         }
    }
}
