/*
 * Routes taps for the slide. While the chosen rider has not finished its ride, each tap goes to
 * its Action and sets the phrase timer back to 15 seconds. Otherwise, a tap on an object while
 * tickets remain makes that object the new rider: it starts the rider, removes it from the tips,
 * pauses the hand timer and adds a handler to EndCarouselPlaying that undoes those timer changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Carusel.Slide
{
    public class SlideController : BaseCarousel
    {
        private SlideCharacter currentCustomer;

        public override void Tap(Gesture g)
        {
            if (currentCustomer != null &&!currentCustomer.isEndSlide)
            {
                phrasheTimer.currTime = 15f;
                currentCustomer.Action();
            }
            else
                if (g.pickedObject != null && ParkController.Instance.ticketCounter > 0)
                {
                    // If the picked object has no SlideCharacter, the Action call throws and the
                    // catch only prints a message. currentCustomer is then null, so the next tap
                    // comes back to this branch.
                    try
                    {
                        currentCustomer = g.pickedObject.GetComponent<SlideCharacter>();

                        currentCustomer.Action();
                        ParkController.Instance.ActiveBackButton(false, true);
                        tipsController.Remove(currentCustomer.Name);
                        phrasheTimer.currTime = 15f;
                        handTimer.onPause = true;
                        phrasheTimer.onPause = false;
                        Character.EndCarouselPlaying += () =>
                        {
                            handTimer.onPause = false;
                            phrasheTimer.onPause = true;
                            phrasheTimer.currTime = 10f;
                        };
                    }
                    catch
                    {
                        print("Does't include 'Character' script");
                    }
                }
        }

    }
}
