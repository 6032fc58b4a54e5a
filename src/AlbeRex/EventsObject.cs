using System.Collections.Generic;

namespace AlbeRex
{
    /// <summary>
    /// One EventManager entry: the combined handlers and their observers, added in step.
    /// </summary>
    public class EventsObject
    {
        public System.Action<object> defaultAction;
        public List<object> observers;
    }
}
