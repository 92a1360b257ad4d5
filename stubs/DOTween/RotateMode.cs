// Stand-in for DOTween: RotateMode and the DORotate overload that takes it (a turn past 360 degrees).
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode
    {
        FastBeyond360
    }

    public static class RotateModeShortcuts
    {
        /// <summary>
        /// FastBeyond360 turns from the current angles straight to endValue, however far, so -360 on
        /// z makes one whole turn.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration,
                () => from = target.eulerAngles,
                e => target.rotation = Quaternion.Euler(from + (endValue - from) * e),
                () => Vector3.Distance(from, endValue));
        }
    }
}
