// Stand-in for the Unity engine's Animator, audio and particle systems: no clips exist, so every state, clip or emission is a blank placeholder 1 s long (a clip the host hands an Animator's controller fires its events).
using System;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        internal float time;
        public float normalizedTime => time;
        public float length => 1f;
        public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        string m_State = "";
        float m_Time;
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        // Without a normalizedTime the state starts at 0 unless it is already playing.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (stateName == m_State) return;
                normalizedTime = 0;
            }
            m_State = stateName;
            m_Time = normalizedTime;
        }

        /// <summary>
        /// The transition duration is ignored in this stub, so the state switches at once. Unity
        /// blends over that duration and keeps reporting the old state until the transition ends.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            Play(stateName, layer, normalizedTimeOffset);

        /// <summary>
        /// The layer index is ignored in this stub, and every layer reads the one state. Unity
        /// keeps a separate state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = m_State, time = m_Time };

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // Animation events of the playing state's clip fire as its time passes them.
        void Update()
        {
            float from = m_Time;
            m_Time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            var clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => c.name == m_State);
            if (clip != null)
                foreach (var e in clip.events)
                    if (e.time >= from && e.time < m_Time) SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
        }

        // Disabling returns the controller to its (unknown, blank) default state.
        void OnDisable()
        {
            m_State = "";
            m_Time = 0;
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        public float length => 1f;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) => events = events.Append(evt).ToArray();
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AudioClip : Object
    {
        public float length => 1f;
    }

    // Audio plays in real time, unaffected by timeScale.
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_Time, m_OneShot;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => m_Playing || m_OneShot > 0;

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_Playing = true;
            m_Time = 0;
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShot = 0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && isActiveAndEnabled) m_OneShot = clip.length;
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        void OnDisable() => Stop();

        void Update()
        {
            m_OneShot -= Time.unscaledDeltaTime;
            if (m_Playing && !loop && (m_Time += Time.unscaledDeltaTime) >= clip.length) m_Playing = false;
        }
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing, m_Stopping, m_Loop = true;
        float m_Time;
        ParticleSystemStopAction m_StopAction;

        public struct MainModule
        {
            internal ParticleSystem m_System;
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public ParticleSystemStopAction stopAction { get => m_System.m_StopAction; set => m_System.m_StopAction = value; }
        }

        public MainModule main => new MainModule { m_System = this };
        public bool isPlaying => m_Playing;
        public float duration => 1f;
        [Obsolete] public bool enableEmission { get; set; } = true;
        [Obsolete] public bool loop { get => m_Loop; set => m_Loop = value; }
        [Obsolete] public float emissionRate { get; set; } = 10f;
        [Obsolete] public float startDelay { get; set; }
        [Obsolete] public float startLifetime { get; set; } = 1f;

        public void Play()
        {
            m_Playing = true;
            m_Stopping = false;
            m_Time = 0;
        }

        // The last particles die and the stop action runs on the next frame.
        public void Stop()
        {
            m_Stopping |= m_Playing;
            m_Playing = false;
        }

        // Play on awake.
        void OnEnable() => Play();

        void OnDisable() => m_Playing = m_Stopping = false;

        void Update()
        {
            if (m_Stopping)
            {
                m_Stopping = false;
                if (m_StopAction == ParticleSystemStopAction.Callback) gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
                else if (m_StopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
                else if (m_StopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
            }
            else if (m_Playing && !m_Loop && (m_Time += Time.deltaTime) >= duration) Stop();
        }
    }
}
