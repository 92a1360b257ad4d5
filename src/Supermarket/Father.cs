/*
 * Dad character. CreateList builds a list holding one good from each of shelves 3, 7 and 12. On
 * shelves 3 and 12 it picks a random good whose name is not in taskGoodsList. On shelf 7 it picks
 * a good whose name is in that list. Say drives the Talk bool for the length of a voice clip and
 * returns that length, and Laugh adds a sound to the base trigger.
 */
using DG.Tweening;
using OBTAVEL;
using OBTAVEL.Audio;
using System.Collections.Generic;
using UnityEngine;

namespace Supermarket
{
    public class Father : Character
    {
        /// <summary>
        /// These are indices into the shelves list passed to CreateList. The middle entry, 7, uses
        /// the matching rule instead of the exclusion rule.
        /// </summary>
        private int[] dadTaskIndex = { 3, 7, 12 };
        private List<GoodController> dadTaskList = new List<GoodController>();

        public override void CreateList(List<GoodController> taskGoodsList, List<ShelveController> shelves)
        {
            int index = 0;
            for (int i = 0; i < dadTaskIndex.Length; i++)
            {
                ShelveController dadShelve = shelves[dadTaskIndex[i]].GetComponent<ShelveController>();
                if (i != 1)
                {
                    bool allow;
                    // The shelf must hold at least one good whose name is absent from
                    // taskGoodsList, or this loop keeps drawing. An empty shelf makes any index
                    // invalid.
                    do
                    {
                        allow = true;
                        index = Random.Range(0, dadShelve.goodsOnShelve.Count);
                        // Every pick, the first too, is checked against the names in taskGoodsList.
                        if (taskGoodsList.Count != 0)
                        {
                            foreach (GoodController good in taskGoodsList)
                            {
                                if (dadShelve.goodsOnShelve[index].name == good.name)
                                {
                                    allow = false;
                                }
                            }
                        }
                    } while (allow == false);
                }
                else
                {
                    // This takes the first shelf good whose name appears in taskGoodsList. Setting
                    // j to Count ends the outer loop, and break ends the inner one. For example,
                    // with shelf goods A, B, C and C in the list, index becomes 2. If nothing
                    // matches, index keeps the value drawn for shelf 3.
                    for (int j = 0; j < dadShelve.goodsOnShelve.Count; j++)
                    {
                        foreach (GoodController good in taskGoodsList)
                        {
                            if (good.name == dadShelve.goodsOnShelve[j].name)
                            {
                                index = j;
                                j = dadShelve.goodsOnShelve.Count;
                                break;
                            }
                        }
                    }

                }
                dadTaskList.Add(dadShelve.goodsOnShelve[index]);
            }
        }

        /// <summary>
        /// The delay returned by PlaySound is used both to schedule StopTalk and as the return
        /// value, so a caller that waits on it resumes when the talking stops.
        /// </summary>
        public float Say()
        {
            animator.SetBool("Talk", true);
            float delay = AudioController.PlaySound("dh-1", StreamGroup.VOICE, 1, false);
            // Invoke looks the method up by its name, so renaming StopTalk would silently stop the
            // Talk bool from being cleared.
            Invoke("StopTalk", delay);
            return delay;
        }

        public void StopTalk()
        {
            animator.SetBool("Talk", false);
        }

        public override void Laugh()
        {
            base.Laugh();
            AudioController.PlaySound("laught_papa_1", StreamGroup.FX, 1, false);
        }

        /// <summary>
        /// This drops the first task once Dad is within 3 units of it on X, or once the good is
        /// null, with at most one removal per call.
        /// </summary>
        private void UpdateDad()
        {
            if (dadTaskList.Count > 0)
            {
                if (dadTaskList[0] != null)
                {
                    if (Mathf.Abs(dadTaskList[0].transform.position.x - transform.position.x) < 3)
                    {
                        dadTaskList.RemoveAt(0);
                    }
                }
                else
                {
                    dadTaskList.RemoveAt(0);
                }
            }
        }


    }
}
