// Stand-in for Spine Unity runtime: SkeletonAnimation (drives its AnimationState on scaled time), SkeletonUtility, [SpineAnimation].
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>
        /// Host setting: the length of every placeholder animation not named in AnimationLengths.
        /// </summary>
        public static float DefaultAnimationLength = 1f;

        /// <summary>
        /// Host setting: lengths of this skeleton's animations by name.
        /// </summary>
        public Dictionary<string, float> AnimationLengths = new Dictionary<string, float>();

        public float timeScale = 1f;

        private Spine.AnimationState animationState;
        private Skeleton skel;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new Spine.AnimationState(skeleton);
                }
                return animationState;
            }
        }

        public Spine.AnimationState state
        {
            get { return AnimationState; }
        }

        public Skeleton skeleton
        {
            get
            {
                if (skel == null)
                {
                    skel = new Skeleton { data = new SkeletonData(this) };
                }
                return skel;
            }
        }

        internal float AnimationLength(string animationName)
        {
            float length;
            if (AnimationLengths != null && AnimationLengths.TryGetValue(animationName, out length))
            {
                return length;
            }
            return DefaultAnimationLength;
        }

        private void Update()
        {
            if (animationState != null)
            {
                animationState.Update(Time.deltaTime * timeScale);
            }
        }
    }

    public class SkeletonUtility : MonoBehaviour
    {
        /// <summary>
        /// The GameObject root of the skeleton's bones (set by the scene).
        /// </summary>
        public Transform boneRoot;
    }

    /// <summary>
    /// Marks a string field as the name of an animation of the skeleton.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineAnimation : System.Attribute
    {
    }
}
