/*
 * Static log, warning and error wrappers that add an "[APP]:" prefix and forward to Unity's Debug.
 * They print only when isDebug is true, and it starts false.
 */
using UnityEngine;
using UnityEngine.Events;

public class UtilsLog
{
    public static bool isDebug = false;
    public static void Log(string msg)
    {
        if (isDebug)
        {
            Debug.Log("[APP]:" + msg);
        }

    }
    
    public static void LogError(string msg)
    {
        if (isDebug)
        {
            Debug.LogError("[APP]:" + msg);
        }
    }
    
    public static void LogWarning(string msg)
    {
        if (isDebug)
        {
            Debug.LogWarning("[APP]:" + msg);
        }
    }
}
