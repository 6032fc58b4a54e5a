/*
 * Tells the owner when a particle effect has finished. On Start it sizes the effect from the
 * enabled emitters below it and hooks an end callback onto the longest one. If any enabled emitter
 * loops, it hooks every emitter instead, and each hook turns its emitter's looping off. Any hook
 * firing, or this object being disabled, raises OnStopped; destruction raises OnDestory and then
 * drops both delegates.
 */
using UnityEngine;
using System;

namespace AlbeRex
{
    public class SLEffictAutoDestory : MonoBehaviour
    {
        public Action<SLEffictAutoDestory> OnStopped;
        public Action<SLEffictAutoDestory> OnDestory;
        private float _duration;
        void Start()
        {
            // A negative length means some enabled emitter loops, so no end time can be computed:
            // every emitter then gets an end hook, which also turns its looping off.
            float len = ParticleSystemLength();
            if (len<0)
            {
                addScripts();
            }
        }
        void OnDisable()
        {
            OnChildPlayEnd();
        }
        void OnDestroy()
        {
            // Both delegates are cleared after notifying, so the object no longer holds its
            // listeners.
            OnDestory?.Invoke(this);
            OnStopped = null;
            OnDestory = null;

        }
        /// <summary>
        /// Returns -1 as soon as an enabled emitter loops, before any hook is added. Otherwise it
        /// returns the largest start delay plus lifetime, or start delay plus the longer of
        /// duration and lifetime when emission rate is above zero. Example: delay 0.5, duration 2,
        /// lifetime 1 and rate 10 give 2.5; with rate 0 they give 1.5. No enabled emitters gives 0
        /// and adds no hook.
        /// </summary>
        private float ParticleSystemLength()
        {
            float returnVal = 0;
            ParticleSystem longlivedPS = null;

            ParticleSystem[] emitters = this.transform.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem emitter in emitters)
            {
                if (emitter.enableEmission)
                {
                    if (emitter.loop)
                    {
                        // 如果有循环,那么返回-1
                        return -1;
                    }
                    else
                    {
                        float emitterLen = 0.0f;

                        if (emitter.emissionRate <= 0)
                        {
                            emitterLen = emitter.startDelay + emitter.startLifetime;
                        }
                        else
                        {
                            emitterLen = emitter.startDelay + Mathf.Max(emitter.duration, emitter.startLifetime);
                        }

                        if (emitterLen > returnVal)
                        {
                            returnVal = emitterLen;
                            longlivedPS = emitter;
                        }
                    }
                }
            }

            // 给时间最长的那个ps添加结束回调
            if (longlivedPS != null)
            {
                longlivedPS.gameObject.AddComponent<SLEffectAutoDestoryItem>();
                longlivedPS.GetComponent<SLEffectAutoDestoryItem>().mEndCallBack = OnChildPlayEnd;
            }


            return returnVal;
        }
        /// <summary>
        /// 给所有还没有item的粒子添加item
        /// </summary>
        private void addScripts()
        {
            foreach (ParticleSystem particleMono in this.transform.GetComponentsInChildren<ParticleSystem>())
            {
                if (particleMono.GetComponent<SLEffectAutoDestoryItem>() == null)
                {
                    particleMono.gameObject.AddComponent<SLEffectAutoDestoryItem>();
                    particleMono.GetComponent<SLEffectAutoDestoryItem>().mEndCallBack = OnChildPlayEnd;
                }
            }
        }

        private void OnChildPlayEnd()
        {
            OnStopped?.Invoke(this);
        }
    }
}
