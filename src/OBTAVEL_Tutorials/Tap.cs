using DG.Tweening;
using UnityEngine;

namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// The finger taps at a transform's position; one tap (the tween that holds the finger there)
    /// lasts duration and counts as one loop.
    /// </summary>
    public class Tap : TutorialPrimitiveBase
    {
        private readonly Transform target;
        private Tween tween;

        public Tap(Transform target, bool unscaledTime)
        {
            this.target = target;
            this.unscaledTime = unscaledTime;
            // The finger stays on its target also while the target moves.
            onUpdateCallbacks.Add(() => finger.transform.position = target.position);
        }

        public Tap SetLoops(int cycles)
        {
            return SetLoops<Tap>(cycles);
        }

        protected override void DefineAnimation()
        {
            finger.transform.position = target.position;
            finger.SetAnimation(FingerAnimations.Tap, loop: true);
        }

        protected override void CreateTweens()
        {
            tween = finger.transform.DOMove(target.position, duration).SetAs(tParams());
        }

        public override void Kill()
        {
            FingerUtils.KillAndClear(tween);
        }

        public override void Pause()
        {
            if (tween != null)
                tween.Pause();
        }

        /// <summary>
        /// Ends the tap now and runs its completion callbacks, also when it loops forever.
        /// </summary>
        public override void Complete()
        {
            Kill();
            StartCallbacks(onCompleteCallbacks);
        }
    }
}
