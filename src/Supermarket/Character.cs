/*
 * Base class for the supermarket characters. Awake caches the Animator, and Start and OnEnable
 * begin the idle clip at a random normalized time between 0.1 and 0.9. The class also offers small
 * Animator helpers that subclasses use or override.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Supermarket
{
    public class Character : MonoBehaviour
    {
        public Animator animator;


        protected virtual void Awake()
        {
            animator = GetComponent<Animator>();
        }

        protected virtual void Start()
        {            
            animator.Play("idle", 0, Random.Range(0.1f, 0.9f));
        }

        /// <summary>
        /// Both hooks are empty here, and subclasses such as George override Process and
        /// CreateList.
        /// </summary>
        public virtual void Process() { }


        public virtual void CreateList(List<GoodController> taskGoodsList, List<ShelveController> shelves) { }

        public void Move()
        {
            animator.SetBool("Move", true);
        }
        public void Stand()
        {
            animator.SetBool("Move", false);
        }

        public void Jump()
        {
            animator.SetTrigger("Jump");
        }

        public virtual void Joy()
        {
            animator.SetTrigger("Joy");
        }

        public virtual void Laugh()
        {
            animator.SetTrigger("Laugh");
        }

        /// <summary>
        /// OnEnable runs on every activation, and before Start the first time, so a reactivated
        /// character gets a fresh random idle offset.
        /// </summary>
        private void OnEnable()
        {
            animator.Play("idle", 0, Random.Range(0.1f, 0.9f));
        }
    }
}
