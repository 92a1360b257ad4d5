// Stand-in for DOTween: the shortcut tweens on Transform, Camera, Image and SpriteRenderer, and the by-target controls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 to)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = get(), e => set(from + (to - from) * e),
                () => Vector3.Distance(from, to));
        }

        static Tweener To(object target, float duration, Func<float> get, Action<float> set, float to)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = get(), e => set(from + (to - from) * e),
                () => Math.Abs(to - from));
        }

        /// <summary>
        /// Unlike DOTween, whose DOMove, DOMoveX, DOMoveY and DOLocalMove shortcuts take an
        /// optional snapping flag after the duration, the move shortcuts in this stub take none.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.position.x,
                x => { var p = target.position; p.x = x; target.position = p; }, endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.position.y,
                y => { var p = target.position; p.y = y; target.position = p; }, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.x,
                x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y,
                y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Each Euler angle takes the short way (at most 180 degrees) to the end value.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3), to = endValue;
            return new Tweener(target, duration,
                () =>
                {
                    from = target.eulerAngles;
                    to = new Vector3(from.x + Shortest(endValue.x - from.x), from.y + Shortest(endValue.y - from.y),
                        from.z + Shortest(endValue.z - from.z));
                },
                e => target.rotation = Quaternion.Euler(from + (to - from) * e),
                () => Vector3.Distance(from, to));
        }

        // FastBeyond360: straight from the current angles to endValue, however far (-360 on z is one whole turn).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return To(target, duration, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue);
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }

        /// <summary>
        /// DOTween's DOPath also takes an optional gizmo color after the resolution, which this
        /// stub lacks. This stub also never passes pathMode on to the tween.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return new PathTweener(target, path, duration, pathType, resolution);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return To(target, duration, () => target.orthographicSize, v => target.orthographicSize = v, endValue);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a,
                a => { var c = target.color; c.a = a; target.color = c; }, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a,
                a => { var c = target.color; c.a = a; target.color = c; }, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return To(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.ForTarget(target, t => t.Kill(complete));
        }

        public static int DOPause(this Component target)
        {
            return DOTween.ForTarget(target, t => t.Pause());
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.ForTarget(target, t => t.Play());
        }

        public static int DOTogglePause(this Component target)
        {
            return DOTween.ForTarget(target, t => t.TogglePause());
        }
    }
}
