using System.Collections.Generic;
using UnityEngine;

namespace FennoDor.cc
{
    /// <summary>
    /// Moves along the Bezier curve from the start through the control points to the target.
    /// </summary>
    public class BezierTo : MoveTo
    {
        private readonly Vector3[] controlPoints;

        public BezierTo(float duration, Vector3[] controlPoints, Vector3 target, Space relativeSpace)
            : base(duration, target, relativeSpace)
        {
            this.controlPoints = controlPoints;
            SetTweenName("BezierTo");
        }

        protected override void Apply(float t)
        {
            // de Casteljau: each round replaces every point by the lerp towards the next one.
            var p = new List<Vector3> { start };
            p.AddRange(controlPoints);
            p.Add(target);
            for (int n = p.Count - 1; n > 0; n--)
                for (int i = 0; i < n; i++)
                    p[i] = p[i] + (p[i + 1] - p[i]) * t;
            SetPosition(p[0]);
        }
    }
}
