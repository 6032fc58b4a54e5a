using System;
using System.Collections.Generic;
using AlbeRex;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The host's part of the scene: the root objects Unity would load, with the game's own components.
/// The scene's content (models, window prefabs, the mini-game rig's children) is missing art, so
/// those parts are placeholders that the engine stand-in fills in (GarbageDealRig adds what the mini-games need,
/// WindowPrefabs the windows' inspector wiring).
/// </summary>
public static class GameScene
{
    public static readonly string[] Layers = { WindowLayer.Basic, WindowLayer.Hud, WindowLayer.Hud3D, WindowLayer.Msg, WindowLayer.SceneChange };

    public static void Build()
    {
        var roots = new List<GameObject>();
        GameObject Root(GameObject go, params Type[] components)
        {
            go.SetActive(false);
            foreach (var type in components) go.AddComponent(type);
            roots.Add(go);
            return go;
        }
        GameObject Child(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            return go;
        }

        var launcher = Root(new GameObject("Launcher"), typeof(TimerSys), typeof(Launcher));
        var camera = Child("Camera", launcher.transform, typeof(Camera), typeof(CameraFollow));
        camera.tag = "MainCamera";
        Child("UICamera", launcher.transform, typeof(Camera));

        Root(new GameObject("GameCenter"), typeof(GameCenter));
        var windowManager = Root(new GameObject("WindowManager"), typeof(WindowManager));
        var canvas = Child("Canvas", windowManager.transform, typeof(RectTransform), typeof(Canvas));
        foreach (var layer in Layers) Child(layer, canvas.transform, typeof(RectTransform));
        windowManager.GetComponent<WindowManager>().Canvas = canvas.transform;

        Root(new GameObject("AppManager"), typeof(AppManager));
        Root(new GameObject("CleanerManager"), typeof(CleanerManager));
        Root(new GameObject("GarbageManager"), typeof(GarbageManager));
        Root(new GameObject("DiamondPickedManager"), typeof(DiamondPickedManager));
        var sounds = Root(Placeholder("SoundsManger"), typeof(SoundsManger));
        var clips = sounds.GetComponent<SoundsManger>().mSoundGroup = new List<AudioClip>();
        foreach (var name in Enum.GetNames(typeof(AudioSourceType)))
        {
            var clip = Resources.Load<AudioClip>("Sounds/" + name);
            clip.name = name;
            clips.Add(clip);
        }
        Root(new GameObject("ResourceManager"), typeof(ResourceManager));
        WindowPrefabs.Complete();
        GarbageDealRig.Complete(Root(Placeholder("SLGarbageDealControl"), typeof(SLGarbageDealControl)).GetComponent<SLGarbageDealControl>());
        Root(new GameObject("EventSystem"), typeof(EventSystem));

        foreach (var go in roots) go.SetActive(true);
    }

    /// <summary>A scene object whose content is missing art.</summary>
    static GameObject Placeholder(string name)
    {
        var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/" + name));
        go.name = name;
        return go;
    }
}
