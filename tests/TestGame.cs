using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start joins it, in a fresh process-like state: the engine cleared, the
/// game's statics back to their first values, and a save folder of its own.
/// </summary>
public sealed class TestGame
{
    public readonly StringWriter Output = new StringWriter();
    public readonly Shell Shell;
    public readonly string SaveDir;

    public TestGame(string saveDir = null)
    {
        EngineHost.Reset();
        UnityEngine.Random.InitState(1);
        ResetStatics();
        SaveDir = saveDir ?? Directory.CreateTempSubdirectory("game").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveDir);
        Shell = new Shell(Output);
    }

    /// <summary>Starts a game; a city prefab may be served first for the city's model path.</summary>
    public static TestGame Start(string saveDir = null, Action<TestGame> beforeStart = null)
    {
        var game = new TestGame(saveDir);
        beforeStart?.Invoke(game);
        game.Shell.Start();
        return game;
    }

    public string Run(params string[] lines)
    {
        int from = Output.GetStringBuilder().Length;
        foreach (var line in lines) Shell.Run(line);
        return Output.ToString().Substring(from);
    }

    public void Wait(float seconds) => Shell.Wait(seconds);

    /// <summary>The same game started again on this one's saves, as a second run of the program.</summary>
    public TestGame Restart(Action<TestGame> beforeStart = null)
    {
        Shell.Run("quit");
        return Start(SaveDir, beforeStart);
    }

    /// <summary>Each static field of the game with its first value (and a collection's first contents).</summary>
    static readonly List<(FieldInfo field, object value, object[] contents)> firstValues = new List<(FieldInfo, object, object[])>();

    [ModuleInitializer]
    internal static void RecordFirstValues()
    {
        var assembly = typeof(GameCenter).Assembly;
        var types = assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
        foreach (var type in assembly.GetTypes())
        {
            for (var b = type.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsConstructedGenericType && !b.ContainsGenericParameters && !types.Contains(b)) types.Add(b);
            }
        }
        foreach (var type in types)
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral) continue;
                var value = field.GetValue(null);
                firstValues.Add((field, value, value is IEnumerable items && value is not string ? items.Cast<object>().ToArray() : null));
            }
        }
    }

    static void ResetStatics()
    {
        foreach (var (field, value, contents) in firstValues)
        {
            if (!field.IsInitOnly) field.SetValue(null, value);
            if (contents == null) continue;
            if (value is IList list && !list.IsFixedSize) { list.Clear(); foreach (var item in contents) list.Add(item); }
            else if (value is IDictionary map) { map.Clear(); foreach (DictionaryEntry item in contents) map.Add(item.Key, item.Value); }
        }
    }
}
