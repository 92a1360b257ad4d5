/*
 * Runs the ball-pit ride. A tap on a character while a ticket is left puts that rider in the pit
 * and starts a countdown. Later taps make the rider jump, and when the countdown finishes the
 * rider goes back out. Active subscribes EndTime to the static TimerController.OnFinishTimer and
 * Deactive removes it. The hand-hint and phrase timers from BaseCarousel are swapped on entry and
 * swapped back when the ride ends.
 */
using DG.Tweening;
using OBTAVEL.ADS;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using System;
using Carusel;
using Carusel.BallsPool;
using AnimationState = Spine.AnimationState;
using OBTAVEL.Audio;
using OBTAVEL;

namespace Carusel.BallsPool
{
    public class BallsPool : BaseCarousel
    {
        [SerializeField]
        private float force = default;
        [SerializeField]
        private TimerController timer = default;
        [SerializeField]
        private Button pollBackBtn = default;

        public int UpBoost = default;
        public int offsetBoost = default;

        private BallsPoolCharacter currentCustomer = default;

        public float time = 20;

        /// <summary>
        /// Time.time must pass this value before a jump tap is taken. Each accepted jump sets it
        /// one second ahead, so jumps come at most once a second.
        /// </summary>
        private float delayTime = 2f;

        public override void Tap(Gesture g)
        {
            // A new rider is taken only while the pit is empty and a ticket is left; every other
            // tap goes to the current rider, if there is one.
            if (currentCustomer == null && ParkController.Instance.ticketCounter > 0)
            {
                if (g.pickedObject != null)
                {
                    try
                    {
                        // The try covers a picked object without a BallsPoolCharacter; the catch
                        // only prints a message.
                        currentCustomer = g.pickedObject.GetComponent<BallsPoolCharacter>();
                        currentCustomer.Action();

                        timer.StartTimer(time);
                        pollBackBtn.gameObject.SetActive(true);

                        ParkController.Instance.ShowTicket(false);
                        ParkController.Instance.ActiveBackButton(false, true);

                        // While a rider is in the pit the hand hint pauses and the phrase timer
                        // runs, with both set to 5.
                        handTimer.onPause = true;
                        phrasheTimer.onPause = false;

                        handTimer.currTime = 5f;
                        phrasheTimer.currTime = 5f;
                    }
                    catch
                    {
                        print("Does't include 'Character' script");
                    }
                }

            }
            else if (currentCustomer != null)
            {
                if (Time.time > delayTime)
                {
                    if (g.pickedObject != null)
                    {
                        currentCustomer.RandomJump();                    
                        currentCustomer.JoySound();
                    }
                    else
                    {
                        // A tap on empty space jumps toward the side of the screen that was
                        // tapped.
                        currentCustomer.Jump(g.position);
                        currentCustomer.JoySound();
                    }

                    // Each accepted jump sets the phrase timer back to 10.
                    phrasheTimer.currTime = 10f;
                    delayTime = Time.time + 1;
                }
            }

        }

        public override void Active()
        {
            pollBackBtn.gameObject.SetActive(false);
            timer.ActiveVisibleTimer(true);
            // Removed again in Deactive, so EndTime is called only while this ride is active.
            TimerController.OnFinishTimer += EndTime;
            base.Active();
        }

        public override void Deactive()
        {
            currentCustomer = null;
            timer.ActiveVisibleTimer(false);
            TimerController.OnFinishTimer -= EndTime;
            pollBackBtn.gameObject.SetActive(false);
            base.Deactive();
        }

        /// <summary>
        /// Called when the countdown finishes. It hides the pull-back button, resets and re-arms
        /// the ticket display, swaps the hint timers back and walks the rider out. Clearing
        /// currentCustomer last lets the next tap pick a new rider.
        /// </summary>
        public void EndTime()
        {
            pollBackBtn.gameObject.SetActive(false);
            timer.ResetTimer();
            ParkController.Instance.ShowTicket(true);
            handTimer.onPause = false;
            phrasheTimer.onPause = true;
            currentCustomer.JumpOutPool();
            currentCustomer = null;
        } 
    }

}
