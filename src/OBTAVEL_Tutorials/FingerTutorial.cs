/*
 * Chains tutorial primitives into a sequence played by one finger. The constructor gives every
 * primitive the same finger and wires each one's completion to play the next; the last one counts
 * down loops. When loops run out, or a single primitive ends, Complete releases the finger and
 * runs the OnComplete callbacks. Hide starts an endless dummy tween that keeps firing the OnUpdate
 * callback while hidden, and every other control kills it. Show, Pause and NextStep need
 * activePrimitive, which stays null until Play or a chain step sets it.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OBTAVEL_Tutorials
{
    [System.Serializable]
    public class FingerTutorial
    {
        /// <summary>
        /// Full passes through the chain. AddLoop decrements at the end of each pass, so
        /// SetLoops(3) plays the sequence three times, and values below 1 still give one pass.
        /// </summary>
        private int loops = 1;

        private List<TweenCallback> OnCompleteCallbacks;

        private Finger finger;

        private TutorialPrimitiveBase activePrimitive;
        private TutorialPrimitiveBase firstPrimitive;
        private TutorialPrimitiveBase lastPrimitive;
        List<TutorialPrimitiveBase> primitiveList = new List<TutorialPrimitiveBase>();

        private bool isPlaying;

        private Tween hideFingerTween;
        private TweenCallback onUpdateCallback;

        /// <summary>
        /// OnCompleteCallbacks and finger stay null here, so OnComplete and playback need one of
        /// the primitive constructors.
        /// </summary>
        public FingerTutorial()
        {
            primitiveList = new List<TutorialPrimitiveBase>();
        }
        public FingerTutorial(TutorialPrimitiveBase primitive) : this(new[] { primitive }) { }
        public FingerTutorial(params TutorialPrimitiveBase[] array)
        {
            OnCompleteCallbacks = new List<TweenCallback>();

            primitiveList = FingerUtils.Copy(array).ToList();

            // An empty array throws here, so at least one primitive is required.
            firstPrimitive = primitiveList[0];

            // The tutorial holds this finger until Complete or Stop releases it.
            finger = FingerManager.GetAvaliableFinger();

            foreach (var p in array)
                p.SetFinger(finger);
            
            if (primitiveList.Count > 1)
            {
                for (int i = 0; i < primitiveList.Count - 1; i++)
                {
                    // Copied to a local, so each lambda captures its own next primitive rather
                    // than the shared loop index.
                    var nextPrimitive = primitiveList[i + 1];
                    primitiveList[i].OnComplete<TutorialPrimitiveBase>(() => PlayPrimitive(nextPrimitive));
                }
                lastPrimitive = primitiveList[primitiveList.Count - 1];
                lastPrimitive.OnComplete<TutorialPrimitiveBase>(() => AddLoop());
            }
            else
            {
                // A single primitive completes the tutorial when it ends and ignores SetLoops.
                firstPrimitive.OnComplete<TutorialPrimitiveBase>(() => Complete());
            }
        }

        public bool IsPlaying { get { return isPlaying; } }

        private void StartCallbacks(List<TweenCallback> callbacksList)
        {
            foreach (TweenCallback callback in callbacksList)
            {
                callback();
            }
        }

        void PlayPrimitive(TutorialPrimitiveBase primitive)
        {
            activePrimitive = primitive;
            activePrimitive.Play();
        }

        private void AddLoop()
        {
            loops--;
            if (loops > 0)
                PlayPrimitive(firstPrimitive);
            else
            {
                // AddLoop runs from the last primitive's completion, so that primitive is killed
                // before the finger is released.
                activePrimitive.Kill();
                Complete();
            }
        }

        private void Complete()
        {
            FingerUtils.KillAndClear(hideFingerTween);
            finger.Release();
            StartCallbacks(OnCompleteCallbacks);
            isPlaying = false;
        }

        public void Show()
        {
            FingerUtils.KillAndClear(hideFingerTween);
            finger.Show();
            activePrimitive.Play();
            isPlaying = true;
        }

        public void Hide()
        {
            finger.Hide();
            activePrimitive.Kill();
            // An empty float tween lasting FingerUtils.INFINITY seconds, looped endlessly, exists
            // only so onUpdateCallback keeps firing each frame while hidden.
            hideFingerTween = DOVirtual.Float(0, 1, FingerUtils.INFINITY, (t) =>
            {   
            }).OnUpdate(onUpdateCallback).SetLoops(-1);
            isPlaying = false;
        }

        public void Play()
        {
            FingerUtils.KillAndClear(hideFingerTween);

            // Play always restarts from the first primitive, after killing whatever was active.
            if (activePrimitive != null)
                activePrimitive.Kill();
            PlayPrimitive(firstPrimitive);
            finger.Resume();
            isPlaying = true;
        }

        public void Stop()
        {
            FingerUtils.KillAndClear(hideFingerTween);
            foreach (var p in primitiveList) p.Kill();
            finger.Release();
            isPlaying = false;
        }

        public void Pause()
        {
            FingerUtils.KillAndClear(hideFingerTween);
            activePrimitive.Pause();
            finger.Pause();
            isPlaying = false;
        }

        public FingerTutorial OnStepComplete(TweenCallback callback)
        {
            return this;
        }

        /// <summary>
        /// Calls the active primitive's Complete; the chain wired in the constructor advances when
        /// that runs the primitive's completion callbacks.
        /// </summary>
        public void NextStep()
        {
            FingerUtils.KillAndClear(hideFingerTween);
            activePrimitive.Complete();
        }

        public FingerTutorial OnComplete(TweenCallback callback)
        {
            OnCompleteCallbacks.Add(callback);
            return this;
        }

        /// <summary>
        /// The callback goes onto every primitive and is also kept for the tween Hide creates.
        /// </summary>
        public FingerTutorial OnUpdate(TweenCallback callback)
        {
            foreach (var p in primitiveList)
            {
                p.OnUpdate<TutorialPrimitiveBase>(callback);
            }

            onUpdateCallback = callback;
            return this;
        }

        public FingerTutorial SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }
    }
}
