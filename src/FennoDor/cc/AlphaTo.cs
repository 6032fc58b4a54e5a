/*
 * Each graphic fades from the alpha it had when the first pass started to one shared target, so
 * graphics that began at different alphas all meet at it.
 */
using FennoDor;
using UnityEngine;
using UnityEngine.UI;

namespace FennoDor.cc
{
    /// <summary>
    /// Fades the UI graphics (Image, Text...) on the holder, and under it with includeChildren.
    /// </summary>
    public class AlphaTo : TweenInterval
    {
        private readonly float alpha;
        private readonly bool includeChildren;
        private Graphic[] graphics;
        private float[] starts;

        public AlphaTo(float duration, float alpha, bool includeChildren)
        {
            SetDuration(duration);
            this.alpha = alpha;
            this.includeChildren = includeChildren;
            SetTweenName("AlphaTo");
        }

        protected override void OnStart()
        {
            // The list is fixed at the first pass, so graphics added later are not faded.
            graphics = includeChildren ? holder.GetComponentsInChildren<Graphic>() : holder.GetComponents<Graphic>();
            starts = new float[graphics.Length];
            for (int i = 0; i < graphics.Length; i++) starts[i] = graphics[i].color.a;
        }

        protected override void Apply(float t)
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                Color c = graphics[i].color;
                // For example, a start of 1, a target of 0.2 and t = 0.5 give 1 + (0.2 - 1) * 0.5
                // = 0.6.
                c.a = starts[i] + (alpha - starts[i]) * t;
                graphics[i].color = c;
            }
        }
    }
}
