// Stand-in for DOTween's shortcut extensions and its UI and Sprite modules (DG.Tweening).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static float F(float a, float b, float t) => a + (b - a) * t;
        internal static Vector3 V(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        static float Da(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;

        /// <summary>
        /// snapping is ignored here and in every other shortcut that takes it; DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => new Tw<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, V);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => new Tw<float>(target, () => target.position.x, v => { var p = target.position; p.x = v; target.position = p; }, endValue, duration, F);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => new Tw<float>(target, () => target.position.y, v => { var p = target.position; p.y = v; target.position = p; }, endValue, duration, F);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => new Tw<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, V);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => new Tw<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, V);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Shakes the scale by punch, vibrato times, fading out and ending on the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => new Tw<Vector3>(target, () => target.localScale, v => target.localScale = v, punch, duration, (a, p, t) =>
            {
                float s = MathF.Sin(t * vibrato * MathF.PI) * (1 - t);
                return a + p * (s < 0 ? s * elasticity : s);
            });

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast)
                return new Tw<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                    (a, b, t) => new Vector3(a.x + Da(a.x, b.x) * t, a.y + Da(a.y, b.y) * t, a.z + Da(a.z, b.z) * t));
            Quaternion q0 = Quaternion.identity;
            return new Tw<Vector3>(target, () => { q0 = target.localRotation; return Vector3.zero; },
                v => target.localRotation = q0 * Quaternion.Euler(v.x, v.y, v.z), endValue, duration, V);
        }

        /// <summary>
        /// pathMode and gizmoColor are ignored in this stub; DOTween uses pathMode to orient the
        /// target when a look-at is set.
        /// </summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => new PathTw(target, path, duration, true, pathType, resolution);

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
            => new Tw<float>(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration, F);

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
            => new Tw<float>(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, F);

        public static int DOKill(this Component target, bool complete = false) => TweenDriver.Kill(target, complete);
    }

    public static class DOTweenModuleUI
    {
        static Vector2 V2(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => new Tw<float>(target, () => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue, duration, ShortcutExtensions.F);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => new Tw<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, V2);

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => new Tw<float>(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, ShortcutExtensions.F);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => new Tw<float>(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, ShortcutExtensions.F);

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
            => new Tw<float>(target, () => target.value, v => target.value = v, endValue, duration, ShortcutExtensions.F);

        // Types endValue out over the duration.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
            => new Tw<string>(target, () => target.text, v => target.text = v, endValue, duration,
                (a, b, t) => b.Substring(0, (int)Math.Round(b.Length * t)));
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => new Tw<float>(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, ShortcutExtensions.F);
    }
}
