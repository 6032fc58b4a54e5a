// Stand-in for the Unity engine: Debug, Application, PlayerPrefs, Screen, Input, Time, Random, Resources, assets, LayerMask, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Every message goes to standard output, with a "Warning: " or "Error: " prefix for those
        /// levels, instead of to Unity's console and log file; a null message prints as "Null".
        /// </summary>
        static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message?.ToString() ?? "Null"));
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        /// <summary>
        /// Besides printing, the exception is added to EngineHost.Exceptions, which Unity's
        /// LogException does not do.
        /// </summary>
        public static void LogException(Exception exception) { EngineHost.Exceptions.Add(exception); Write("Error: ", exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string s_path;
        public static string persistentDataPath
        {
            get
            {
                if (s_path == null)
                {
                    var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    // Unity picks a platform-specific folder. This stub uses the
                    // UNITY_PERSISTENT_DATA_PATH environment variable, or a "persistent" folder
                    // under the current directory, and creates it on first read.
                    s_path = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent") : env;
                    Directory.CreateDirectory(s_path);
                }
                return s_path;
            }
        }
        internal static void Reset() => s_path = null;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// These values are fixed here, while Unity reports the running engine, the platform and
        /// the live network state.
        /// </summary>
        public static string unityVersion => "2019.4.0f1";
        public static bool isMobilePlatform => false;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// This only logs the address, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Handheld
    {
        /// <summary>
        /// This only logs, while Unity vibrates the device on handheld platforms.
        /// </summary>
        public static void Vibrate() => Debug.Log("Vibrate");
    }

    // Kept as a plain file (key=type:value lines) in persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        internal static void Reset() => s_values = null;
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('='), colon = line.IndexOf(':', eq + 1);
                        if (eq < 0 || colon < 0) continue;
                        string key = Uri.UnescapeDataString(line[..eq]), type = line[(eq + 1)..colon], v = Uri.UnescapeDataString(line[(colon + 1)..]);
                        s_values[key] = type == "i" ? int.Parse(v) : type == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
                    }
                return s_values;
            }
        }
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(kv =>
            Uri.EscapeDataString(kv.Key) + "=" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + ":" +
            Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is always 1080 by 1920 here, while Unity reports the actual window or display
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Set by EngineHost for one frame (Click, Tap, PointerDown/Up).
    public static class Input
    {
        internal static bool down, up, pressed;
        internal static Vector3 pos;
        public static Vector3 mousePosition => pos;
        /// <summary>
        /// Only button 0 ever reads as pressed here, while Unity also tracks the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && (down || pressed);
        public static int touchCount => down || up || pressed ? 1 : 0;
        /// <summary>
        /// The index is ignored and the single simulated touch always comes back. Unity throws for
        /// an index outside touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { fingerId = 0, position = pos, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : TouchPhase.Stationary };
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        static System.Random s_rng = new System.Random();
        /// <summary>
        /// System.Random generates the numbers, so the same seed yields a different sequence than
        /// in Unity.
        /// </summary>
        public static void InitState(int seed) => s_rng = new System.Random(seed);
        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can return 1.0 because its range
        /// includes both ends.
        /// </summary>
        public static float value => (float)s_rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min >= max ? min : s_rng.Next(min, max);
        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1); return v; } }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) => m_bytes = Encoding.UTF8.GetBytes(text);
        internal TextAsset(byte[] bytes) => m_bytes = bytes;
        public byte[] bytes => m_bytes;
        public string text => Encoding.UTF8.GetString(m_bytes);
    }
    public class Texture : Object { }
    public class Sprite : Object { }

    // Resources: text files from the "Resources" folder beside the program; any other missing asset is a blank
    // placeholder of the asked type (a GameObject one is a placeholder prefab).
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> served = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() { served.Clear(); s_cache.Clear(); }

        public static T Load<T>(string path) where T : Object => LoadAsset(path, typeof(T)) as T;
        public static Object Load(string path) => LoadAsset(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => LoadAsset(path, systemTypeInstance);
        /// <summary>
        /// The operation is already complete when it is returned, while Unity unloads in the
        /// background and finishes on a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }

        internal static Object LoadAsset(string path, Type type)
        {
            if (served.TryGetValue(path, out var g) && g != null) return Pick(g, type);
            if (s_cache.TryGetValue((path, type), out var o) && o != null) return o;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta") && !f.EndsWith(".prefab")) : null;
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset))) o = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(TextAsset)) return null;
            else if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (!s_cache.TryGetValue((path, typeof(GameObject)), out var p) || p == null)
                {
                    var prefab = new GameObject(Path.GetFileName(path), true, true) { isAsset = true };
                    s_cache[(path, typeof(GameObject))] = p = prefab;
                    // A prefab's plainest form: "child/path: Component, Component" lines naming the game's
                    // components that live in it ("inactive" for a child saved inactive); the rest stays a placeholder.
                    var plain = Path.Combine(dir, Path.GetFileName(path) + ".prefab");
                    if (File.Exists(plain))
                        foreach (var line in File.ReadAllLines(plain).Where(l => l.Contains(':')))
                        {
                            var parts = line.Split(':');
                            var go = parts[0].Trim() == "" ? prefab : prefab.transform.Find(parts[0].Trim()).gameObject;
                            foreach (var name in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                                if (name == "inactive") go.SetActive(false); else go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null));
                        }
                }
                return Pick((GameObject)p, type);
            }
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return s_cache[(path, type)] = o;
        }
        static Object Pick(GameObject g, Type type) =>
            type == typeof(Object) || type == typeof(GameObject) ? g : typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        static string[] s_names;
        // Layer names from the project's settings shipped beside the program (ProjectSettings/layers.txt: "index name").
        static string[] Names
        {
            get
            {
                if (s_names != null) return s_names;
                s_names = new string[32];
                var file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "layers.txt");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var parts = line.Trim().Split(' ', 2);
                        if (parts.Length == 2 && int.TryParse(parts[0], out int i)) s_names[i] = parts[1].Trim();
                    }
                return s_names;
            }
        }
        /// <summary>
        /// Only names listed in layers.txt are known, so built-in Unity layers such as "Default"
        /// give -1 here unless the file names them.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
        public static string LayerToName(int layer) => Names[layer] ?? "";
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
    }
}
