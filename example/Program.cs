using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, runs frames of 1/60 s of game time and, between them, the commands
/// read from standard input (click PATH, hold PATH SECONDS, type PATH TEXT, tap, wait SECONDS, screen, focus false|true, quit).
/// A name in PATH may end in #N for the N-th active element of that name, as screen numbers repeated names.
/// </summary>
public class Shell
{
    public const float FrameTime = 1f / 60f;
    readonly TextWriter output;

    public Shell(TextWriter output)
    {
        this.output = output;
    }

    public static void Main()
    {
        var shell = new Shell(Console.Out);
        shell.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!shell.Run(line)) return;
        }
        shell.Run("quit");
    }

    /// <summary>Builds the scene and runs frames until the game shows its first playing window.</summary>
    public void Start()
    {
        GameScene.Build();
        for (int i = 0; i < 1800 && !IsOpen(WindowNames.MainWindow) && !IsOpen(WindowNames.GarbageDealWindow); i++) Frame();
        Wait(0.5f);
    }

    static bool IsOpen(string window) => WindowManager.Instance.IsWindowOpen(window);

    public void Frame() => EngineHost.Frame(FrameTime);

    public void Wait(float seconds)
    {
        for (int i = 0, n = Mathf.CeilToInt(seconds / FrameTime); i < n; i++) Frame();
    }

    /// <summary>Runs one command line; answers false when the program ends.</summary>
    public bool Run(string line)
    {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        string arg = parts.Length > 1 ? parts[1] : null;
        // Frames run while a player reads the screen: what fell due meanwhile (the game's real-time delays) runs before a touch.
        if (parts[0] is "click" or "hold" or "type" or "tap") Frame();
        switch (parts[0])
        {
            case "click":
                var target = Target(arg);
                if (target == null) return true;
                var selectable = Get<Selectable>(target.transform);
                if (selectable != null && !selectable.interactable) output.WriteLine(arg + " is not interactable");
                else EngineHost.Click(target);
                break;
            case "type":
                var element = Target(arg);
                var field = element == null ? null : Get<InputField>(element.transform);
                if (field == null) output.WriteLine(arg + " is no input field");
                else field.text = parts.Length > 2 ? parts[2] : "";
                break;
            case "hold":
                var held = Target(arg);
                if (held == null) return true;
                EngineHost.PointerDown(held);
                Wait(parts.Length > 2 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float hold) ? hold : 1f);
                EngineHost.PointerUp(held);
                break;
            case "tap":
                EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
                break;
            case "wait":
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
                else output.WriteLine("wait takes seconds");
                return true;
            case "screen":
                PrintScreen();
                return true;
            case "focus":
                if (bool.TryParse(arg, out bool focused)) EngineHost.Focus(focused);
                else output.WriteLine("focus takes true or false");
                break;
            case "quit":
                EngineHost.Quit();
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                return true;
        }
        Frame();
        return true;
    }

    /// <summary>The active element at PATH (the window, then child names), or null after saying why.</summary>
    GameObject Target(string path)
    {
        var found = Find(path);
        if (found == null) output.WriteLine("no such element: " + path);
        else if (!found.activeInHierarchy) { output.WriteLine(path + " is inactive"); return null; }
        return found;
    }

    /// <summary>Finds PATH under the window layers: each name is looked for among the descendants of the one before.</summary>
    public static GameObject Find(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        var names = path.Split('/');
        Transform current = null;
        foreach (Transform layer in WindowManager.Instance.Canvas)
        {
            current = Descendant(layer, names[0]);
            if (current != null) break;
        }
        for (int i = 1; i < names.Length && current != null; i++) current = Descendant(current, names[i]);
        return current?.gameObject;
    }

    /// <summary>The component if it is there (GetComponent would add a blank one to a placeholder).</summary>
    static T Get<T>(Transform t) where T : Component
    {
        var all = t.GetComponents<T>();
        return all.Length > 0 ? all[0] : null;
    }

    static string Name(Transform t) => t.name.Replace("(Clone)", "");

    /// <summary>The nearest descendant with that name, an active one first; "name#N" is the N-th active one (1 first).</summary>
    static Transform Descendant(Transform root, string name)
    {
        int hash = name.LastIndexOf('#'), n = 0;
        bool numbered = hash > 0 && int.TryParse(name.Substring(hash + 1), out n);
        if (numbered) name = name.Substring(0, hash);
        Transform inactive = null;
        var queue = new Queue<Transform>();
        foreach (Transform child in root) queue.Enqueue(child);
        while (queue.Count > 0)
        {
            var t = queue.Dequeue();
            if (Name(t) == name)
            {
                if (t.gameObject.activeInHierarchy && --n <= 0) return t;
                if (!numbered) inactive ??= t;
            }
            foreach (Transform child in t) queue.Enqueue(child);
        }
        return inactive;
    }

    /// <summary>Prints each open window by layer, with its active texts and buttons.</summary>
    void PrintScreen()
    {
        foreach (Transform layer in WindowManager.Instance.Canvas)
        {
            foreach (Transform window in layer)
            {
                if (!window.gameObject.activeSelf) continue;
                output.WriteLine($"[{layer.name}] {Name(window)}");
                Describe(window, Name(window));
            }
        }
    }

    void Describe(Transform t, string path)
    {
        var text = Get<Text>(t);
        if (text != null && !string.IsNullOrEmpty(text.text)) output.WriteLine($"  text {path}: {text.text.Replace("\n", " ")}");
        var button = Get<Button>(t);
        if (button != null) output.WriteLine($"  button {path}{(button.interactable ? "" : " (not interactable)")}");
        // Repeated names among the active children are numbered as a PATH names them (name#N).
        var total = new Dictionary<string, int>();
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf) total[Name(child)] = total.GetValueOrDefault(Name(child)) + 1;
        }
        var seen = new Dictionary<string, int>();
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeSelf) continue;
            string name = Name(child);
            seen[name] = seen.GetValueOrDefault(name) + 1;
            Describe(child, path + "/" + name + (total[name] > 1 ? "#" + seen[name] : ""));
        }
    }
}
