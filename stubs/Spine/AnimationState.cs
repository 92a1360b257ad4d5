// Stand-in for Spine runtime: AnimationState and TrackEntry (queued blank animations on tracks), Skeleton, SkeletonData, Animation.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// The tracks of one skeleton. Each track has a current entry and entries queued after it; the owner's Update
    /// advances them.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly Skeleton skeleton;
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        internal AnimationState(Skeleton skeleton)
        {
            this.skeleton = skeleton;
        }

        /// <summary>
        /// Plays the animation now on that track: the current entry ends (End), the queued ones are dropped.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(skeleton.data.FindAnimation(animationName), loop);
            TrackEntry old;
            tracks.TryGetValue(trackIndex, out old);
            tracks[trackIndex] = entry;
            if (old != null)
            {
                old.next = null;
                old.OnEnd();
            }
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last entry of the track. delay is counted from that entry's start;
        /// 0 or less means when it ends (for a looping one, at its next loop end) plus delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last;
            tracks.TryGetValue(trackIndex, out last);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.delay = delay > 0 ? delay : 0;
                return first;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            TrackEntry entry = new TrackEntry(skeleton.data.FindAnimation(animationName), loop);
            if (delay <= 0)
            {
                float duration = last.animation.duration;
                if (duration <= 0)
                {
                    delay += last.trackTime;
                }
                else if (last.loop)
                {
                    delay += duration * ((int)(last.trackTime / duration) + 1);
                }
                else
                {
                    delay += duration;
                }
                if (delay < 0)
                {
                    delay = 0;
                }
            }
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        /// <summary>
        /// Advances every track by delta seconds; a queued entry becomes current when the current one has run
        /// for its delay, and the current one ends (End).
        /// </summary>
        internal void Update(float delta)
        {
            foreach (int index in new List<int>(tracks.Keys))
            {
                TrackEntry current = tracks[index];
                float time = delta;
                if (current.delay > 0)
                {
                    // an AddAnimation on an empty track waits its delay before it starts
                    current.delay -= time;
                    if (current.delay > 0)
                    {
                        continue;
                    }
                    time = -current.delay;
                    current.delay = 0;
                }
                current.trackTime += time;
                while (current.next != null && current.trackTime >= current.next.delay)
                {
                    TrackEntry next = current.next;
                    next.trackTime = current.trackTime - next.delay;
                    next.delay = 0;
                    current.next = null;
                    tracks[index] = next;
                    current.OnEnd();
                    if (tracks[index] != next)
                    {
                        break;
                    }
                    current = next;
                }
            }
        }
    }

    /// <summary>
    /// One animation played on a track.
    /// </summary>
    public class TrackEntry
    {
        internal readonly Animation animation;
        internal readonly bool loop;
        internal float delay;
        internal TrackEntry next;

        /// <summary>
        /// Seconds since the entry started; looping entries keep counting.
        /// </summary>
        public float trackTime;

        /// <summary>
        /// When the entry stops being current: replaced by SetAnimation, or the next queued entry started.
        /// </summary>
        public event AnimationState.TrackEntryDelegate End;

        public Animation Animation { get { return animation; } }

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }

        internal void OnEnd()
        {
            if (End != null)
            {
                End(this);
            }
        }
    }

    public class Skeleton
    {
        public SkeletonData data;
    }

    /// <summary>
    /// Skeleton art is not in the repo: every animation name exists, with the length the owner gives it.
    /// </summary>
    public class SkeletonData
    {
        private readonly Spine.Unity.SkeletonAnimation owner;

        internal SkeletonData(Spine.Unity.SkeletonAnimation owner)
        {
            this.owner = owner;
        }

        public Animation FindAnimation(string animationName)
        {
            return new Animation(animationName, owner.AnimationLength(animationName));
        }
    }

    public class Animation
    {
        public string name;
        public float duration;

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }
    }
}
