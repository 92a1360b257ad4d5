/*
 * Runs the train ride as a BaseCarousel. While tickets remain, tapping a character sends it to its
 * assigned train; once none remain, each tap adds force. Process spends that force moving all
 * three trains. Force decays by powerDown per second and is capped at maxSpeed. isSoundStop makes
 * the start/loop and stop sounds each play once per change. The first pushing tap starts a
 * 10-second timer that shows the exit button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Carusel.TrainGame
{
    public class TrainController : BaseCarousel
    {
        public Train[] trains;

        [SerializeField] private float _moveForce;
        [SerializeField] private float maxSpeed = 5f;
        [SerializeField] private float powerUp = 50f;
        [SerializeField] private float powerDown = 0.5f;

        private bool IsTimerStart = false;
        bool isSoundStop;
        DG.Tweening.Tween soundTwenn;

        private void Start()
        {
            _moveForce = 0;
            IsTimerStart = false;
            isSoundStop = true;
        }

        bool[] customerInPlace;

        public override void Process()
        {
            // Movement sound starts once per run: the start clip plays, and after a delay equal to
            // PlaySound's return value the looping clip begins.
            if (_moveForce > 0f)
            {
                // Exactly three trains are used; InitTrainRef must have filled trains first.
                for (int i = 0; i < 3; i++)
                {
                    trains[i].Move(_moveForce);
                }
                if (isSoundStop)
                {
                    isSoundStop = false;
                    if (OBTAVEL.Audio.AudioControllerBase.IsSoundPlaying("train_stop")) OBTAVEL.AudioController.StopSound("train_stop", OBTAVEL.StreamGroup.FX);
                    soundTwenn = DG.Tweening.DOVirtual.DelayedCall(OBTAVEL.AudioController.PlaySound("train_start", OBTAVEL.StreamGroup.FX), () =>
                    {
                        OBTAVEL.Audio.AudioControllerBase.Play("train_loop").Loop(true).Start();
                    }, false);
                }
                // E.g. force 1 with powerDown 0.5 falls to zero after two seconds without taps.
                _moveForce = Mathf.Clamp(_moveForce - Time.deltaTime * powerDown, 0, maxSpeed);
            }
            else
            {
                // If the start clip is still playing, the pending loop call is killed so the loop
                // never begins; otherwise the loop clip is stopped. Either way the stop clip plays
                // once.
                if (OBTAVEL.Audio.AudioControllerBase.IsSoundPlaying("train_start") && !isSoundStop)
                {
                    isSoundStop = true;
                    soundTwenn.Kill();
                    OBTAVEL.AudioController.StopSound("train_start", OBTAVEL.StreamGroup.FX);
                    OBTAVEL.Audio.AudioControllerBase.Play("train_stop").Start();
                } else if (!isSoundStop)
                {
                    isSoundStop = true;
                    OBTAVEL.AudioController.StopSound("train_loop", OBTAVEL.StreamGroup.FX);
                    OBTAVEL.Audio.AudioControllerBase.Play("train_stop").Start();
                }
            }
        }

        public override void Tap(Gesture g)
        {

            // Tickets decide the mode: boarding while any remain, pushing the trains once none do.
            if (ParkController.Instance.ticketCounter > 0)
            {
                if (g.pickedObject != null)
                {
                    // A picked object without TrainCharacter makes ch null and the next call
                    // throw, and the catch turns that into a log line.
                    try
                    {
                        TrainCharacter ch = g.pickedObject.GetComponent<TrainCharacter>();

                        ch.GoToTrain(GetTrainFor(ch.Name));
                        ch.isTicketUsed = true;

                        tipsController.Remove(ch.Name);

                        // Read after GoToTrain; at zero the phrase timer resumes and the hand
                        // timer pauses.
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
                // Each tap resets the phrase timer to 10 and adds powerUp times deltaTime, e.g. 50
                // at 60 fps gives about 0.83 force per tap.
                phrasheTimer.currTime = 10f;
                _moveForce = Mathf.Clamp(_moveForce + Time.deltaTime * powerUp, 0f, maxSpeed);
                // The exit timer starts once; Deactive and ChangeSkin clear the flag.
                if (!IsTimerStart)
                {
                    IsTimerStart = true;
                    TimerController.AddTimer(10f, () =>
                    {
                        ParkController.Instance.ActiveExitButton();
                    }, false);
                }
            }
        }

        public override void Active()
        {
            // The trains array is filled before the base activation runs.
            InitTrainRef();
            base.Active();
        }

        public override void Deactive()
        {
            // Zero force makes the next Process take the stopping branch.
            _moveForce = 0;
            for (int i = 0; i < 3; i++)
            {
                trains[i].StopAnimation();
            }
            IsTimerStart = false;
            for (int i = 0; i < 3; i++)
            {
                trains[i].ResetPosition();
            }
            base.Deactive();
        }

        public void InitTrainRef()
        {
            trains = GetComponentsInChildren<Train>();
        }
        /// <summary>
        /// The trains are fetched again after InitSkin, so ticketed characters are seated in the
        /// trains that are children now. Every customer is then re-enabled, boarded or not.
        /// </summary>
        public override void ChangeSkin()
        {
            base.Deactive();
            // base.Deactive cleared the exit timer too: the next spin starts it again.
            IsTimerStart = false;
            skinChanger.InitSkin(1);
            InitTrainRef();
            for (int i = 0; i < customer.Length; i++)
            {
                if(customer[i].isTicketUsed)
                {
                    TrainCharacter c = customer[i] as TrainCharacter;
                    c.SetInTrain(GetTrainFor(c.Name));
                }
                customer[i].gameObject.SetActive(true);
            }
            ParkController.TapAllow = true;
        }

        /// <summary>
        /// Each character has a fixed train index; any other name gives null.
        /// </summary>
        Train GetTrainFor(Players c)
        {
            switch (c)
            {
                case Players.Dad:
                    return trains[0];
                case Players.George:
                    return trains[1];
                case Players.Hippo:
                    return trains[2];
                default:
                    return null;
            }
        }
    }
}
