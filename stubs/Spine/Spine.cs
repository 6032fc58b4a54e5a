// Stand-in for the Spine runtime (Spine, Spine.Unity): no skeleton data exists, so every animation is a 1 s placeholder.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class TrackEntry
    {
        internal string name;
        public bool Loop;
        public float TrackTime;
        public event AnimationState.TrackEntryDelegate Complete;

        internal void Advance(float dt)
        {
            float before = TrackTime;
            TrackTime += dt;
            // Every animation counts as exactly one second long here. A looping entry fires
            // Complete once for each whole second crossed, and any other entry fires it once on
            // reaching 1 s, whereas Spine uses each animation's real duration.
            int n = Loop ? (int)TrackTime - (int)before : before < 1 && TrackTime >= 1 ? 1 : 0;
            for (int i = 0; i < n; i++) Complete?.Invoke(this);
        }

        public override string ToString() => name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => tracks[trackIndex] = new TrackEntry { name = animationName, Loop = loop };

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;

        // Events are delivered as they happen, so no queued notification is ever left to clear.
        public void ClearListenerNotifications() { }

        public void Update(float delta)
        {
            foreach (var e in new List<TrackEntry>(tracks.Values)) e.Advance(delta);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        AnimationState state;
        public AnimationState AnimationState => state ??= new AnimationState();
        public bool unscaledTime;
        void Update() => AnimationState.Update(unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        AnimationState state;
        public AnimationState AnimationState => state ??= new AnimationState();
        void Update() => AnimationState.Update(Time.deltaTime);
    }
}
