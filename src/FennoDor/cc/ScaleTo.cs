/*
 * Scales the holder's localScale linearly from its value at the first pass to the target.
 */
using FennoDor;
using UnityEngine;

namespace FennoDor.cc
{
    public class ScaleTo : TweenInterval
    {
        private Vector3 start, target;

        public ScaleTo(float duration, Vector3 target)
        {
            SetDuration(duration);
            this.target = target;
            SetTweenName("ScaleTo");
        }

        protected override void OnStart()
        {
            start = holder.transform.localScale;
        }

        protected override void Apply(float t)
        {
            // At t = 0.5, scaling from 1 to 3 gives 2 on each axis.
            holder.transform.localScale = start + (target - start) * t;
        }
    }
}
