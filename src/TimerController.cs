/*
 * Provides two timing mechanisms. The first is a static list of Timer objects that each enabled
 * TimerController ticks in Update. The second is a visible dial tween and a static hidden delayed
 * call, which raise OnFinishTimer and OnFinishHiddenTimer. A Timer counts currTime down while it
 * is not paused. At zero it runs its action and then either restarts from its full time or is
 * removed from the list.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimerController : MonoBehaviour
{
    public class Timer
    {
        public float currTime;
        public bool onPause;
        float time;
        System.Action action;
        bool loop;

        public Timer(float time, System.Action action, bool loop)
        {
            this.time = time;
            this.action = action;
            this.loop = loop;
            currTime = time;
        }

        /// <summary>
        /// Runs the action first. It then returns true for a one-shot timer, telling Update to
        /// remove it, or resets a looping timer and returns false.
        /// </summary>
        public bool TimerEnd()
        {
            action();
            if (!loop)
                return true;
            else
            {
                currTime = time;
                return false;
            }
        }
    }

    /// <summary>
    /// Static, so timers added from anywhere share one list. Each enabled controller's Update ticks
    /// all of them.
    /// </summary>
    static List<Timer> timers = new List<Timer>();

    [SerializeField]
    private GameObject timerObject;

    [SerializeField]
    private Image arrow;

    [SerializeField]
    private Image backIndicator;

    private bool inPause;

    private Sequence timer;

    public static event System.Action OnFinishTimer;
    public static event System.Action OnFinishHiddenTimer;

    private static Tween hiddenTime;

    /// <summary>
    /// The returned Timer lets callers pause it with onPause or push back its expiry through
    /// currTime, as SlideController does with its phrase timer.
    /// </summary>
    public static Timer AddTimer(float time, System.Action action, bool loop = true)
    {
        Timer t = new Timer(time, action, loop);
        timers.Add(t);
        return t;
    }

    public static void RemoveTimer(Timer t)
    {
        timers.Remove(t);
    }

    public static void ClearTimer()
    {
        timers.Clear();
    }

    private void Update()
    {
        if (timers.Count > 0)
        {
            for (int i = 0; i < timers.Count; i++)
            {
                Timer t = timers[i];
                if (!t.onPause)
                {
                    t.currTime -= Time.deltaTime;
                    // Comparing with float.Epsilon amounts to reaching zero. Example: time 2 at
                    // 0.016 s per frame fires after about 125 frames. A looping timer restarts
                    // from the full time, so any overshoot past zero is dropped.
                    if (t.currTime <= float.Epsilon)
                    {
                        if (t.TimerEnd())
                        {
                            RemoveTimer(t);
                            // Stepping back keeps the loop from skipping the timer that moved into
                            // index i after the removal.
                            i--;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the dial for time seconds: the arrow makes one turn while backIndicator empties, then
    /// OnFinishTimer is raised.
    /// </summary>
    public void StartTimer(float time)
    {
        timer = DOTween.Sequence()
            .Append(arrow.transform.DORotate(new Vector3(0f, 0f, -360f), time, RotateMode.FastBeyond360).SetEase(Ease.Linear))
            .Join(backIndicator.DOFillAmount(0f, time).SetEase(Ease.Linear))
            .OnComplete(() => OnFinishTimer());
    }

    public void ActiveVisibleTimer(bool isShow)
    {
        timerObject.SetActive(isShow);
    }

    /// <summary>
    /// Needs a sequence from StartTimer. Killing it runs the OnKill callback, which fills the
    /// indicator again and zeroes the arrow's rotation so the dial is ready for the next
    /// StartTimer.
    /// </summary>
    public void ResetTimer()
    {
        arrow.transform.DOPause();
        timer.OnKill(() =>
        {
            backIndicator.fillAmount = 1;
            arrow.transform.rotation = Quaternion.identity;
        }).Kill();
    }

    /// <summary>
    /// inPause starts false, so the first call pauses the arrow's tweens and the next one resumes
    /// them.
    /// </summary>
    public void PauseOrResume()
    {
        if (inPause)
            arrow.transform.DOPlay();
        else
            arrow.transform.DOPause();
        inPause = !inPause;
    }

    /// <summary>
    /// Resets the dial only when a sequence is still running, so a finished or never-started timer
    /// is left alone.
    /// </summary>
    private void OnDisable()
    {
        if (timer != null && timer.IsActive())
            timer.OnKill(() =>
            {
                backIndicator.fillAmount = 1;
                arrow.transform.rotation = Quaternion.identity;
            }).Kill();
    }

    /// <summary>
    /// Overwrites hiddenTime without killing an earlier call, so KillHiddenTimer can only stop the
    /// most recent one.
    /// </summary>
    public static void HiddenTimer(float time)
    {
        hiddenTime = DOVirtual.DelayedCall(time, () => OnFinishHiddenTimer());
    }

    public static void KillHiddenTimer()
    {
        if (hiddenTime != null && hiddenTime.IsActive())
            hiddenTime.Kill();
    }
}
