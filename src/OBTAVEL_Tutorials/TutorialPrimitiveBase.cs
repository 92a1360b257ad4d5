/*
 * Base for one animated finger gesture. It stores tween settings and callback lists set through
 * chained generic setters. Play shows the finger, then calls DefineAnimation and CreateTweens,
 * which subclasses override. tParams bundles the stored settings with handlers that run each list
 * in order. Settings are read when tParams is called, so setters must run before a Play to affect
 * it. Kill, Pause and Complete are left to subclasses.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace OBTAVEL_Tutorials
{
    public abstract class TutorialPrimitiveBase
    {
        protected int loops = 1;
        protected float duration = 1;
        protected Ease ease = Ease.Linear;
        /// <summary>
        /// Defaults to LoopType.Restart, the enum's first value.
        /// </summary>
        protected LoopType loopType;
        protected float delay;
        protected bool speedBased;
        protected bool unscaledTime;
        protected Finger finger;

        public abstract void Kill();
        public abstract void Pause();
        public abstract void Complete();

        /// <summary>
        /// Callbacks run in the order added, and one added twice runs twice.
        /// </summary>
        protected List<TweenCallback> onStartCallbacks = new List<TweenCallback>();
        protected List<TweenCallback> onCompleteCallbacks = new List<TweenCallback>();
        protected List<TweenCallback> onStepCompleteCallbacks = new List<TweenCallback>();
        protected List<TweenCallback> onPauseCallbacks = new List<TweenCallback>();
        protected List<TweenCallback> onUpdateCallbacks = new List<TweenCallback>();
        protected List<TweenCallback> onWaypointChangeCallbacks = new List<TweenCallback>();

        public void SetFinger(Finger finger)
        {
            this.finger = finger;
        }

        protected TweenParams tParams()
        {
            // A fresh TweenParams on each call. Its handlers read the lists themselves, not
            // copies, so callbacks added after a tween is built still run.
            return new TweenParams()
                .OnStart(() => {
                    StartCallbacks(onStartCallbacks);
                })
                .OnUpdate(() => {
                    StartCallbacks(onUpdateCallbacks);
                })
                .OnStepComplete(() =>
                {
                    StartCallbacks(onStepCompleteCallbacks);
                })
                .OnWaypointChange((int a) =>
                {
                    StartCallbacks(onWaypointChangeCallbacks);
                })
                .OnComplete(() =>
                {
                    StartCallbacks(onCompleteCallbacks);
                })
                .SetLoops(loops, loopType)
                .SetEase(ease)
                .SetUpdate(unscaledTime)
                .SetDelay(delay)
                .SetSpeedBased(speedBased);
        }
        protected virtual void DefineAnimation() { }
        protected virtual void CreateTweens() { }

        public void Play()
        {
            // The finger is shown before the subclass builds its tweens.
            finger.Show();
            DefineAnimation();
            CreateTweens();
        }

        protected void StartCallbacks(List<TweenCallback> callbacksList)
        {
            foreach(TweenCallback callback in callbacksList)
            {
                callback();
            }
        }

        public T OnStart<T>(TweenCallback callback) where T : TutorialPrimitiveBase
        {
            onStartCallbacks.Add(callback);
            // as T gives null when this object isn't a T, so chained calls need the primitive's
            // own type or a base of it.
            return this as T;
        }
        public T OnComplete<T>(TweenCallback callback) where T : TutorialPrimitiveBase
        {
            onCompleteCallbacks.Add(callback);
            return this as T;
        }
        public T OnPause<T>(TweenCallback callback) where T : TutorialPrimitiveBase
        {
            onPauseCallbacks.Add(callback);
            return this as T;
        }
        public T OnStepComplete<T>(TweenCallback callback) where T : TutorialPrimitiveBase
        {
            onStepCompleteCallbacks.Add(callback);
            return this as T;
        }
        public T SetDelay<T>(float delay) where T : TutorialPrimitiveBase
        {
            this.delay = delay;
            return this as T;
        }
        public T OnUpdate<T>(TweenCallback callback) where T : TutorialPrimitiveBase
        {
            onUpdateCallbacks.Add(callback);
            return this as T;
        }
        public T OnWayPointChange<T>(TweenCallback callback) where T : TutorialPrimitiveBase
        {
            onWaypointChangeCallbacks.Add(callback);
            return this as T;
        }
        
        /// <summary>
        /// Count and type go straight into tParams, e.g. SetLoops(2, LoopType.Yoyo) plays forward
        /// then back once; in DOTween -1 means endless.
        /// </summary>
        public T SetLoops<T>(int cycles, LoopType type = LoopType.Restart) where T : TutorialPrimitiveBase
        {
            loops = cycles;
            loopType = type;
            return this as T;
        }
        public T SetSpeedBase<T>() where T : TutorialPrimitiveBase
        {
            speedBased = true;
            return this as T;
        }
        /// <summary>
        /// Virtual, so a subclass can override how the ease is stored.
        /// </summary>
        public virtual T SetEase<T>(Ease ease) where T : TutorialPrimitiveBase
        {
            this.ease = ease;
            return this as T;
        }
        public T SetUpdate<T>(bool unscaledTime) where T : TutorialPrimitiveBase
        {
            this.unscaledTime = unscaledTime;
            return this as T;
        }
    }
}
