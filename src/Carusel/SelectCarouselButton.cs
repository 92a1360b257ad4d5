/*
 * Tweens a selection button's scale in and out. Showing plays the icon sound and pops the button
 * up, and hiding shrinks it to zero.
 */
using DG.Tweening;
using UnityEngine;

namespace Carusel
{
    public class SelectCarouselButton : MonoBehaviour
    {
        public Attraction Name;

        public void ShowBtn(bool show, float time = 0.2f)
        {
            if (show)
            {
                // Pitch is drawn between 0.95 and 1.05, so repeated shows don't sound identical.
                OBTAVEL.Audio.AudioControllerBase.Play("ikonka")
                    .Pitch(UnityEngine.Random.Range(.95f, 1.05f))
                    .Volume(.5f)
                    .Start();
                // The button pops in first, then breathes between scale 1 and 1.1 with no end.
                // Showing and hiding kill the running tweens first.
                transform.DOKill();
                transform.DOScale(1, time).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    transform.DOScale(1.1f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                });
            }
            else
            {
                transform.DOKill();
                // InBack overshoots slightly before collapsing to scale 0 over the given time, 0.2
                // seconds by default.
                transform.DOScale(0, time).SetEase(Ease.InBack);
            }
        }

        /// <summary>
        /// Starts the same endless 1 to 1.1 yoyo scale loop that ShowBtn chains after the pop.
        /// </summary>
        private void df()
        {
            transform.DOScale(1.1f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
