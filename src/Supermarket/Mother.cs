/*
 * Mother character that plays the closing ticket scene. GiveTicket starts one of two coroutines
 * that walk her to path[0], move her to the front sorting layer, and walk her on to path[1]. After
 * waiting for batya.Say to finish, she fires the GiveTicket trigger. One second later, the pause
 * canvas is hidden, the final GUI is shown, her collider is enabled, and hippo and george play
 * Joy. The win version first plays her own voice line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;
using DG.Tweening;

namespace Supermarket
{
    public class Mother : Character
    {
        private SortingLayerChanger slc;
        [SerializeField]
        private Transform[] path;
        private BoxCollider2D bc2d;
        /// <summary>
        /// This is set on the first click and never cleared, so at most one scene switch starts.
        /// </summary>
        private bool isMouseDown;

        protected override void Awake()
        {
            base.Awake();
            slc = GetComponent<SortingLayerChanger>();
            bc2d = GetComponent<BoxCollider2D>();
        }

        public void GiveTicket(bool isWin)
        {
            if(isWin)
            {
                StartCoroutine(FullGiveTicektroutine());
            } else
            {
                StartCoroutine(GiveTicektroutine());
            }
        }

        IEnumerator FullGiveTicektroutine()
        {
            yield return new WaitForSeconds(0.5f);
            animator.SetBool("Move", true);
            // WaitForCompletion makes the coroutine wait until this tween finishes before
            // continuing.
            yield return transform.DOMove(path[0].position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
            slc.ChanageSortingLayer(SortingLayer.FRONT);
            yield return transform.DOMove(path[1].position, 1f).SetEase(Ease.Linear).WaitForCompletion();
            animator.SetBool("Move", false);
            animator.SetBool("Talk", true);
            // VOICE is released before her line, and the returned clip length sets how long she
            // talks.
            AudioController.Release(StreamGroup.VOICE);
            yield return new WaitForSeconds(AudioController.PlaySound("mp_add_18", StreamGroup.VOICE, 1, false));
           
            animator.SetBool("Talk", false);
            // Say returns the length of its clip, so this waits until that speech ends.
            yield return new WaitForSeconds(PlaygroundController.Instance.batya.Say());
            animator.SetTrigger("GiveTicket");
            yield return new WaitForSeconds(1);
            PlaygroundController.Instance.pauseCanvas.gameObject.SetActive(false);
            PlaygroundController.Instance.finalGui.SetActive(true);
            // Enabling the collider lets OnMouseDown receive clicks on her from here on.
            bc2d.enabled = true;
            PlaygroundController.Instance.hippo.Joy();
            PlaygroundController.Instance.george.Joy();
        }
        /// <summary>
        /// The losing version skips her Talk animation and voice line and goes straight to the
        /// speech.
        /// </summary>
        IEnumerator GiveTicektroutine()
        {
            yield return new WaitForSeconds(0.5f);
            animator.SetBool("Move", true);
            yield return transform.DOMove(path[0].position, 0.5f).SetEase(Ease.Linear).WaitForCompletion();
            slc.ChanageSortingLayer(SortingLayer.FRONT);
            yield return transform.DOMove(path[1].position, 1f).SetEase(Ease.Linear).WaitForCompletion();
            animator.SetBool("Move", false);
   
            yield return new WaitForSeconds(PlaygroundController.Instance.batya.Say());
            animator.SetTrigger("GiveTicket");
            yield return new WaitForSeconds(1);
            PlaygroundController.Instance.pauseCanvas.gameObject.SetActive(false);
            PlaygroundController.Instance.finalGui.SetActive(true);
            bc2d.enabled = true;
            PlaygroundController.Instance.hippo.Joy();
            PlaygroundController.Instance.george.Joy();
        }        

        void OnMouseDown()
        {
            if(isMouseDown)
            {
                return;
            }
            // The flag is set before the switch, so extra clicks while the scene loads return
            // early.
            isMouseDown = true;
            SceneLoader.SwitchToScene(Scenes.Carousels);
        }
        
    }
}
