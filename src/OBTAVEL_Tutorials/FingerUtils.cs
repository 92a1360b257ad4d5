using System;
using DG.Tweening;
using Spine.Unity;

namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// The finger's Spine animations; the names are the animation names.
    /// </summary>
    public enum FingerAnimations
    {
        None,
        Tap
    }

    public static class FingerUtils
    {
        /// <summary>
        /// A duration that never runs out.
        /// </summary>
        public const float INFINITY = float.MaxValue;

        /// <summary>
        /// Plays anim on track 0; a second animation, when given, follows it. loop applies to the
        /// last one.
        /// </summary>
        public static void SetSpineAnimation(SkeletonAnimation skeleton, string anim, string anim2 = "", bool loop = false)
        {
            if (string.IsNullOrEmpty(anim2))
                skeleton.AnimationState.SetAnimation(0, anim, loop);
            else
            {
                skeleton.AnimationState.SetAnimation(0, anim, false);
                skeleton.AnimationState.AddAnimation(0, anim2, loop, 0);
            }
        }

        /// <summary>
        /// A new array holding the same primitives.
        /// </summary>
        public static T[] Copy<T>(T[] array)
        {
            T[] copy = new T[array.Length];
            Array.Copy(array, copy, array.Length);
            return copy;
        }

        public static void KillAndClear(Tween tween)
        {
            if (tween != null)
                tween.Kill();
        }
    }
}
