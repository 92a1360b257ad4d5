/*
 * Plays named clips from Resources on sound groups, holding each playing sound in a list on a
 * single controller object that the Sounds getter creates on first use and keeps across scene
 * loads. Play builds a sound with SoundParams, and Start, like PlayMusic, passes it to Add. Add
 * records the start time and begins the sound at once when there is no delay. Otherwise Update
 * begins it once unscaled time reaches its start, and Update also ends a non-looping sound after
 * its clip length; Stop ends matching sounds early. The muted set is applied to playing sources
 * and to each source Begin creates later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL.Audio
{
    /// <summary>
    /// Plays named clips (Resources.Load) on sound groups through AudioSources that live on one
    /// DontDestroyOnLoad object, made on the first call, so sounds go on across scene loads.
    /// A sound ends after its clip's length in unscaled time unless it loops.
    /// </summary>
    public class AudioControllerBase : MonoBehaviour
    {
        /// <summary>
        /// One requested sound; source stays null until Begin runs, and the other members treat a
        /// non-null source as "playing".
        /// </summary>
        protected class Sound
        {
            public string name;
            public AudioClip clip;
            public StreamGroup group;
            public float volume = 1;
            public float pitch = 1;
            public bool loop;
            public float start;
            public AudioSource source;

            /// <summary>
            /// Time in unscaled seconds when a non-looping sound ends; for start 10 and a 2.5 s
            /// clip it is 12.5. Pitch is not taken into account.
            /// </summary>
            public float End { get { return start + clip.length; } }
        }

        /// <summary>
        /// The builder that Play returns; nothing sounds until Start.
        /// </summary>
        public class SoundParams
        {
            private readonly Sound sound;

            public SoundParams(string name)
            {
                // The clip is loaded here, so a wrong name shows up only later, when Begin or Add
                // reads the clip.
                sound = new Sound { name = name, clip = Resources.Load<AudioClip>(name), group = StreamGroup.FX };
            }

            public SoundParams Loop(bool loop)
            {
                sound.loop = loop;
                return this;
            }

            public SoundParams Group(StreamGroup group)
            {
                sound.group = group;
                return this;
            }

            public SoundParams Pitch(float pitch)
            {
                sound.pitch = pitch;
                return this;
            }

            public SoundParams Volume(float volume)
            {
                sound.volume = volume;
                return this;
            }

            public void Start()
            {
                // A delay of 0 makes Add begin the sound in this same call.
                Add(sound, 0);
            }
        }

        private static AudioControllerBase instance;
        private readonly List<Sound> sounds = new List<Sound>();
        private readonly Dictionary<StreamGroup, GameObject> groups = new Dictionary<StreamGroup, GameObject>();
        private readonly HashSet<StreamGroup> muted = new HashSet<StreamGroup>();

        protected static List<Sound> Sounds
        {
            get
            {
                // Reading Sounds is what creates the controller, so the other static members go
                // through it before they touch instance.
                if (instance == null)
                {
                    GameObject go = new GameObject("AudioController");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AudioController>();
                }
                return instance.sounds;
            }
        }

        public static SoundParams Play(string name)
        {
            return new SoundParams(name);
        }

        /// <summary>
        /// The music replaces whatever plays on the MUSIC group.
        /// </summary>
        public static void PlayMusic(string name, float volume, bool loop = true)
        {
            // Ends queued music as well as playing music, so a delayed music sound cannot start
            // after this one.
            Stop(s => s.group == StreamGroup.MUSIC);
            Add(new Sound { name = name, clip = Resources.Load<AudioClip>(name), group = StreamGroup.MUSIC, volume = volume, loop = loop }, 0);
        }

        public static void SetMusicVolume(float volume)
        {
            foreach (Sound s in Sounds)
            {
                if (s.group == StreamGroup.MUSIC)
                {
                    // The stored volume is also set so that music still waiting in the queue
                    // starts at the new volume when Begin copies it.
                    s.volume = volume;
                    if (s.source != null) s.source.volume = volume;
                }
            }
        }

        /// <summary>
        /// A muted group stays silent, also for sounds started later, until it is switched on again.
        /// </summary>
        public static void Mute(StreamGroup group, bool mute)
        {
            foreach (Sound s in Sounds)
            {
                // The foreach over Sounds has already created instance when the next line uses it.
                if (s.group == group && s.source != null) s.source.mute = mute;
            }
            if (mute) instance.muted.Add(group);
            else instance.muted.Remove(group);
        }

        public static bool IsMuted(StreamGroup group)
        {
            return Sounds != null && instance.muted.Contains(group);
        }

        public static bool IsSoundPlaying(string name)
        {
            // Queued sounds have no source yet, so they do not count as playing.
            return Sounds.Exists(s => s.name == name && s.source != null);
        }

        /// <summary>
        /// Queues the sound to start after delay seconds (at once for 0) and returns its length.
        /// </summary>
        protected static float Add(Sound sound, float delay)
        {
            sound.start = Time.unscaledTime + delay;
            Sounds.Add(sound);
            // For a positive delay, Update calls Begin on the first frame when unscaled time
            // reaches sound.start.
            if (delay <= 0) instance.Begin(sound);
            return sound.clip.length;
        }

        /// <summary>
        /// Stops and forgets every sound (queued ones too) that matches.
        /// </summary>
        protected static void Stop(System.Predicate<Sound> match)
        {
            // FindAll returns a new list, so End can remove items from sounds while this loop
            // runs.
            foreach (Sound s in Sounds.FindAll(match))
                instance.End(s);
        }

        private void Begin(Sound sound)
        {
            GameObject holder;
            // Each group has one holder object, made on first use and parented to the controller
            // so it persists with it; every sound adds its own AudioSource to that holder.
            if (!groups.TryGetValue(sound.group, out holder))
            {
                holder = new GameObject(sound.group.ToString());
                holder.transform.parent = transform;
                groups.Add(sound.group, holder);
            }
            sound.source = holder.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;
            sound.source.loop = sound.loop;
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
            // Copies the group's mute state to the new source, so sounds started while the group
            // is muted stay silent.
            sound.source.mute = muted.Contains(sound.group);
            sound.source.Play();
        }

        private void End(Sound sound)
        {
            sounds.Remove(sound);
            if (sound.source != null)
            {
                sound.source.Stop();
                Destroy(sound.source);
            }
        }

        protected void Update()
        {
            float now = Time.unscaledTime;
            // The loop runs over a copy because End removes entries from sounds.
            foreach (Sound s in sounds.ToArray())
            {
                if (s.source == null && now >= s.start)
                    Begin(s);
                // A sound that began late in this same frame can be ended right away if its End
                // time has already passed.
                if (s.source != null && !s.loop && now >= s.End)
                    End(s);
            }
        }
    }
}
