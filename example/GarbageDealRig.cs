using UnityEngine;

/// <summary>
/// The least art the garbage-processing mini-games need beyond the placeholders: the window's three
/// progress steps, garbage models with a mesh (for the dissolve), the bridge's path and segments, the
/// workers' spots, the compress dumping's type, and the compress clips with their animation events.
/// </summary>
public static class GarbageDealRig
{
    /// <summary>Completes the scene's rig (still inactive) and serves the prefabs it loads.</summary>
    public static void Complete(SLGarbageDealControl rig)
    {
        var window = Resources.Load<GameObject>("GarbageDealWindow");
        var progress = EngineHost.Placeholder("Progress", window.transform).AddComponent<SLGarbageDealUIProgress>();
        for (int i = 1; i <= 3; i++) progress.steps.Add(EngineHost.Placeholder("Step" + i, progress.transform).AddComponent<SLGarbageDealUIProgressStep>());
        for (int i = 2; i <= 11; i++)
        {
            var garbage = Prefab("Garbage" + i);
            EngineHost.Placeholder("Model", garbage.transform).AddComponent<MeshRenderer>();
            Serve("Prefabs/Garbages/Garbage" + i, garbage);
        }

        var buried = rig.mBuriedControl;
        buried.mSlGarbageBuriedDumping.DestinationPos.localPosition = new Vector3(0, 0, 5);
        var bridge = buried.mSlGarbageBuriedBridge;
        for (int i = 0; i < 8; i++) bridge.paths.Add(Point("Path" + i, bridge.transform, new Vector3(i % 2, 0, i * 2)));
        for (int i = 0; i < 4; i++) bridge.items.Add(EngineHost.Placeholder("Segment" + i, bridge.transform).AddComponent<MeshRenderer>());
        for (int i = 0; i < 6; i++) Point("Spot" + i, buried.mSlGarbageBuriedSuccess._mControl.Path, new Vector3(i, 0, i < 3 ? -2 : 2));

        var compress = rig.mCompressCtl;
        compress.mDumping.mType = SLGarbageDealType.compress;
        compress.mDumping.DestinationPos.localPosition = new Vector3(0, 0, 5);
        Clips(compress.ani, ("GarbageCompressDown", "GarbageCompressDown", "GarbageCompressDown"), ("GarbageCompressUp", "GarbageCompressUp", "CompressUp"));
        Clips(compress.mGarbage.Ani, ("GarbageMove", "GarbageMove", "MoveEnd"), ("GarBageFllowCarAni", "GarBageFllowCarAni", "FollowEnded"));
        Clips(compress.mCarReCircle.ani, ("GarbageCarMoveAni", null, "OnRecircleCarMoveEnd"));
    }

    static GameObject Prefab(string name)
    {
        var go = EngineHost.Placeholder(name);
        go.SetActive(false);
        return go;
    }

    static void Serve(string path, GameObject prefab)
    {
        EngineHost.ServeAsset(path, prefab);
        prefab.SetActive(true);
    }

    static Transform Point(string name, Transform parent, Vector3 at)
    {
        var t = EngineHost.Placeholder(name, parent).transform;
        t.localPosition = at;
        return t;
    }

    /// <summary>One clip a state; each tells SLAnimationExtension its start (if named) and its end.</summary>
    internal static void Clips(Animator animator, params (string state, string start, string end)[] clips)
    {
        animator.gameObject.AddComponent<AlbeRex.SLAnimationExtension>();
        var controller = animator.runtimeAnimatorController = new RuntimeAnimatorController();
        controller.animationClips = new AnimationClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            var clip = controller.animationClips[i] = new AnimationClip { name = clips[i].state };
            if (clips[i].start != null) clip.AddEvent(new AnimationEvent { functionName = "OnAnimationStart", stringParameter = clips[i].start, time = 0 });
            clip.AddEvent(new AnimationEvent { functionName = "OnAnimationEnded", stringParameter = clips[i].end, time = clip.length });
        }
    }
}
