// Stand-in for DOTween's DO* shortcut extensions (Transform, RectTransform, Graphic, Image): each tweens one stored value linearly.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Every tween here moves linearly from start to end; in DOTween the default ease is
        /// OutQuad, and SetEase can change it.
        /// </summary>
        static float F(float a, float b, float p) => a + (b - a) * p;
        static Vector2 V2(Vector2 a, Vector2 b, float p) => a + (b - a) * p;
        static Vector3 V3(Vector3 a, Vector3 b, float p) => a + (b - a) * p;

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.position, v => t.position = v, end, duration, V3);
        /// <summary>
        /// snapping is ignored by every shortcut in this stub; in DOTween, true rounds the tweened
        /// values to whole numbers.
        /// </summary>
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.position.y, v => { var p = t.position; p.y = v; t.position = p; }, end, duration, F);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.localPosition, v => t.localPosition = v, end, duration, V3);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, end, duration, F);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, end, duration, F);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Tweener.To(t, () => t.localScale, v => t.localScale = v, end, duration, V3);
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        // World rotation to end (Fast: the shorter way round each axis; FastBeyond360: the full given turn).
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.eulerAngles, q => t.rotation = q, end, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.localRotation.eulerAngles, q => t.localRotation = q, end, duration, mode);

        static Tweener Rotate(Transform t, Func<Vector3> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode)
        {
            Vector3 start = default, delta = default;
            return new Tweener(t, duration, () =>
            {
                start = get();
                delta = mode == RotateMode.LocalAxisAdd ? end : end - start;
                if (mode == RotateMode.Fast) delta = new Vector3(Short(delta.x), Short(delta.y), Short(delta.z));
            }, p => set(Quaternion.Euler(start + delta * p)));
        }
        static float Short(float d) { d %= 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

        // Shakes the local rotation around its start and settles back on it.
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is not used here; in DOTween it sets how far (0 to 1) the shake swings
            // back past the start rotation.
            Quaternion start = default;
            return new Tweener(t, duration, () => start = t.localRotation,
                p => t.localRotation = p >= 1 ? start : start * Quaternion.Euler(punch * (MathF.Sin(p * vibrato * MathF.PI) * (1 - p))));
        }

        // Moves the local position from where it is through each point in turn, equal time per segment.
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Vector3 start = default;
            return new Tweener(t, duration, () => start = t.localPosition, p =>
            {
                if (path.Length == 0) return;
                float s = p * path.Length;
                int i = Math.Min((int)s, path.Length - 1);
                t.localPosition = p >= 1 ? path[path.Length - 1] : V3(i == 0 ? start : path[i - 1], path[i], s - i);
            });
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, V2);
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), end, duration, F);
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration, F);
        public static Tweener DOAnchorPos3D(this RectTransform t, Vector3 end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.anchoredPosition3D, v => t.anchoredPosition3D = v, end, duration, V3);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration, bool snapping = false) =>
            Tweener.To(t, () => t.sizeDelta, v => t.sizeDelta = v, end, duration, V2);

        // Graphic (Image, Text) and Image
        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            Tweener.To(g, () => g.color, v => g.color = v, end, duration, Color.Lerp);
        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            Tweener.To(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, end, duration, F);
        public static Tweener DOFillAmount(this Image i, float end, float duration) =>
            Tweener.To(i, () => i.fillAmount, v => i.fillAmount = v, end, duration, F);

        // Kills the tweens whose target is this component.
        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);
    }
}
