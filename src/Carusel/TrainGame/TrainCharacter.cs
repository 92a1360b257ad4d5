/*
 * A selectable park character that boards its assigned Train. GoToTrain turns selection off and
 * runs a coroutine: it calls GateTicket and waits the time Joy returns. It then walks one unit
 * below the seat with a looping step sound, jumps in and registers as the train's customer. Taps
 * stay blocked through ParkController.TapAllow for the whole boarding. OnDisable returns the
 * character to its origin in idle.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Carusel.TrainGame
{
    public class TrainCharacter : Character
    {
        [HideInInspector]
        public SortingLayerChangerSpine slcs;

        float jumpDuration;
        protected override void Start()
        {
            base.Start();
            SelectEnable(true);
            slcs = GetComponent<SortingLayerChangerSpine>();
            // Cached so the jump tween into the seat lasts exactly as long as the jump animation.
            jumpDuration = anim.skeleton.data.FindAnimation(jump).duration;
        }
        public override void Action()
        {
            SelectEnable(false);
        }

        /// <summary>
        /// This places the character straight into the seat with no walk or jump, for example after
        /// a skin change. Any boarding walk still running is cancelled with its tweens and step sound.
        /// </summary>
        public void SetInTrain(Train train)
        {
            StopAllCoroutines();
            transform.DOKill();
            OBTAVEL.AudioController.StopSound("step_sand", OBTAVEL.StreamGroup.FX);

            slcs.ChanageSortingLayer(SortingLayer.MIDDLE);
            train.SetCustomer(this);
            transform.parent = train.customerPlace;
            transform.localPosition = Vector3.zero;
            anim.AnimationState.SetAnimation(0, sit, true);
        }

        public void GoToTrain(Train train)
        {
            SelectEnable(false);
            StartCoroutine(GoTrainrutine(train));
        }

        IEnumerator GoTrainrutine(Train train)
        {
            ParkController.TapAllow = false;
            GateTicket();
            yield return new WaitForSeconds(Joy());

            // Reparenting first makes the local moves below relative to the seat: down one unit,
            // then up to its origin.
            transform.parent = train.customerPlace;

            Move();
            transform.localScale = right;

            OBTAVEL.Audio.AudioControllerBase.Play("step_sand").Loop(true).Start();
            yield return transform.DOLocalMove(Vector3.down, 1f).SetEase(Ease.Linear).WaitForCompletion();

            OBTAVEL.AudioController.StopSound("step_sand", OBTAVEL.StreamGroup.FX);

            transform.localScale = left;
            anim.AnimationState.SetAnimation(0, jump, false);
            // Queued behind the jump, so the sit loop follows without a gap.
            anim.AnimationState.AddAnimation(0, sit, true, 0);
            yield return transform.DOLocalMove(Vector3.zero, jumpDuration).SetEase(Ease.Flash).WaitForCompletion();

            slcs.ChanageSortingLayer(SortingLayer.MIDDLE);
            
            train.SetCustomer(this);
            // Taps come back only once the rider is seated. If the coroutine is stopped early,
            // this line never runs.
            ParkController.TapAllow = true;
        }

        /// <summary>
        /// Runs whenever the object is deactivated, so the character comes back at its origin on
        /// the upper-middle layer.
        /// </summary>
        private void OnDisable()
        {
            transform.position = origin;
            anim.AnimationState.SetAnimation(0, idle, true);
            slcs.ChanageSortingLayer(SortingLayer.UPPERMIDLE);
        }
    }
}
