/*
 * A tutorial finger. Ocupy marks it taken, and Release frees and hides it. Hide and Show only
 * toggle the object and leave availability unchanged. Pause and Resume freeze the Spine animation
 * through its time scale. SetAnimation passes one animation, or two when a second is given, to
 * FingerUtils.
 */
using UnityEngine;

namespace OBTAVEL_Tutorials
{
    public class Finger : MonoBehaviour
    {
        [SerializeField]
        private Spine.Unity.SkeletonAnimation skeleton;

        private bool avaliable = true;

        public bool isAvaliable { get { return avaliable; } }

        public void Pause()
        {
            skeleton.timeScale = 0;
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Resume()
        {
            skeleton.timeScale = 1;
        }

        public void Release()
        {
            avaliable = true;
            gameObject.SetActive(false);
        }

        public void Ocupy()
        {
            avaliable = false;
        }

        public void SetAnimation(FingerAnimations anim, FingerAnimations anim2 = FingerAnimations.None, bool loop = false)
        {
            // None becomes an empty second name.
            FingerUtils.SetSpineAnimation(skeleton, anim.ToString(), 
                anim2 != FingerAnimations.None ? anim2.ToString() : string.Empty,
                loop:loop);
        }
        public void SetAnimation(string anim, string anim2 = "", bool loop = false){
            FingerUtils.SetSpineAnimation(skeleton, anim, anim2, loop: loop);
        }
    }
}
