using UnityEngine;

namespace OBTAVEL
{
    public enum StreamGroup
    {
        FX,
        VOICE,
        MUSIC
    }

    /// <summary>
    /// The game's sound calls; a sound played by name without a group goes to VOICE.
    /// </summary>
    public class AudioController : Audio.AudioControllerBase
    {
        /// <summary>
        /// Returns the clip's length in seconds.
        /// </summary>
        public static float PlaySound(string name, StreamGroup group = StreamGroup.VOICE, float volume = 1, bool loop = false)
        {
            return Add(new Sound { name = name, clip = Resources.Load<AudioClip>(name), group = group, volume = volume, loop = loop }, 0);
        }

        public static float PlaySound(AudioClip clip, StreamGroup group, float volume, bool loop)
        {
            return Add(new Sound { name = clip.name, clip = clip, group = group, volume = volume, loop = loop }, 0);
        }

        /// <summary>
        /// Plays the clips one after another, interval seconds apart, and returns the time until
        /// the last one ends.
        /// </summary>
        public static float PlaySound(string[] names, StreamGroup group = StreamGroup.VOICE, float interval = 0, float volume = 1)
        {
            float delay = 0;
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0) delay += interval;
                delay += Add(new Sound { name = names[i], clip = Resources.Load<AudioClip>(names[i]), group = group, volume = volume }, delay);
            }
            return delay;
        }

        public static void StopSound(string name)
        {
            Stop(s => s.name == name);
        }

        public static void StopSound(string name, StreamGroup group)
        {
            Stop(s => s.name == name && s.group == group);
        }

        /// <summary>
        /// Stops the group's sounds, also those still waiting in a sequence.
        /// </summary>
        public static void Release(StreamGroup group)
        {
            Stop(s => s.group == group);
        }

        public static void Release()
        {
            Stop(s => true);
        }

        public static bool IsSoundPlaying(string name, StreamGroup group)
        {
            return Sounds.Exists(s => s.name == name && s.group == group && s.source != null);
        }
    }
}
