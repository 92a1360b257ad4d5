/*
 * Drives one character through a slide ride in response to taps. The first accepted Action starts
 * a coroutine that walks to the ladder, climbs, waits at the top for another tap, slides down a
 * curved path, walks off and then invokes EndCarouselPlaying. Taps and the coroutine talk through
 * flags: isNextAllow says whether a tap counts, isNext records a tap the coroutine is waiting for,
 * startPlay marks that no ride has begun, and isEndSlide marks a finished ride. OnDisable puts the
 * position and flags back to their starting values so the ride can run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using Spine.Unity;

namespace Carusel.Slide
{
    public class SlideCharacter : Character
    {
        [SerializeField, SpineAnimation]                       protected string climb;
        [SerializeField, SpineAnimation]                       protected string slide;
        public Transform startClimb, endClimb, startPoint, middlePoint, endPoint;
        public bool isNext, isNextAllow, startPlay;
               [HideInInspector] public bool isBusy, isEndSlide;
        [SerializeField] protected Transform end;

        protected override void Start()
        {
            base.Start();
            isNextAllow = true;
            isNext = false;
            startPlay = true;
            isEndSlide = false;
            anim.AnimationState.SetAnimation(0, idle, true);
        }

        /// <summary>
        /// With the starting flags (isNextAllow and startPlay both true), a tap starts the
        /// coroutine and closes the gate. Later taps only count while the coroutine has reopened
        /// isNextAllow, and they set isNext to release its wait. Any tap while isNextAllow is false
        /// is ignored.
        /// </summary>
        public override void Action()
        {
            if (isNextAllow && startPlay)
            {
                StartCoroutine(Slideroutine());
                startPlay = false;
                isNext = false;
                isNextAllow = false;
            }
            else if (isNextAllow)
            {
                isNextAllow = false;
                isNext = true;
            }

        }

        protected virtual IEnumerator Slideroutine()
        {
            GateTicket();
            yield return new WaitForSeconds(Joy());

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

            anim.AnimationState.SetAnimation(0, idle, true);

            // Opening the gate here means the next Action sets isNext, and the character waits at
            // the top of the slide until that happens.
            isNextAllow = true;
            yield return new WaitWhile(() => !isNext);
            isNext = false;

            if (Name == Players.Mia)
                AudioControllerBase.Play("wow1").Start();
            else
                JoySound();
            anim.AnimationState.SetAnimation(0, slide, false);

            AudioControllerBase.Play("slide").Start();

            yield return transform.DOPath(new[] { middlePoint.position, endPoint.position }, 2.7f, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InOutSine)
            .OnComplete(() => anim.AnimationState.SetAnimation(0, idle, true)).WaitForCompletion();

            ParkController.TapAllow = false;

            yield return new WaitForSeconds(Joy());

            // All gates are closed so that taps during the walk-off do nothing. isEndSlide tells
            // SlideController to treat the next tap as choosing a new rider instead of calling
            // Action on this one.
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

        /// <summary>
        /// Returns to the position saved in origin and restores the Start flags, so the ride can
        /// start over on the next tap.
        /// </summary>
        private void OnDisable()
        {
            transform.position = origin;
            isNextAllow = true;
            isNext = false;
            startPlay = true;
            isEndSlide = false;
            anim.AnimationState.SetAnimation(0, idle, true);
        }
    }
}
