/*
 * Runs the carousel ride. While tickets are left, a tap on a character seats it on the seat that
 * matches its Name. Once tickets run out, each tap adds speed to the carousel Animator, and
 * Process lets the speed decay every frame. The first spin starts the ride music and a 10-second
 * timer that shows the exit button. ChangeSkin rebuilds the ride with a new skin and seats again
 * each rider that has used a ticket.
 */
using UnityEngine;
using Carusel;
using OBTAVEL;
using OBTAVEL.ADS;
using System;

namespace Carusel.Carusel
{
    public class CaruselController : BaseCarousel
    {
        [SerializeField]
        private Animator carusel = default;

        /// <summary>
        /// Current value of the Animator's CaruselSpeed float, kept between 0 and maxSpeed.
        /// </summary>
        private float speed = 0;

        /// <summary>
        /// Example: at 60 fps a tap adds 50 × 0.0167 ≈ 0.83, so two taps reach the 1.25 cap.
        /// Without taps the speed falls by 0.5 per second, taking 2.5 s from the cap to 0.
        /// </summary>
        private float powerUp = 50f;
        private float powerDown = 0.5f;
        private float maxSpeed = 1.25f;

        private string caruselSpeed = "CaruselSpeed";

        private bool IsTimerStart;

        private CarouselHelper carouselHelper;

        /// <summary>
        /// True until the first frame with speed above 0, so the ride music is started once.
        /// </summary>
        private bool isSoundStop;

        void Start()
        {
            carouselHelper = GetComponentInChildren<CarouselHelper>();
            carusel = carouselHelper._animator;
            speed = 0f;
            IsTimerStart = false;
            isSoundStop = true;
        }

        public override void Process()
        {
            if (speed > 0)
            {
                speed = Mathf.Clamp(speed - Time.deltaTime * powerDown, 0f, maxSpeed);
                carusel.SetFloat(caruselSpeed, speed);
                if (isSoundStop)
                {
                    isSoundStop = false;
                    AudioController.Release(StreamGroup.MUSIC);
                    OBTAVEL.Audio.AudioControllerBase.Play("au_music").Loop(true).Start();
                }
            }
        }

        public override void Tap(Gesture g)
        {
            if (ParkController.Instance.ticketCounter > 0)
            {
                if (g.pickedObject != null)
                {
                    try
                    {
                        CarouselCharacter c = g.pickedObject.GetComponent<CarouselCharacter>();
                        // GetPlace gives null for any Name other than Dad, George or Hippo.
                        c.Place = GetPlace(c.Name);
                        c.isTicketUsed = true;
                        c.Action();

                        // This rider's tip stops once it has boarded.
                        tipsController.Remove(c.Name);

                        // Read right after Action, which has already run the coroutine up to its
                        // first wait, including the GateTicket call.
                        if (ParkController.Instance.ticketCounter <= 0)
                        {
                            phrasheTimer.onPause = false;
                            handTimer.onPause = true;
                        }

                        ParkController.Instance.ActiveBackButton(false, true);
                    }
                    catch
                    {
                        print("Does't include 'Character' script");
                    }
                }
            }
            else
            {
                phrasheTimer.currTime = 10f;

                speed = Mathf.Clamp(speed + Time.deltaTime * powerUp, 0f, maxSpeed);
                carusel.SetFloat(caruselSpeed, speed);

                // The exit timer starts once per ride; ChangeSkin clears the flag.
                if (!IsTimerStart)
                {
                    IsTimerStart = true;

                    TimerController.AddTimer(10, () => ParkController.Instance.ActiveExitButton(), false);
                }
            }
        }

        public override void Deactive()
        {
            AudioController.Release(StreamGroup.FX);

            carusel.SetFloat(caruselSpeed, 0);
            
            base.Deactive();
            
            OBTAVEL.Audio.AudioControllerBase.PlayMusic("Loop4song", 0.7f);
        }
        
        public override void ChangeSkin()
        {
            // Only the base teardown runs here, so the Animator speed and sound changes in this
            // class's Deactive are left alone.
            base.Deactive();
            // base.Deactive cleared the exit timer too: the next spin starts it again.
            IsTimerStart = false;
            
            skinChanger.InitSkin(1);
            
            // Looked up again after InitSkin, so the seats and Animator come from the helper
            // present now.
            carouselHelper = GetComponentInChildren<CarouselHelper>();
            carusel = carouselHelper._animator;
            
            for (int i = 0; i < customer.Length; i++)
            {
                // Riders that already boarded are put straight on their new seat. All riders are
                // shown again because base Deactive hid them.
                if (customer[i].isTicketUsed)
                {
                    CarouselCharacter character = customer[i] as CarouselCharacter;
                    character.Place = GetPlace(character.Name);
                    character.SetToPlace();
                }

                customer[i].gameObject.SetActive(true);
            }

            ParkController.TapAllow = true;
        }

        /// <summary>
        /// Fixed seat indices: George 0, Hippo 1, Dad 2.
        /// </summary>
        private Transform GetPlace(Players c)
        {
            switch (c)
            {
                case Players.Dad:
                    return carouselHelper.customerPlace[2];
                case Players.George:
                    return carouselHelper.customerPlace[0];
                case Players.Hippo:
                    return carouselHelper.customerPlace[1];
                default:
                    return null;
            }
        }
    }
}
