// Stand-in for the Unity engine: the host side (scene, frame loop, lifecycle messages, coroutines, Instantiate,
// placeholders for missing art, the SynchronizationContext). EngineHost is the only name Unity does not have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal sealed class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }
        static readonly List<Component> s_ticked = new List<Component>();
        // Exceptions thrown by the game's code inside engine calls: logged as Unity does, and kept here for tests.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        // True while the host's touch is on UI (read by EventSystem.IsPointerOverGameObject).
        internal static bool pointerOverUI;
        static FrameContext s_ctx = new FrameContext();
        static float s_fixedAcc;

        internal static void Ensure()
        {
            if (SynchronizationContext.Current != s_ctx) SynchronizationContext.SetSynchronizationContext(s_ctx);
        }

        // ---- the frame ----
        public static void Frame(float dt)
        {
            Ensure();
            int posted = s_ctx.Count;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // Time.deltaTime is never capped by Time.maximumDeltaTime here as it is in Unity, so a
            // host step of dt 2 with timeScale 1 gives deltaTime 2.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            // This advances by the host's dt, not by wall-clock time as in Unity.
            Time.realtimeSinceStartup += dt;
            BeginInput();
            s_ticked.RemoveAll(c => c.destroyed);
            var list = s_ticked.ToArray();
            foreach (var c in list)
                if (!c.started && Active(c))
                {
                    c.started = true;
                    var m = c.msgs.Start;
                    if (m != null && Call(c, m) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            float scaled = Time.deltaTime;
            // FixedUpdate runs as many steps as the accumulated scaled time allows, for example
            // two calls for dt 0.05 at fixedDeltaTime 0.02, with 0.01 carried to the next frame.
            // No maximumDeltaTime limits the step count for a long frame, and Time.time stays at
            // the frame's time inside FixedUpdate, whereas Unity returns Time.fixedTime there.
            for (s_fixedAcc += scaled; Time.fixedDeltaTime > 0 && s_fixedAcc >= Time.fixedDeltaTime; s_fixedAcc -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Each(list, x => x.FixedUpdate);
            }
            Time.deltaTime = scaled;
            Each(list, x => x.Update);
            StepCoroutines(false);
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.due) continue;
                if (i.owner == null) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                var m = FindMethod(i.owner.GetType(), i.method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
                else Call(i.owner, m);
            }
            Each(list, x => x.LateUpdate);
            StepCoroutines(true);
            s_ctx.Run(posted);
            while (pendingDestroy.Any(d => d.due <= Time.time))
            {
                var due = pendingDestroy.Where(d => d.due <= Time.time).ToList();
                pendingDestroy.RemoveAll(d => d.due <= Time.time);
                foreach (var d in due) DoDestroy(d.obj);
            }
            EndInput();
        }

        static bool Active(Component c) => !c.destroyed && (!(c is Behaviour b) || b.m_enabled) && c.m_go.live;
        static void Each(Component[] list, Func<Msgs, MethodInfo> pick)
        {
            foreach (var c in list)
            {
                var m = pick(c.msgs);
                if (m != null && c.started && Active(c)) Call(c, m);
            }
        }

        // ---- messages ----
        internal sealed class Msgs { public MethodInfo Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnDestroy; }
        static readonly Dictionary<Type, Msgs> s_msgs = new Dictionary<Type, Msgs>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static Msgs M(Type t)
        {
            if (s_msgs.TryGetValue(t, out var m)) return m;
            MethodInfo F(string n) { var x = FindMethod(t, n); return x != null && x.GetParameters().Length == 0 ? x : null; }
            return s_msgs[t] = new Msgs
            {
                Awake = F("Awake"), OnEnable = F("OnEnable"), OnDisable = F("OnDisable"), Start = F("Start"),
                Update = F("Update"), FixedUpdate = F("FixedUpdate"), LateUpdate = F("LateUpdate"), OnDestroy = F("OnDestroy")
            };
        }
        static bool IsBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        // A method by name, any visibility, declared on the type or an ancestor (the most derived wins).
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && !IsBase(t) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return s_methods[(type, name)] = found;
        }
        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(target, args); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); return null; }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                var m = c.msgs = M(c.GetType());
                if (m.Start != null || m.Update != null || m.FixedUpdate != null || m.LateUpdate != null) s_ticked.Add(c);
                if (m.Awake != null) Call(c, m.Awake);
            }
            if (!c.destroyed && c.m_go.live) Enable(c);
        }
        internal static void Enable(Component c)
        {
            if (c.enabledState || !c.awoken || c.destroyed || c is Behaviour b && !b.m_enabled) return;
            c.enabledState = true;
            var m = M(c.GetType()).OnEnable;
            if (m != null) Call(c, m);
        }
        internal static void Disable(Component c)
        {
            if (!c.enabledState) return;
            c.enabledState = false;
            var m = M(c.GetType()).OnDisable;
            if (m != null) Call(c, m);
        }

        // The object's liveness (active in the scene) changed: Awake/OnEnable or OnDisable down the hierarchy.
        internal static void SetLive(GameObject go, bool on)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (go.live != on) return;
                if (on) Wake(c); else Disable(c);
            }
            if (!on) foreach (var co in coroutines) if (co.owner.m_go == (object)go) co.done = true;
            foreach (var t in go.m_transform.m_children.ToArray())
                if (t.m_go.m_active && go.live == on) SetLive(t.m_go, on);
        }

        internal static void Reparent(Transform t, Transform p, bool stays)
        {
            if (t.m_parent == p && (p != null || roots.Contains(t.m_go))) return;
            var go = t.m_go;
            bool was = go.live;
            Vector3 wp = t.position, ws = t.lossyScale;
            Quaternion wr = t.rotation;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t); else roots.Remove(go);
            t.m_parent = p;
            if (p != null) p.m_children.Add(t); else if (!go.isAsset) roots.Add(go);
            if (stays)
            {
                t.position = wp;
                t.rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                t.m_scale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            if (go.live != was) SetLive(go, !was);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<Transform>(roots.Select(g => g.m_transform).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.m_go;
                for (int i = t.m_children.Count - 1; i >= 0; i--) stack.Push(t.m_children[i]);
            }
        }

        // ---- destruction ----
        internal static void DoDestroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.live) SetLive(go, false);
                Kill(go);
                var p = go.m_transform.m_parent;
                if (p != null) p.m_children.Remove(go.m_transform); else roots.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                Disable(c);
                Forget(c);
                c.m_go.comps.Remove(c);
                var m = M(c.GetType()).OnDestroy;
                if (c.awoken && m != null) Call(c, m);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }
        static void Kill(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                Forget(c);
                var m = M(c.GetType()).OnDestroy;
                if (c.awoken && m != null) Call(c, m);
                c.destroyed = true;
            }
            foreach (var t in go.m_transform.m_children.ToArray()) Kill(t.m_go);
            go.destroyed = true;
        }
        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var co in coroutines) if (co.owner == (object)c) co.done = true;
            invokes.RemoveAll(i => i.owner == (object)c);
        }

        // ---- coroutines ----
        internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.m_go.live)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, method = method, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Run(co);
            return co;
        }
        internal static void StopCo(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner && match(co)) co.done = true;
        }
        static void StepCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (var co in coroutines.ToArray())
                if (!co.done && Ready(co, endOfFrame)) Run(co);
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.frame >= Time.frameCount) return false;
            return co.wait switch
            {
                WaitForSeconds _ => Time.time >= co.until,
                CustomYieldInstruction c => !c.keepWaiting,
                Coroutine c => c.done,
                AsyncOperation a => a.isDone,
                _ => true
            };
        }
        // Runs the coroutine until it yields something to wait for (nested enumerators run at once).
        static void Run(Coroutine co)
        {
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    foreach (var p in coroutines.ToArray()) if (p.wait == co && !p.done) Run(p);
                    return;
                }
                var y = e.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { co.stack.Push(inner); continue; }
                co.wait = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var src = original as GameObject ?? (original as Component)?.m_go;
            if (src == null)
            {
                var o = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, o, map, true);
                o.m_name = original.m_name + "(Clone)";
                return o;
            }
            var g = CloneGo(src, map);
            foreach (var kv in map)
                if (kv.Key is Component c)
                {
                    if (c is Transform t)
                    {
                        var n = (Transform)kv.Value;
                        n.m_pos = t.m_pos; n.m_rot = t.m_rot; n.m_scale = t.m_scale;
                    }
                    CopyFields(c, kv.Value, map, true);
                }
            g.m_name = src.m_name + "(Clone)";
            var rt = g.m_transform;
            if (parent != null)
            {
                rt.m_parent = parent;
                parent.m_children.Add(rt);
                if (worldStays) { rt.position = src.m_transform.position; rt.rotation = src.m_transform.rotation; }
            }
            else roots.Add(g);
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            if (g.live) SetLive(g, true);
            return map[original];
        }
        static GameObject CloneGo(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.m_name, s.m_transform is RectTransform, s.isPlaceholder) { m_active = s.m_active, layer = s.layer, tag = s.tag };
            map[s] = g;
            map[s.m_transform] = g.m_transform;
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = g;
                if (n is Behaviour nb) nb.m_enabled = ((Behaviour)c).m_enabled;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var t in s.m_transform.m_children)
            {
                var ct = CloneGo(t.m_go, map).m_transform;
                ct.m_parent = g.m_transform;
                g.m_transform.m_children.Add(ct);
            }
            return g;
        }
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Engine-side state is copied whole; the game's classes get their serialized fields (as Unity's Instantiate).
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool engineWhole)
        {
            for (var t = from.GetType(); !IsBase(t); t = t.BaseType)
            {
                bool all = engineWhole && IsEngineType(t);
                foreach (var f in t.GetFields(Fields))
                    if (all || Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array a)
            {
                var r = (Array)a.Clone();
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(CopyValue(x, map));
                return r;
            }
            if (SerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var r = Activator.CreateInstance(t);
                CopyFields(v, r, map, false);
                return r;
            }
            return v;
        }
        static bool SerializableClass(Type t) =>
            t.IsSerializable && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        static bool SerializableType(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return SerializableClass(t);
        }
        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);

        // ---- placeholders and serialized defaults ----
        static readonly List<Type> s_filling = new List<Type>();
        // As Unity's serializer: null serialized strings, arrays, lists and serializable classes start blank; under a
        // placeholder, null GameObject/Transform/component fields get the descendant named after the field (a plain
        // prefab may have made one) or a new placeholder child of that name.
        internal static void InitFields(Component c)
        {
            var go = c.m_go;
            s_filling.Add(c.GetType());
            try
            {
                for (var t = c.GetType(); !IsBase(t) && !IsEngineType(t); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                    {
                        if (!Serialized(f) || f.GetValue(c) != null) continue;
                        var ft = f.FieldType;
                        object v = null;
                        if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                        {
                            if (!go.isPlaceholder || s_filling.Exists(ft.IsAssignableFrom)) continue;
                            var child = Below(c.transform, f.Name) ?? c.transform.Find(f.Name);
                            v = ft == typeof(GameObject) ? child.m_go : (object)child.GetComponent(ft);
                        }
                        else if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (!typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(ft);
                        if (v != null) f.SetValue(c, v);
                    }
            }
            finally { s_filling.RemoveAt(s_filling.Count - 1); }
        }
        static Transform Below(Transform t, string name)
        {
            foreach (var c in t.m_children) { var found = c.m_go.m_name == name ? c : Below(c, name); if (found != null) return found; }
            return null;
        }
        internal static Component AutoAdd(GameObject go, Type type) =>
            go.isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
                ? go.AddComponent(type) : null;
        internal static Transform NewPlaceholder(string name, Transform parent)
        {
            var g = new GameObject(name, true, true);
            if (parent == null) roots.Add(g);
            else { g.m_transform.m_parent = parent; parent.m_children.Add(g.m_transform); }
            return g.m_transform;
        }
        // A placeholder object in the scene, as if from missing art (for the host's scene building).
        public static GameObject Placeholder(string name, Transform parent = null) => NewPlaceholder(name, parent).m_go;
        internal static RectTransform MakeRect(GameObject go)
        {
            var old = go.m_transform;
            var r = new RectTransform { m_go = go, m_pos = old.m_pos, m_rot = old.m_rot, m_scale = old.m_scale, m_parent = old.m_parent, m_children = old.m_children };
            foreach (var c in r.m_children) c.m_parent = r;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = r;
            go.comps[go.comps.IndexOf(old)] = r;
            go.m_transform = r;
            old.destroyed = true;
            return r;
        }

        // ---- assets ----
        // Resources.Load (and asset loaders) of this path return this object from now on; it leaves the scene.
        public static void ServeAsset(string path, GameObject prefab)
        {
            bool was = prefab.live;
            var t = prefab.m_transform;
            if (t.m_parent != null) { t.m_parent.m_children.Remove(t); t.m_parent = null; } else roots.Remove(prefab);
            prefab.isAsset = true;
            if (was) SetLive(prefab, false);
            Resources.served[path] = prefab;
        }

        // ---- application messages ----
        public static void Focus(bool focus) => Broadcast("OnApplicationFocus", focus);
        public static void Quit() => Broadcast("OnApplicationQuit", null);
        static void Broadcast(string message, object arg)
        {
            foreach (var g in SceneObjects().ToArray())
                foreach (var c in g.comps.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed || !g.live) continue;
                    var m = FindMethod(c.GetType(), message);
                    if (m != null) Call(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
        }

        // Clears the scene (silently: no messages), time, input, queued work and served assets.
        public static void Reset()
        {
            foreach (var g in SceneObjects().ToArray()) { foreach (var c in g.comps) c.destroyed = true; g.destroyed = true; }
            roots.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); s_ticked.Clear(); Exceptions.Clear();
            Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.frameCount = 0; s_fixedAcc = 0;
            s_pDown = s_pUp = s_pUI = Input.down = Input.up = Input.pressed = pointerOverUI = false;
            s_pressedOn = null;
            Input.pos = Vector3.zero;
            Resources.Reset(); PlayerPrefs.Reset(); Application.Reset();
            s_ctx = new FrameContext();
            Ensure();
        }

        // ---- input ----
        static bool s_pDown, s_pUp, s_pUI;
        static Vector3 s_pPos;
        static GameObject s_pressedOn;
        // A touch on the world (not on UI), seen by Input during the next frame.
        public static void Tap(Vector2 screenPos) => SetInput(true, true, false, screenPos);
        static void SetInput(bool down, bool up, bool ui, Vector3 pos)
        {
            s_pDown |= down; s_pUp |= up; s_pUI = ui; s_pPos = pos;
            pointerOverUI = ui;
        }
        static void BeginInput()
        {
            Input.down = s_pDown; Input.up = s_pUp; Input.pos = s_pPos;
            if (s_pDown) Input.pressed = !s_pUp;
            if (s_pUp) Input.pressed = false;
            pointerOverUI = s_pUI && (s_pDown || s_pUp || Input.pressed);
            s_pDown = s_pUp = false;
        }
        static void EndInput()
        {
            Input.down = Input.up = false;
            pointerOverUI = s_pUI && Input.pressed;
        }

        sealed class FrameContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> q = new Queue<(SendOrPostCallback, object)>();
            public int Count { get { lock (q) return q.Count; } }
            public override void Post(SendOrPostCallback d, object state) { lock (q) q.Enqueue((d, state)); }
            /// <summary>
            /// Send runs the callback at once on the calling thread, whereas Unity's context, when
            /// called from another thread, queues the callback for the main thread and waits.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            public void Run(int n)
            {
                for (; n > 0; n--)
                {
                    (SendOrPostCallback d, object s) x;
                    lock (q) { if (q.Count == 0) return; x = q.Dequeue(); }
                    try { x.d(x.s); } catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
