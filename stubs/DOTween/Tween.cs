// Stand-in for DOTween: Tween, Tweener, Sequence, TweenParams, callbacks, DOTween/DOVirtual and the update driver.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens add themselves to DOTween's static list when built, and the first one also creates a
    /// "[DOTween]" object that survives scene loads and whose Update calls DOTween.Update each
    /// frame. That update skips inactive tweens and drops any whose Unity target is destroyed,
    /// without OnKill. It advances each playing one by scaled or unscaled delta time. A Sequence
    /// takes its children out of that list, places them on its own timeline, and drives them from
    /// its Apply as its position moves.
    /// </summary>
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool isSpeedBased;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback<int> onWaypointChange;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal Sequence sequence;
        const double Epsilon = 1e-5;
        double delayElapsed;
        double position;
        int completedLoops;

        // Reads the start values (when the tween starts, after its delay).
        protected abstract void Startup();
        // Sets the target at value fraction e of the way (0 start, 1 end).
        protected abstract void Apply(float e);
        // Length of the way, for SetSpeedBased.
        protected abstract float Distance();

        internal float FullDuration
        {
            get { return delay + duration * Math.Max(loops, 1); }
        }

        internal virtual bool TargetGone()
        {
            var o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        void Begin()
        {
            started = true;
            Startup();
            if (isSpeedBased)
                duration = duration > 0 ? Distance() / duration : 0;
            if (onStart != null) onStart();
        }

        void Render(float p)
        {
            bool back = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(EaseCurve.Evaluate(easeType, back ? 1f - p : p));
        }

        internal void Advance(float dt)
        {
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Epsilon) return;
                position = Math.Max(0, delayElapsed - delay);
                delayElapsed = delay;
                dt = 0;
                Begin();
                if (!active) return;
            }
            position += dt;
            while (position >= duration - Epsilon)
            {
                Render(1f);
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    if (onUpdate != null) onUpdate();
                    if (!active) return;
                    if (onStepComplete != null) onStepComplete();
                    if (!active) return;
                    Finish();
                    return;
                }
                if (onStepComplete != null) onStepComplete();
                if (!active) return;
                position = Math.Max(0, position - duration);
                if (duration <= 0) break;
            }
            Render(duration > 0 ? (float)(position / duration) : 0f);
            if (onUpdate != null) onUpdate();
        }

        void Finish()
        {
            complete = true;
            if (onComplete != null) onComplete();
            if (sequence == null) Kill();
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !this.complete)
            {
                Complete();
                if (!active) return;
            }
            active = false;
            DOTween.tweens.Remove(this);
            KillChildren();
            if (onKill != null) onKill();
        }

        public void Complete()
        {
            if (!active || complete) return;
            if (!started)
            {
                Begin();
                if (!active) return;
            }
            if (loops > 0) completedLoops = loops - 1;
            CompleteChildren();
            Render(1f);
            completedLoops++;
            if (onUpdate != null) onUpdate();
            if (!active) return;
            Finish();
        }

        internal virtual void CompleteChildren() { }
        internal virtual void KillChildren() { }

        /// <summary>
        /// Pause and Play return nothing in this stub, while DOTween's Pause and Play return the
        /// tween so further calls can chain.
        /// </summary>
        public void Pause()
        {
            playing = false;
        }

        public void Play()
        {
            playing = true;
        }

        public void TogglePause()
        {
            playing = !playing;
        }

        /// <summary>
        /// DOTween's WaitForCompletion() with no argument gives a YieldInstruction from a coroutine
        /// it starts; this stub always gives a CustomYieldInstruction that waits while the tween is
        /// active and not complete.
        /// </summary>
        public CustomYieldInstruction WaitForCompletion()
        {
            return new WaitForTweenCompletion(this);
        }

        internal void Register()
        {
            DOTween.EnsureDriver();
            DOTween.tweens.Add(this);
        }
    }

    sealed class WaitForTweenCompletion : CustomYieldInstruction
    {
        readonly Tween tween;

        public WaitForTweenCompletion(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return tween.active && !tween.complete; }
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;
        readonly Func<float> distance;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            Register();
        }

        internal Tweener(object target, float duration, Action startup, Action<float> apply, Func<float> distance)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            this.distance = distance;
            Register();
        }

        protected override void Startup() { if (startup != null) startup(); }
        protected override void Apply(float e) { apply(e); }
        protected override float Distance() { return distance(); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> starts = new List<float>();
        readonly List<float> times = new List<float>();
        float lastStart;

        internal Sequence()
        {
            easeType = Ease.Linear;
            Register();
        }

        public Sequence Append(Tween t)
        {
            return Add(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Add(lastStart, t);
        }

        Sequence Add(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.sequence = this;
            children.Add(t);
            starts.Add(atPosition);
            times.Add(0f);
            lastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        internal override bool TargetGone()
        {
            foreach (var c in children)
                if (c.TargetGone()) return true;
            return false;
        }

        protected override void Startup() { }
        protected override float Distance() { return duration; }

        protected override void Apply(float e)
        {
            float time = e * duration;
            for (int i = 0; i < children.Count && active; i++)
            {
                float local = Math.Max(0f, Math.Min(time - starts[i], children[i].FullDuration));
                if (children[i].complete || !children[i].active)
                {
                    times[i] = local;
                    continue;
                }
                if (local > times[i] || (local == children[i].FullDuration && !children[i].complete))
                {
                    float dt = local - times[i];
                    times[i] = local;
                    children[i].Advance(dt);
                    if (local == children[i].FullDuration && children[i].active && !children[i].complete)
                        children[i].Complete();
                }
            }
        }

        internal override void KillChildren()
        {
            foreach (var c in children) c.Kill();
        }

        internal override void CompleteChildren()
        {
            foreach (var c in children)
                if (c.active && !c.complete) c.Complete();
        }
    }

    public class TweenParams
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool isSpeedBased;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;
        internal TweenCallback<int> onWaypointChange;

        public TweenParams OnStart(TweenCallback action) { onStart = action; return this; }
        public TweenParams OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        public TweenParams OnStepComplete(TweenCallback action) { onStepComplete = action; return this; }
        public TweenParams OnWaypointChange(TweenCallback<int> action) { onWaypointChange = action; return this; }
        public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }

        public TweenParams SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public TweenParams SetEase(Ease ease) { easeType = ease; return this; }
        public TweenParams SetUpdate(bool isIndependentUpdate) { this.isIndependentUpdate = isIndependentUpdate; return this; }
        public TweenParams SetDelay(float delay) { this.delay = delay; return this; }
        public TweenParams SetSpeedBased(bool isSpeedBased) { this.isSpeedBased = isSpeedBased; return this; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.easeType = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams p) where T : Tween
        {
            if (t == null) return t;
            t.delay = p.delay;
            t.loops = p.loops == 0 ? 1 : p.loops;
            t.loopType = p.loopType;
            t.easeType = p.easeType;
            t.isIndependentUpdate = p.isIndependentUpdate;
            t.isSpeedBased = p.isSpeedBased;
            t.onStart = p.onStart;
            t.onUpdate = p.onUpdate;
            t.onStepComplete = p.onStepComplete;
            t.onWaypointChange = p.onWaypointChange;
            t.onComplete = p.onComplete;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            if (t != null) t.onWaypointChange = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenDriver driver;

        internal static void EnsureDriver()
        {
            if (driver != null) return;
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<DOTweenDriver>();
        }

        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone())
                {
                    // killed without calling it
                    t.active = false;
                    tweens.Remove(t);
                    continue;
                }
                if (t.playing)
                    t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int KillAll()
        {
            var all = tweens.ToArray();
            foreach (var t in all) t.Kill();
            return all.Length;
        }

        // By-target operations (DOKill, DOPause, ...) on the running tweens of that target.
        internal static int ForTarget(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !ReferenceEquals(t.target, target)) continue;
                action(t);
                n++;
            }
            return n;
        }
    }

    sealed class DOTweenDriver : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new Tweener(null, delay, null, e => { }, () => 0f);
            t.easeType = Ease.Linear;
            t.isIndependentUpdate = ignoreTimeScale;
            t.onStepComplete = callback;
            return t;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(null, duration, null, e => onVirtualUpdate(from + (to - from) * e), () => Math.Abs(to - from));
        }
    }
}
