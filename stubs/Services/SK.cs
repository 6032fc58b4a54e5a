// Stand-in for the SK analytics and platform SDK facade: logs each event.
using UnityEngine;

public class SK
{
    public static SK Instance { get; } = new SK();

    public void Init(string appId, string engine, string platform, string version, string appName)
        => Debug.Log($"SK stand-in: init {appId} {engine} {platform} {version} {appName}");

    public void SKGet(string eventName, string param = null)
        => Debug.Log("SK stand-in: event " + eventName + (param == null ? "" : " " + param));
}
