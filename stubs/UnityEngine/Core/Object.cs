// Stand-in for the Unity engine: Object, GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool destroyed;
        internal string m_name = "";

        public string name
        {
            get => this is Component c ? c.m_go.m_name : m_name;
            set { if (this is Component c) c.m_go.m_name = value; else m_name = value; }
        }
        public int GetInstanceID() => m_id;
        public override int GetHashCode() => m_id;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) EngineHost.pendingDestroy.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) => EngineHost.DoDestroy(obj);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored in this stub, so this overload behaves exactly
        /// like the one above. In Unity, destroying an asset is refused with an error unless this
        /// flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineHost.DoDestroy(obj);
        /// <summary>
        /// Does nothing in this stub. In Unity, it keeps the target's root object alive when a new
        /// scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) => EngineHost.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => EngineHost.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => EngineHost.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => EngineHost.Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => EngineHost.Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineHost.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent, false, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        /// <summary>
        /// Only components are searched in this stub, so asking for GameObject (or any Object that
        /// is not a component) gives an empty array. Unity's FindObjectsOfType also returns loaded
        /// GameObjects of an active scene.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) =>
            EngineHost.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool isPlaceholder, isAsset;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), false)
        {
            EngineHost.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool placeholder)
        {
            EngineHost.Ensure();
            m_name = name;
            isPlaceholder = placeholder;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            comps.Add(m_transform);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored in this stub, and CompareTag just compares strings. Unity throws
        /// for a tag not defined in the tag manager.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value; }
        /// <summary>
        /// Any int is kept in this stub. Unity only accepts layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        public bool CompareTag(string tag) => m_tag == tag;
        public bool activeSelf => m_active;
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy
        {
            get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_active) return false; return true; }
        }
        // Active in the scene (not an asset, not destroyed): only such objects get messages.
        internal bool live => !destroyed && activeInHierarchy && !m_transform.root.m_go.isAsset;

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = live;
            m_active = value;
            if (live != was) EngineHost.SetLive(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_transform;
            if (type == typeof(RectTransform)) return m_transform is RectTransform r ? r : EngineHost.MakeRect(this);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && comps.All(c => !t.IsInstanceOfType(c))) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            comps.Add(c);
            EngineHost.InitFields(c);
            if (live && comps.Contains(c)) EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            // When no component matches, the result comes from EngineHost.AutoAdd. Unity's
            // GetComponent gives null in that case.
            return EngineHost.AutoAdd(this, type);
        }
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            InChildren(type, includeInactive).FirstOrDefault() ?? EngineHost.AutoAdd(this, type);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type) => InParent(type).FirstOrDefault();

        IEnumerable<Component> InChildren(Type type, bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in comps.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var t in m_transform.m_children.ToArray())
                if (inactive || t.m_go.m_active)
                    foreach (var c in t.m_go.InChildren(type, inactive)) yield return c;
        }
        IEnumerable<Component> InParent(Type type)
        {
            for (var t = m_transform; t != null; t = t.m_parent)
                if (t.m_go.activeInHierarchy)
                    foreach (var c in t.m_go.comps.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                if (c.destroyed || c is not MonoBehaviour && EngineHost.IsEngineType(c.GetType())) continue;
                var m = EngineHost.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                any = true;
                EngineHost.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var g in EngineHost.roots.ToArray())
                    if (g.m_active && g.m_name == parts[0])
                    {
                        var t = parts.Length == 1 ? g.m_transform : g.m_transform.Find(parts[1]);
                        if (t != null && t.m_go.activeInHierarchy) return t.m_go;
                    }
                return null;
            }
            return EngineHost.SceneObjects().FirstOrDefault(g => g.m_name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.SceneObjects().FirstOrDefault(g => g.m_tag == tag && g.activeInHierarchy);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject m_go;
        internal bool awoken, started, enabledState;
        internal EngineHost.Msgs msgs;
        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_transform;
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public bool CompareTag(string tag) => m_go.CompareTag(tag);
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_go.GetComponents(type);
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => m_go.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => m_go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => m_go.GetComponentInParent(type);
        public void SendMessage(string methodName) => m_go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (awoken && m_go.live) { if (value) EngineHost.Enable(this); else EngineHost.Disable(this); }
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_go.activeInHierarchy;
    }
}
