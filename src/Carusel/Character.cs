/*
 * Shared base for the park riders. Awake caches the collider, renderer and Spine SkeletonAnimation
 * and records the facing scales and start position. The animation helpers play a clip once and
 * queue idle after it. Subclasses override Action for their ride-specific entry and invoke the
 * static GateTicket and EndCarouselPlaying actions when a ride starts and ends. JoySound picks a
 * laugh by Name and skips it while that same clip is already playing in the voice group.
 */
using System;
using OBTAVEL;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace Carusel
{
    public class Character : MonoBehaviour
    {
        /// <summary>
        /// Static and shared by all characters; Invoke throws NullReferenceException while no
        /// handler is attached.
        /// </summary>
        public static Action GateTicket, EndCarouselPlaying;
        
        [SerializeField]
        protected SkeletonAnimation anim = default;
        public Players Name = default;

        [SerializeField, SpineAnimation()]
        protected string idle = default;
        [SerializeField, SpineAnimation()]
        protected string move = default;
        [SerializeField, SpineAnimation()]
        protected string joy = default;
        [SerializeField, SpineAnimation()]
        protected string jump = default;
        [SerializeField, SpineAnimation()]
        protected string sit = default;

        public bool flipX = default;
        [HideInInspector] public bool isTicketUsed = default;
        [HideInInspector] public Vector3 left = default;
        [HideInInspector] public Vector3 right = default;

        protected MeshRenderer _mesh = default;
        protected BoxCollider2D bc2d = default;

        protected Vector3 origin = default;

        private float joyDelay = 0;
        string joySound = default;
        
        private void Awake()
        {
            bc2d = GetComponent<BoxCollider2D>();
            _mesh = GetComponent<MeshRenderer>();

            anim = GetComponent<SkeletonAnimation>();
            // Both come from the scale at Awake: right is that scale and left mirrors it on x.
            right = transform.localScale;
            left = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            
            // World position at Awake; subclasses return the character here when it leaves or is
            // disabled.
            origin = transform.position;

            isTicketUsed = false;
        }

        protected virtual void Start()
        {
            // Length of the joy clip in seconds, returned by Joy so callers can wait it out.
            joyDelay = anim.skeleton.data.FindAnimation(joy).duration;

            if (bc2d != null)
            {
                bc2d.enabled = true;
            }
            // flipX characters start facing left.
            if (flipX)
                transform.localScale = left;
        }

        public void Idle()
        {
            anim.AnimationState.SetAnimation(0, idle, true);
        }

        public void Move()
        {
            // Starts the looped walk at a random offset of 0 to 9 steps of 0.0733 s (up to 0.66
            // s), so characters started together are out of step.
            anim.AnimationState.SetAnimation(0, move, true).trackTime = UnityEngine.Random.Range(0, 10) * 0.07333333f;
        }

        public void Sit()
        {
            anim.AnimationState.SetAnimation(0, sit, true);
            
        }

        public float Joy()
        {
            JoySound();
            anim.AnimationState.SetAnimation(0, joy, false);
            // Idle is queued to follow the joy clip once it ends.
            anim.AnimationState.AddAnimation(0, idle, true, 0f);
            return joyDelay;
        }

        public void TouchMe()
        {
            JoySound();
            anim.AnimationState.SetAnimation(0, "ya_ya", false);
            anim.AnimationState.AddAnimation(0, idle, true, 0f);
        }

        public void JoySound()
        {
            // Example: George gets laught_G_1 to laught_G_4, because the int Range excludes 5.
            // Hippo gets laught_Hippo_1 or _2, Dad always gets laught_papa_1, and any other name
            // gets an empty string.
            joySound = String.Empty;
            switch (Name)
            {
                case Players.Dad:
                    joySound = "laught_papa_1";
                    break;
                case Players.George:
                    joySound = "laught_G_" + UnityEngine.Random.Range(1, 5);
                    break;
                case Players.Hippo:
                    joySound = "laught_Hippo_" + UnityEngine.Random.Range(1, 3);
                    break;
                default:
                    joySound = String.Empty;
                    break;
            }

            // Skipped only when that exact clip is already playing in VOICE, so a different laugh
            // can still overlap.
            if (!OBTAVEL.AudioController.IsSoundPlaying(joySound, OBTAVEL.StreamGroup.VOICE))
            {
                OBTAVEL.Audio.AudioControllerBase.Play(joySound).Group(OBTAVEL.StreamGroup.VOICE).Pitch(UnityEngine.Random.Range(0.95f,1.05f)).Start();
            }
        }

        public void Talk()
        {
            anim.AnimationState.SetAnimation(0, "boltaet", true);
        }
        
        public void Flip()
        {
            // Positive x is read as facing right, which matches right only when the Awake scale
            // had a positive x.
            if (transform.localScale.x > 0f)
            {
                transform.localScale = left;
            }
            else
            {
                transform.localScale = right;
            }
        }

        public virtual void Action()
        {

        }
        
        public void SelectEnable(bool isEnable)
        {
            bc2d.enabled = isEnable;
        }

        /// <summary>
        /// Keeps the size and sets the sign of x toward the target. Example: a target at x 0 with
        /// the character at x 3 gives dir.x -3, so scale x becomes -|x|. A target straight above
        /// gives Mathf.Sign(0) = 1.
        /// </summary>
        public Vector3 LookIn(Vector3 lookIn)
        {
            Vector3 dir = lookIn - transform.position;
            return new Vector3(Mathf.Abs(transform.localScale.x) * Mathf.Sign(dir.x), transform.localScale.y, transform.localScale.z);
        }
    }
}
