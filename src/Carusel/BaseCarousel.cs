/*
 * Base for each ride. Subclasses override Tap and Process for input and per-frame work and call
 * the base Active and Deactive for shared setup and teardown. Active hides the small banner,
 * creates two TimerController timers for spoken tips and the hand tip, and shows the riders.
 * Deactive clears the timers and puts every rider back under the ride, hidden.
 */
using UnityEngine;
using Carusel;
using OBTAVEL.ADS;

namespace Carusel
{
    public class BaseCarousel : MonoBehaviour
    {
        public Attraction Name = default;
        public Vector3 position = default;
        public float ortoSize = default;

        public Character[] customer = default;
    
        protected TipsController tipsController = default;
        protected SkinChanger skinChanger = default;
        protected TimerController.Timer phrasheTimer = default, handTimer = default;
        private int currPlayerTip = 0;
        
        private void Awake()
        {
            skinChanger = GetComponent<SkinChanger>();
            tipsController = new TipsController();
        }
        
        public virtual void Process()
        {

        }

        public virtual void Tap(Gesture g)
        {

        }

        public virtual void Active()
        {
            ManagerGoogle.ShowSmallBanner(false, AdPosition.TOP_RIGHT);

            // The phrase timer starts paused; subclasses unpause it when riders are playing or
            // tickets have run out.
            phrasheTimer = TimerController.AddTimer(5f, () => tipsController.PlaySoundTips());
            phrasheTimer.onPause = true;
            tipsController.SetCharacters(customer);

            handTimer = TimerController.AddTimer(5f, () => tipsController.Play());

            if (customer.Length > 0)
            {
                foreach (Character character in customer)
                {
                    character.gameObject.SetActive(true);
                }
            }
        }

        public virtual void Deactive()
        {
            TimerController.ClearTimer();
            
            if (customer.Length > 0)
            {
                foreach (Character character in customer)
                {
                    // Riders may have been parented elsewhere, such as a carousel seat, so they
                    // are moved back under this ride before being hidden.
                    character.transform.parent = transform;
                    character.gameObject.SetActive(false);
                }
            }
        }

        void OnDestroy()
        {
            TimerController.ClearTimer();
        }

        public virtual void ChangeSkin()
        {
            skinChanger.InitSkin(1);
        }
    }
}
