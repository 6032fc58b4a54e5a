// Stand-in for the Unity engine's cameras and canvases: real perspective/orthographic projection, Camera.main, screen-space canvas layout, CanvasGroup and RectTransformUtility.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        /// <summary>
        /// The full screen is used in this stub. Unity scales pixelWidth, pixelHeight and aspect by
        /// the camera's viewport rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Half the view height at distance z.
        float HalfHeight(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3(0.5f + l.x / (2 * h * aspect), 0.5f + l.y / (2 * h), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));

        // The ray through a screen point, from the near plane.
        internal void ScreenRay(Vector2 p, out Vector3 origin, out Vector3 direction)
        {
            origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            direction = orthographic ? transform.forward : (origin - transform.position).normalized;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;

        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent) if (t.GetComponents<Canvas>().Length > 0) return false;
                return true;
            }
        }

        void OnEnable() => Layout();
        void LateUpdate() => Layout();

        // A root screen-space canvas covers the screen: centred on it (overlay) or filling the camera's view at planeDistance.
        void Layout()
        {
            if (!isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            float w = Screen.width, h = Screen.height, k = 1f;
            if (cam == null)
            {
                transform.position = new Vector3(w / 2, h / 2, 0);
                transform.rotation = Quaternion.identity;
            }
            else
            {
                transform.position = cam.transform.position + cam.transform.forward * planeDistance;
                transform.rotation = cam.transform.rotation;
                k = (cam.orthographic ? 2 * cam.orthographicSize : 2 * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad)) / h;
            }
            transform.localScale = Vector3.one * (k * scaleFactor);
            if (transform is RectTransform r) r.sizeDelta = new Vector2(w / scaleFactor, h / scaleFactor);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 o = new Vector3(screenPoint.x, screenPoint.y, -100f), d = Vector3.forward, n = rect.rotation * new Vector3(0, 0, -1);
            if (cam != null) cam.ScreenRay(screenPoint, out o, out d);
            worldPoint = Vector3.zero;
            float den = Vector3.Dot(d, n), t = Mathf.Abs(den) < 1e-6f ? 0 : Vector3.Dot(rect.position - o, n) / den;
            if (t <= 0) return false;
            worldPoint = o + d * t;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 w)) return false;
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }
}
