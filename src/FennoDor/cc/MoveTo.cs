/*
 * Moves the holder in a straight line from where it stood at the first pass to a fixed target, in
 * world or local coordinates. BezierTo reuses its start, target and SetPosition.
 */
using FennoDor;
using UnityEngine;

namespace FennoDor.cc
{
    public class MoveTo : TweenInterval
    {
        protected Vector3 start, target;
        protected Space relativeSpace;

        public MoveTo(float duration, Vector3 target, Space relativeSpace = Space.World)
        {
            SetDuration(duration);
            this.target = target;
            this.relativeSpace = relativeSpace;
            SetTweenName("MoveTo");
        }

        protected override void OnStart()
        {
            // Space.Self reads and writes localPosition, so the target is taken relative to the
            // parent.
            start = relativeSpace == Space.Self ? holder.transform.localPosition : holder.transform.position;
        }

        protected override void Apply(float t)
        {
            SetPosition(start + (target - start) * t);
        }

        protected void SetPosition(Vector3 pos)
        {
            if (relativeSpace == Space.Self) holder.transform.localPosition = pos;
            else holder.transform.position = pos;
        }
    }
}
