/*
 * Moves a Spine-animated character along serialized waypoints with DOTween and faces it along its
 * travel direction through the sign of its x scale. In Path mode, a single looping yoyo tween
 * walks the whole path. In PointToPoint mode, a coroutine walks to the first point, then shuttles
 * between the first two points with pauses and turns. Awake records the start position and both
 * facing scales. OnEnable resets to that position and starts motion, and OnDisable kills the
 * tweens and coroutines.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Carusel
{
    public class MassovkaCharacter : MonoBehaviour
    {
        private enum WayPathType
        {
            Path,
            PointToPoint
        }

        /// <summary>
        /// Chosen in both Start and OnEnable to decide between the path tween and the coroutine.
        /// </summary>
        [SerializeField] private WayPathType pathType;
        
        /// <summary>
        /// Both modes read indices 0 and 1, and Path also reads Length-2, so at least two points
        /// are needed.
        /// </summary>
        [SerializeField] private Vector3[] waypoints;
        /// <summary>
        /// In Path mode this is one pass over the whole path; in PointToPoint it is each leg
        /// between the two points.
        /// </summary>
        [SerializeField] private float duration = 1;
        
        private bool isEnableAll;
        [SerializeField] private float delay;

        [SerializeField] private SkeletonAnimation anim;

        [SerializeField] [SpineAnimation] private string walk;
        [SerializeField] [SpineAnimation] private string stand;

        /// <summary>
        /// Captured from the scale Awake sees; Flip swaps between these two exact values.
        /// </summary>
        private Vector3 left;
        private Vector3 right;
        private Vector3 origin;
        

        private void Awake ()
        {
            anim = GetComponent<SkeletonAnimation> ();
            right = transform.localScale;
            left = new Vector3 (-transform.localScale.x,transform.localScale.y,transform.localScale.z);
            origin = transform.position;
        }

        private void Start()
        {
            // Stops the movement OnEnable already started, so it runs once, from here.
            transform.DOKill();
            StopAllCoroutines();
            transform.position = origin;
            switch(pathType){
                case WayPathType.Path:
                    Move();
                    break;
                case WayPathType.PointToPoint:
                    StartCoroutine(PointToPointroutin());
                    break;
                
            }
        }
        
        private void Move ()
        {
            var track = anim.AnimationState.SetAnimation (0, walk, true);
            // Random.Range with ints returns 0 to 9, so the walk cycle starts at one of ten
            // offsets, e.g. 3 gives 2.2 s, keeping a crowd out of step.
            track.trackTime = UnityEngine.Random.Range (0, 10) * 0.7333333f;
            

            // Yoyo with -1 loops runs back and forth forever; the delay only holds the first
            // start.
            transform.DOPath (waypoints, duration, PathType.Linear, PathMode.Full3D, 10)
                .SetEase (Ease.Linear)
                .SetLoops(-1,LoopType.Yoyo)
                .SetDelay(delay)
                .OnWaypointChange (i => 
                {
                // At index 0 it faces the next point; at index waypoints.Length it faces the
                // second-to-last point for the way back.
                if(i == 0)
                    {
                        transform.localScale = LookIn(waypoints[1]);
                    }
                    else if (i == waypoints.Length)
                    {
                        transform.localScale = LookIn(waypoints[waypoints.Length-2]);
                    }
                });
        }

        private IEnumerator PointToPointroutin()
        {
            // The first approach always takes a fixed 1.5 s, whatever the duration field says.
            transform.localScale = LookIn(waypoints[0]);
            anim.AnimationState.SetAnimation (0, walk, true);
            
            yield return transform.DOMove(waypoints[0],1.5f)
                .SetEase(Ease.Linear)
                .WaitForCompletion();

            anim.AnimationState.SetAnimation (0, stand,true);

            // Two flips around a pause make it glance back while standing and end with its
            // original facing.
            Flip();

            yield return new WaitForSeconds(1);

            Flip();

            yield return new WaitForSeconds(0.5f);
            
            // Never exits on its own; only StopAllCoroutines in Start or OnDisable ends it.
            while (true)
            {
                transform.localScale = LookIn(waypoints[1]);
                anim.AnimationState.SetAnimation (0, walk, true);
                
                yield return transform.DOMove(waypoints[1],duration)
                    .SetEase(Ease.Linear)
                    .WaitForCompletion();

                anim.AnimationState.SetAnimation (0, stand,true);
                yield return new WaitForSeconds(1.2f);

                // This turn is only visual, since LookIn resets the facing before the next walk.
                Flip();

                yield return new WaitForSeconds(0.75f);
                
                transform.localScale = LookIn(waypoints[0]);
                anim.AnimationState.SetAnimation (0, walk, true);
                
                yield return transform.DOMove(waypoints[0],duration)
                    .SetEase(Ease.Linear)
                    .WaitForCompletion();
                
                anim.AnimationState.SetAnimation (0, stand,true);
                yield return new WaitForSeconds(1);

                Flip();
                
                yield return new WaitForSeconds(2);

                Flip();

                yield return new WaitForSeconds(1.2f);
            }
        }

        private void OnEnable()
        {
            transform.position = origin;
            if(pathType == WayPathType.PointToPoint)
                StartCoroutine(PointToPointroutin());
            else if(pathType == WayPathType.Path)
                Move();
        }

        private void OnDisable()
        {
            // Killing the tweens and coroutine here lets the next OnEnable start cleanly from
            // origin.
            transform.DOKill();
            StopAllCoroutines();
        }

        private Vector3 LookIn(Vector3 lookIn)
        {
            // Only the x sign matters; Mathf.Sign returns 1 for zero, so a point directly above or
            // below faces right.
            var lookInDir = (lookIn - transform.position);
            return new Vector3(Mathf.Abs(transform.localScale.x) * Mathf.Sign(lookInDir.x), transform.localScale.y,
                transform.localScale.z);
        }

        public void Flip()
        {
            // A zero x scale falls to the else branch and becomes the right scale.
            if(transform.localScale.x>0)
            {
                transform.localScale = left;
            }
            else
            {
                transform.localScale = right;
            }
        }
    }
}
