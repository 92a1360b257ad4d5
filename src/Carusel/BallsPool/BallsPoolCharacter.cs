/*
 * Moves one character inside the ball pit with a Rigidbody2D. Entering switches the body to
 * dynamic and kicks it up. Each jump adds an upward and sideways force and turns the sprite that
 * way. Leaving makes the body kinematic again and tweens it back to its start position, then
 * invokes Character.EndCarouselPlaying. The SkeletonUtility bone root is shown and the sorting
 * order raised only while in the pit, and OnDisable undoes all of it if the object is switched off
 * early.
 */
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Spine;
using Carusel;
using OBTAVEL.Audio;

namespace Carusel.BallsPool
{
    public class BallsPoolCharacter : Character
    {
        [SerializeField]
        private float force = default;
        [SerializeField, SpineAnimation()]
        private string jumpJoy = default;
        [SerializeField]
        private GameObject skeletonRoot = default;

        private Rigidbody2D rb2d;

        public int UpBoost = default;
        public int offsetBoost = default;

        /// <summary>
        /// Half of Screen.width, set in Start; Jump compares the tap's x against it to pick a side.
        /// </summary>
        float screenHalf;

        private Vector3 originLocalScale = default;
        /// <summary>
        /// inPoolOrder is used while in the pit; outPoolOrder is restored after leaving or on
        /// disable.
        /// </summary>
        private int inPoolOrder = 159;
        private int outPoolOrder = 149;
        protected override void Start()
        {
            base.Start();
            originLocalScale = transform.localScale;

            rb2d = GetComponent<Rigidbody2D>();
            // Replaces the serialized skeletonRoot with the SkeletonUtility's bone root.
            skeletonRoot = GetComponent<SkeletonUtility>().boneRoot.gameObject;
            screenHalf = Screen.width * 0.5f;
        }

        public override void Action()
        {
            JumpInPool();
        }

        public void RandomJump()
        {
            // Left or right with even odds, and the sprite faces the same side.
            Vector2 offset = UnityEngine.Random.Range(0f, 1f) < 0.5F ? Vector2.left : Vector2.right;
            // Example: UpBoost 3, offsetBoost 1, force 100 and left give (0,3)+(-1,0) = (-1,3),
            // scaled to (-100, 300).
            DoJump((Vector2.up * UpBoost + offset * offsetBoost) * force, offset == Vector2.left ? left : right);
        }

        public void Jump(Vector2 towards)
        {
            Vector2 offset;
            Vector3 scale;

            // Example: on a 1920-pixel-wide screen screenHalf is 960, so a tap at x 500 jumps left
            // and one at x 1400 jumps right.
            if (towards.x < screenHalf)
            {
                offset = Vector2.left;
                scale = left;
            }
            else
            {
                offset = Vector2.right;
                scale = right;
            }

            // Near either edge the tapped side is overridden. Beyond local x 4 the jump goes left
            // and below -4 it goes right, turning the character back toward the middle.
            if (transform.localPosition.x > 4f)
            {
                offset = Vector2.left;
                scale = left;
            }
            else if (transform.localPosition.x < -4f)
            {
                offset = Vector2.right;
                scale = right;
            }

            DoJump((Vector2.up * UpBoost + offset * offsetBoost) * force, scale);
        }

        /// <summary>
        /// The force parameter hides the serialized field; callers pass the already scaled vector.
        /// </summary>
        void DoJump(Vector2 force, Vector3 lookDir)
        {
            anim.AnimationState.SetAnimation(0, jumpJoy, false);
            anim.AnimationState.AddAnimation(0, idle, false, 0f);
            rb2d.AddForce(force);
            
            transform.localScale = lookDir;
        }

        public void JumpInPool()
        {
            JoySound();
            Character.GateTicket.Invoke();
            skeletonRoot.SetActive(true);
            // Lets physics move the body from here on; JumpOutPool makes it kinematic again.
            rb2d.isKinematic = false;

            anim.AnimationState.SetAnimation(0, jump, false);
            anim.AnimationState.AddAnimation(0, idle, false, 0f);
            // The entry kick goes left when flipX is set and right otherwise.
            rb2d.AddForce((Vector2.up * UpBoost + (flipX ? Vector2.left : Vector2.right) * offsetBoost) * force);

            _mesh.sortingOrder = inPoolOrder;
        }

        public void JumpOutPool()
        {
            ParkController.TapAllow = false;
            rb2d.isKinematic = true;
            // Clears any leftover momentum so only the tweens move the body.
            rb2d.velocity = Vector2.zero;
            skeletonRoot.SetActive(false);

            anim.AnimationState.SetAnimation(0, jump, false);
            anim.AnimationState.AddAnimation(0, move, true, 0f);

            transform.localScale = LookIn(origin);
            // First a 0.5 s move to the start height, then a 1 s straight walk to the start
            // position with a looping step sound. The sound is stopped at the end, before idle
            // resumes and EndCarouselPlaying is invoked.
            transform.DOMoveY(origin.y, 0.5f).SetEase(Ease.OutSine).OnComplete(()=>
            {
                _mesh.sortingOrder = outPoolOrder;

                AudioControllerBase.Play("step_sand").Loop(true).Start();
                
                transform.DOMove(origin, 1f).SetEase(Ease.Linear).OnComplete(()=>
                {
                    OBTAVEL.AudioController.StopSound("step_sand");
                    transform.localScale = originLocalScale;
                    anim.AnimationState.SetAnimation(0, idle, true);

                    Character.EndCarouselPlaying.Invoke();
                });
            });
        }

        private void OnDisable()
        {
            transform.position = origin;
            // Stops the walk-out tweens and their step sound, so EndCarouselPlaying is not called
            // if the ride is switched off mid-walk.
            transform.DOKill();
            OBTAVEL.AudioController.StopSound("step_sand");

            // Undoes the in-pit state, so the next entry starts kinematic, idle and with the
            // out-of-pit sorting order.
            rb2d.isKinematic = true;
            anim.AnimationState.SetAnimation(0, idle, true);
            _mesh.sortingOrder = outPoolOrder;
        }
    }
}
