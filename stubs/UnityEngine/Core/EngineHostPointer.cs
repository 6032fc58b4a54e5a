// Stand-in for the Unity engine: the host's UI touches (pointer events go to the nearest handler up the hierarchy, as uGUI does).
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // A UI touch on the object: pointer down, up and click now; Input sees it during the next frame.
        public static void Click(GameObject go) => Pointer(go, true, true);
        public static void PointerDown(GameObject go) => Pointer(go, true, false);
        public static void PointerUp(GameObject go) => Pointer(go, false, true);

        static void Pointer(GameObject go, bool down, bool up)
        {
            var pos = go.transform.position;
            SetInput(down, up, true, pos);
            var e = new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, clickCount = 1, pointerPress = s_pressedOn };
            if (down && go.activeInHierarchy)
                e.pointerPress = s_pressedOn = Send<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? Handler<IPointerClickHandler>(go);
            if (!up || s_pressedOn == null) return;
            s_pressedOn = null;
            Send<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            var click = go.activeInHierarchy ? Handler<IPointerClickHandler>(go) : null;
            if (click != null && click == e.pointerPress) Send<IPointerClickHandler>(click, h => h.OnPointerClick(e));
        }

        static bool Handles<T>(Component c) => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled);
        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.m_parent)
                if (t.m_go.comps.Any(Handles<T>)) return t.m_go;
            return null;
        }
        static GameObject Send<T>(GameObject go, Action<T> act) where T : class
        {
            var target = Handler<T>(go);
            if (target != null)
                foreach (var c in target.comps.Where(Handles<T>).ToArray())
                    try { act(c as T); } catch (Exception ex) { Debug.LogException(ex); }
            return target;
        }
    }
}
