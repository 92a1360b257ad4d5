using DG.Tweening;
using UnityEngine;

namespace OBTAVEL
{
    /// <summary>
    /// A panel that pops in and out by scale. The tween ignores the time scale, so the panel also
    /// opens while the game is paused; the panel is active only while shown.
    /// </summary>
    public class DialoguePanel : MonoBehaviour
    {
        private const float tweenTime = 0.3f;

        protected virtual void ShowPannel(bool show, bool use_tween = true)
        {
            transform.DOKill();
            if (show)
            {
                gameObject.SetActive(true);
                if (use_tween)
                {
                    transform.localScale = Vector3.zero;
                    transform.DOScale(1, tweenTime).SetEase(Ease.OutBack).SetUpdate(true);
                }
                else
                    transform.localScale = Vector3.one;
            }
            else if (use_tween)
                transform.DOScale(0, tweenTime).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() => gameObject.SetActive(false));
            else
                gameObject.SetActive(false);
        }
    }
}
