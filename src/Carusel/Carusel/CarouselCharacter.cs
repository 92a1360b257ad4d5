/*
 * Moves a rider onto its carousel seat. Action starts a coroutine that plays joy, re-parents the
 * character under the seat Place, jumps to jumpPlace in local space, walks to the seat with a
 * looping step sound, and sits. Taps are blocked from the start of the coroutine until the
 * character sits. SetToPlace skips the walk and seats the character at once; CaruselController
 * uses it after a skin change.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Carusel;
using OBTAVEL;
using OBTAVEL.Audio;
using System;

namespace Carusel.Carusel
{
    public class CarouselCharacter : Character
    {
        [SerializeField]
        private Vector3 jumpPlace = default;
        [SerializeField]
        private float moveDelay = default;
        /// <summary>
        /// Seat transform, set by CaruselController before Action or SetToPlace.
        /// </summary>
        public Transform Place { get; set; }

        public override void Action()
        {
            StartCoroutine(GoToPlace());
        }

        public void SetToPlace()
        {
            StopAllCoroutines();
            
            transform.parent = Place;
            transform.localPosition = Vector3.zero;
            anim.AnimationState.SetAnimation(0, sit, true);
        }

        IEnumerator GoToPlace()
        {
            ParkController.TapAllow = false;
            // Disables the collider so a boarding character cannot be picked again.
            bc2d.enabled = false;

            Character.GateTicket.Invoke();

            // Waits for the length of the joy clip, which Joy returns.
            yield return new WaitForSeconds(Joy());
            transform.parent = Place;

            yield return null;

            anim.AnimationState.SetAnimation(0, jump, false);
            anim.AnimationState.AddAnimation(0, move, true, 0f);

            yield return transform.DOLocalMove(jumpPlace, 0.92f)
                .SetEase(Ease.InSine)
                .WaitForCompletion();
            
            OBTAVEL.Audio.AudioControllerBase.Play("step").Loop(true).Start();

            // moveDelay is the walk's duration from jumpPlace to the seat's origin.
            yield return transform.DOLocalMove(Vector3.zero, moveDelay)
                .SetEase(Ease.Linear)
                .WaitForCompletion();
            
            OBTAVEL.AudioController.StopSound("step", StreamGroup.FX);

            transform.localScale = left;

            anim.AnimationState.SetAnimation(0, sit, true);

            Flip();

            ParkController.TapAllow = true;
        }

        private void OnDisable()
        {
            // Puts the character back at its scene position whenever the ride is switched off; a
            // walk to the seat ends there with its tweens and step sound.
            transform.DOKill();
            OBTAVEL.AudioController.StopSound("step", StreamGroup.FX);
            transform.position = origin;
            anim.AnimationState.SetAnimation(0, idle, true);
        }
    }
}
