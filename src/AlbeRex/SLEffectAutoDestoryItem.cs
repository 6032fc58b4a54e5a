/*
 * Turns off looping on this object's ParticleSystem and sets its stop action to Callback, so Unity
 * calls OnParticleSystemStopped when it finishes, which runs mEndCallBack if one is set.
 */
using UnityEngine;
using System;

namespace AlbeRex
{
    /// <summary>
    /// 把所有的loop 代码重新赋值掉
    /// </summary>
    public class SLEffectAutoDestoryItem : MonoBehaviour
    {
        public Action mEndCallBack;
        // Use this for initialization
        void Start()
        {
            var emitter = this.GetComponent<ParticleSystem>();
            var emitterMain = emitter.main;
            emitterMain.loop = false;
            emitterMain.stopAction = ParticleSystemStopAction.Callback;
        }
        private void OnParticleSystemStopped()
        {
            mEndCallBack?.Invoke();
        }
    }
}
