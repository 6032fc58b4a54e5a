// Stand-in for PathCreation (Bezier Path Creator): a cubic Bezier through the anchors and a vertex path sampled from it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    public enum PathSpace { xyz, xy, xz }
    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public class BezierPath
    {
        // Segment i runs from points[3i] through controls points[3i+1], points[3i+2] to points[3i+3].
        internal readonly List<Vector3> points = new List<Vector3>();
        float angle;
        internal event Action Modified;

        public BezierPath(IEnumerable<Transform> transforms, bool isClosed = false, PathSpace space = PathSpace.xyz)
            : this(transforms.Select(t => t.position), isClosed, space) { }

        public BezierPath(IEnumerable<Vector3> anchors, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            var a = anchors.Select(p => space == PathSpace.xy ? new Vector3(p.x, p.y, 0) : space == PathSpace.xz ? new Vector3(p.x, 0, p.z) : p).ToList();
            int n = a.Count, segs = n < 2 ? 0 : isClosed ? n : n - 1;
            // Each anchor's tangent bisects the directions to its neighbours (an open end points at its neighbour).
            var tan = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                Vector3 prev = a[(i - 1 + n) % n], next = a[(i + 1) % n];
                tan[i] = i == 0 && !isClosed ? (next - a[i]).normalized : i == n - 1 && !isClosed ? (a[i] - prev).normalized
                    : ((next - a[i]).normalized + (a[i] - prev).normalized).normalized;
            }
            if (n > 0) points.Add(a[0]);
            for (int i = 0; i < segs; i++)
            {
                Vector3 p = a[i], q = a[(i + 1) % n];
                float k = Vector3.Distance(p, q) * 0.3f;
                points.Add(p + tan[i] * k);
                points.Add(q - tan[(i + 1) % n] * k);
                points.Add(q);
            }
        }

        public float GlobalNormalsAngle { get => angle; set { angle = value; Modified?.Invoke(); } }
    }

    public class VertexPath
    {
        readonly List<Vector3> pts = new List<Vector3>();
        readonly List<float> dist = new List<float> { 0 };
        readonly float angle;
        public readonly float length;
        public int NumPoints => pts.Count;
        public Vector3 GetPoint(int i) => pts[i];

        public VertexPath(BezierPath b)
        {
            angle = b.GlobalNormalsAngle * MathF.PI / 180;
            var p = b.points;
            pts.Add(p[0]);
            for (int i = 0; i + 3 < p.Count; i += 3)
            {
                int n = 8 + (int)((Vector3.Distance(p[i], p[i + 1]) + Vector3.Distance(p[i + 1], p[i + 2]) + Vector3.Distance(p[i + 2], p[i + 3])) * 4);
                for (int s = 1; s <= n; s++)
                {
                    float t = (float)s / n, u = 1 - t;
                    pts.Add(u * u * u * p[i] + 3 * u * u * t * p[i + 1] + 3 * u * t * t * p[i + 2] + t * t * t * p[i + 3]);
                    dist.Add(dist[dist.Count - 1] + Vector3.Distance(pts[pts.Count - 2], pts[pts.Count - 1]));
                }
            }
            length = dist[dist.Count - 1];
        }

        // Maps a travelled distance onto the path, then finds the vertex segment it falls in and how far along it.
        int Find(float d, EndOfPathInstruction end, out float f)
        {
            float t = length > 0 ? d / length : 0;
            if (end == EndOfPathInstruction.Loop) t -= MathF.Floor(t);
            else if (end == EndOfPathInstruction.Reverse) { t -= 2 * MathF.Floor(t / 2); if (t > 1) t = 2 - t; }
            else t = Math.Clamp(t, 0, 1);
            d = t * length;
            int lo = 0, hi = pts.Count - 1;
            while (hi - lo > 1) { int m = (lo + hi) / 2; if (dist[m] <= d) lo = m; else hi = m; }
            float seg = dist[hi] - dist[lo];
            f = seg > 0 ? (d - dist[lo]) / seg : 0;
            return lo;
        }

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i = Find(dst, endOfPathInstruction, out float f);
            return pts.Count == 1 ? pts[0] : pts[i] + (pts[i + 1] - pts[i]) * f;
        }

        public Vector3 GetDirectionAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            int i = Find(dst, endOfPathInstruction, out _);
            // The direction here is that of the vertex segment holding the point, so it jumps at
            // each vertex; the package blends the tangents of the two vertices around the point.
            return pts.Count == 1 ? new Vector3(0, 0, 1) : (pts[i + 1] - pts[i]).normalized;
        }

        // The normal starts level, sideways of the direction, and is turned about it by GlobalNormalsAngle (90 = up).
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Loop)
        {
            Vector3 dir = GetDirectionAtDistance(dst, endOfPathInstruction), side = Vector3.Cross(Vector3.up, dir).normalized;
            return Quaternion.LookRotation(dir, side * MathF.Cos(angle) + Vector3.Cross(dir, side) * MathF.Sin(angle));
        }

        public float GetClosestDistanceAlongPath(Vector3 worldPoint)
        {
            float best = float.MaxValue, at = 0;
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                Vector3 ab = pts[i + 1] - pts[i], ap = worldPoint - pts[i];
                float l2 = ab.x * ab.x + ab.y * ab.y + ab.z * ab.z;
                float t = l2 > 0 ? Math.Clamp((ap.x * ab.x + ap.y * ab.y + ap.z * ab.z) / l2, 0, 1) : 0;
                float d = Vector3.Distance(pts[i] + ab * t, worldPoint);
                if (d < best) { best = d; at = dist[i] + (dist[i + 1] - dist[i]) * t; }
            }
            return at;
        }
    }

    public class PathCreator : MonoBehaviour
    {
        public event Action pathUpdated;
        BezierPath bp;
        VertexPath vp;

        // Without a path of its own it holds a short straight one, as the package's default path.
        public BezierPath bezierPath
        {
            get { if (bp == null) bezierPath = new BezierPath(new[] { transform.position, transform.position + new Vector3(0, 0, 4) }); return bp; }
            set { if (bp != null) bp.Modified -= Changed; bp = value; bp.Modified += Changed; Changed(); }
        }

        /// <summary>
        /// This path does not follow the PathCreator's transform: moving or rotating the object
        /// leaves it in place, whereas the package's vertex path is carried along with the
        /// transform.
        /// </summary>
        public VertexPath path => vp ??= new VertexPath(bezierPath);

        void Changed() { vp = null; pathUpdated?.Invoke(); }
    }
}
