/*
 * A slide rider that refuses twice before it goes. On each of the first two starts, it plays sayNo
 * and waits for a tap, then marks the ride as ended so the next tap picks a rider again. On the
 * third start, it climbs like the base character. At the top it backs away twice, and each time it
 * needs a tap to return to the edge. After that it slides, walks off and invokes
 * EndCarouselPlaying.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using Spine.Unity;

namespace Carusel.Slide
{
    public class SlideFather : SlideCharacter
    {
        [SerializeField, SpineAnimation] private string sayNo;
        [SerializeField, SpineAnimation] private string scared;
        /// <summary>
        /// The durations are read once from the skeleton data, so the refusal can wait for exactly
        /// the length of the sayNo clip.
        /// </summary>
        private float sayNoLength;
        private float scaredLength;
        /// <summary>
        /// Counts refusals: values 0 and 1 refuse, and 2 rides. SlideCharacter.OnDisable does not
        /// reset it.
        /// </summary>
        private int noCounter;

        protected override void Start()
        {
            base.Start();
            sayNoLength = anim.skeleton.data.FindAnimation(sayNo).duration;
            scaredLength = anim.skeleton.data.FindAnimation(scared).duration;
            noCounter = 0;
        }

        protected override IEnumerator Slideroutine()
        {
            // Trace: tap 1 starts the refusal, tap 2 releases the wait below and ends it, and tap
            // 3 is handled by SlideController as a new pick. After two such rounds noCounter is 2,
            // and the next start climbs.
            if (noCounter < 2)
            {
                anim.AnimationState.SetAnimation(0, sayNo, false);
                anim.AnimationState.AddAnimation(0, idle, true, 0);

                yield return new WaitForSeconds(sayNoLength);

                isNextAllow = true;
                yield return new WaitWhile(() => !isNext);
                isNextAllow = true;
                isNext = false;
                isNext = false;
                // startPlay lets a later Action restart this coroutine. isEndSlide makes
                // SlideController route the next tap to picking a rider rather than to this one's
                // Action.
                startPlay = true;
                isEndSlide = true;
                noCounter++;
            }
            else
            {
                // Clears the isEndSlide left by a refusal, so taps during this ride reach Action
                // again.
                isEndSlide = false;
                GateTicket();
                Move();

                AudioControllerBase.Play("step_sand").Loop(true).Start();

                yield return transform.DOMove(startClimb.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();

                AudioController.StopSound("step_sand");

                anim.AnimationState.SetAnimation(0, climb, true);

                AudioControllerBase.Play("step").Loop(true).Start();

                yield return transform.DOMove(endClimb.position, 1.5f).SetEase(Ease.Linear).WaitForCompletion();

                Move();

                yield return transform.DOMove(startPoint.position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();

                AudioController.StopSound("step");
                Idle();
                isNextAllow = true;
                yield return new WaitWhile(() => !isNext);
                isNext = false;

                // Each of the two rounds plays scared, drifts 0.6 units left over the clip's
                // length and waits for a tap, then walks back to startPoint in 0.2 seconds.
                for (var i = 0; i < 2; i++)
                {
                    anim.AnimationState.SetAnimation(0, scared, false);
                    anim.AnimationState.AddAnimation(0, idle, true, 0);
                    // The tween is started but not yielded, so the tap wait begins while he is
                    // still stepping back; a tap then ends the step back.
                    transform.DOMoveX(transform.position.x - 0.6f, scaredLength).SetEase(Ease.Linear).WaitForCompletion();
                    isNextAllow = true;
                    yield return new WaitWhile(() => !isNext);
                    isNext = false;
                    // Stops the drift tween if it is still running, so it does not fight the move
                    // back to startPoint.
                    transform.DOKill();
                    Move();
                    yield return transform.DOMove(startPoint.position, 0.2f).SetEase(Ease.Linear).WaitForCompletion();
                }

                Idle();
                yield return new WaitForSeconds(0.2f);

                anim.AnimationState.SetAnimation(0, slide, false);

                AudioControllerBase.Play("slide").Start();

                yield return transform.DOPath(new[] { middlePoint.position, endPoint.position }, 2.7f, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InOutSine)
                .OnComplete(() => anim.AnimationState.SetAnimation(0, idle, true)).WaitForCompletion();

                yield return new WaitForSeconds(Joy());

                isNext = false;
                isNextAllow = false;
                startPlay = false;
                isEndSlide = true;

                Move();
                AudioControllerBase.Play("step_sand").Loop(true).Start();
                yield return transform.DOMove(end.position, 0.6f).SetEase(Ease.Linear).WaitForCompletion();

                AudioController.StopSound("step_sand");

                Idle();
                Flip();

                EndCarouselPlaying();
            }
        }
    }
}
