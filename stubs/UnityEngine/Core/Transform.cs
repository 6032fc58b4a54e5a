// Stand-in for the Unity engine: Transform and RectTransform (hierarchy with real local/world math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_pos, m_scale = Vector3.one;
        internal Quaternion m_rot = Quaternion.identity;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Transform() { }

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) => EngineHost.Reparent(this, p, worldPositionStays);
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
        public void DetachChildren() { foreach (var c in m_children.ToArray()) c.SetParent(null); }
        List<Transform> Siblings => m_parent?.m_children;
        /// <summary>
        /// A root transform always reports index 0 in this stub. Unity gives its index among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            // A root transform keeps its place in this stub. Unity reorders it among the scene's
            // root objects.
            if (s == null) return;
            s.Remove(this);
            s.Insert(System.Math.Clamp(index, 0, s.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // Finds a child by path ("a/b/c"), inactive ones too; under a placeholder a missing child is made.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = t.m_children.Find(c => c.m_go.m_name == part);
                if (next == null)
                {
                    if (!t.m_go.isPlaceholder) return null;
                    next = EngineHost.NewPlaceholder(part, t);
                }
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get => m_pos; set => m_pos = value; }
        public Quaternion localRotation { get => m_rot; set => m_rot = value.normalized; }
        public Vector3 localScale { get => m_scale; set => m_scale = value; }
        public Vector3 localEulerAngles { get => m_rot.eulerAngles; set => m_rot = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_parent == null ? m_pos : m_parent.TransformPoint(m_pos);
            set => m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_rot : m_parent.rotation * m_rot;
            set => m_rot = (m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value).normalized;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_pos + m_rot * Vector3.Scale(m_scale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_rot) * (p - m_pos);
            return new Vector3(m_scale.x == 0 ? 0 : v.x / m_scale.x, m_scale.y == 0 ? 0 : v.y / m_scale.y, m_scale.z == 0 ? 0 : v.z / m_scale.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 v) => Translate(v, Space.Self);
        public void Translate(Vector3 v, Space relativeTo) => position += relativeTo == Space.Self ? TransformDirection(v) : v;
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = m_rot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = m_rot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f), sizeDelta;

        Vector2 ParentSize => m_parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
        // Where the anchors put the pivot in the parent's local space (anchoredPosition is measured from it).
        Vector2 AnchorRef
        {
            get
            {
                var a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                var pp = m_parent is RectTransform p ? p.pivot : new Vector2(0.5f, 0.5f);
                return Vector2.Scale(a - pp, ParentSize);
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)m_pos - AnchorRef;
            set { var r = AnchorRef; m_pos = new Vector3(value.x + r.x, value.y + r.y, m_pos.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, m_pos.z); }
            set { anchoredPosition = value; m_pos.z = value.z; }
        }
        public Rect rect
        {
            get
            {
                var s = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize);
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
    }
}
