// Part of the service stand-ins (StarkMini, AdTool): a hidden driver that answers on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

sealed class Later : MonoBehaviour
{
    static Later inst;
    // What the stand-in StarkMini has "downloaded"; a new driver (after the scene is cleared) starts empty.
    internal readonly HashSet<string> cache = new HashSet<string>();

    internal static Later Driver => inst != null ? inst : inst = new GameObject("[Services]").AddComponent<Later>();

    internal static void Run(Action a) => Driver.StartCoroutine(Wait(a));

    static IEnumerator Wait(Action a)
    {
        yield return null;
        a();
    }
}
