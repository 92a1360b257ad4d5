/*
 * George character that sits from the start. When flagged as a bad boy, he gets a list of goods to
 * knock. CreateList draws one good, not named in taskGoodsList, from each of shelves 2, 5, 6, 8
 * and 9. Process checks only the first task on each call: within 0.5 units on X, George jumps,
 * laughs, touches the good, hops to its height and back, and drops it from the list.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using System.Collections.Generic;
using UnityEngine;

namespace Supermarket
{
    public class George : Character
    {
        /// <summary>
        /// CreateList reads this flag through PlaygroundController.Instance.george, so it must be
        /// set on that instance before the list is built.
        /// </summary>
        public bool IsBadBoy { get; set; }
        public List<GoodController> georgeTaskList = new List<GoodController>();

        private int[] georgeTaskIndex = { 2, 5, 6, 8, 9 };
        [SerializeField]
        GameObject[] skinsElementsNew;
        [SerializeField]
        GameObject body;

        /// <summary>
        /// This does not call base.Start, so the random idle offset is replaced by setting Sit.
        /// </summary>
        protected override void Start()
        {
            animator.SetBool("Sit",true);
        }

        public override void Process()
        {
            if (georgeTaskList.Count > 0)
            {
                if (georgeTaskList[0] != null)
                {
                    if (Mathf.Abs(georgeTaskList[0].transform.position.x - transform.position.x) < 0.5f)
                    {
                        Jump();
                        // Integer Random.Range(1, 5) picks clips 1 to 4.
                        AudioController.PlaySound("laught_G_" + Random.Range(1, 5).ToString(), StreamGroup.FX, 1, false);
                        georgeTaskList[0].TouchAction(Characters.George);
                        // He moves to the good's world Y over 0.4 s, then back to local Y 0 over
                        // another 0.4 s.
                        transform.DOMoveY(georgeTaskList[0].transform.position.y, 0.4f).OnComplete(() => { transform.DOLocalMoveY(0f, 0.4f); });
                        // The task is removed right away, so the same good cannot be touched again
                        // while the hop is still tweening.
                        georgeTaskList.RemoveAt(0);
                    }
                }
                else
                {
                    // Null goods are dropped without any action.
                    georgeTaskList.RemoveAt(0);
                }
            }
        }

        public override void CreateList(List<GoodController> taskGoodsList, List<ShelveController> shelves)
        {
            int index;
            
            for (int i = 0; i < georgeTaskIndex.Length; i++)
            {
                ShelveController georgeShelve = shelves[georgeTaskIndex[i]];
                bool allow;
                // This has the same precondition as Father's picks: each shelf needs a good whose
                // name is absent from taskGoodsList, or this keeps drawing.
                do
                {
                    allow = true;
                    index = Random.Range(0, georgeShelve.goodsOnShelve.Count);
                    foreach (GoodController good in taskGoodsList)
                    {
                        if (georgeShelve.goodsOnShelve[index].name == good.name)
                        {
                            allow = false;
                        }
                    }
                } while (allow == false);
                // The draw happens for every shelf, but goods are stored only when the flag is
                // set, so a good boy ends up with an empty list.
                if (PlaygroundController.Instance.george.IsBadBoy)
                    georgeTaskList.Add(georgeShelve.goodsOnShelve[index]);
            }
        }

        public void BadSkin()
        {
            // This swaps the normal body for the alternate skin objects. It does not switch them
            // back.
            foreach(GameObject ga in skinsElementsNew)
            {
                ga.SetActive(true);
            }
            body.SetActive(false);
        }

        public override void Joy()
        {
            base.Joy();
            // Joy uses the VOICE group with a pitch between 0.95 and 1.05, while Process plays the
            // same clip names on FX.
            AudioController.Play("laught_G_"+Random.Range(1,5)).Group(StreamGroup.VOICE).Pitch(Random.Range(0.95f,1.05f)).Start();
        }
        private void OnEnable()
        {
            animator.SetBool("Sit", true);
        }

        /// <summary>
        /// This returns George to local Y 0 over 0.4 s, matching the second half of the hop in
        /// Process.
        /// </summary>
        private void fl()
        {
            transform.DOLocalMoveY(0f, 0.4f);
        }

    }
}
