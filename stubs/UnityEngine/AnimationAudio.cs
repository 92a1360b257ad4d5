// Stand-in for UnityEngine: Animator (parameters, Play, host-set animation events), AudioSource and AudioClip (log lines, no sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animator keeps any parameter in a dictionary, with no controller behind it. SetTrigger, Play
    /// and a false-to-true SetBool queue the host-set events under that name, replacing ones
    /// already pending. StepAll counts them down and sends each method with SendMessage.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        /// <summary>An animation event set by Host.AddAnimationEvent: when the state or trigger/bool fires, the method is sent after a delay.</summary>
        [Serializable]
        internal sealed class AnimEvent
        {
            public string key;
            public float delay;
            public string method;
        }

        sealed class Pending
        {
            public AnimEvent Event;
            public float Left;
        }

        [SerializeField] internal List<AnimEvent> m_Events = new List<AnimEvent>();
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly List<Pending> m_Pending = new List<Pending>();

        public bool GetBool(string name) { return m_Params.TryGetValue(name, out object v) && v is bool b && b; }
        public float GetFloat(string name) { return m_Params.TryGetValue(name, out object v) && v is float f ? f : 0f; }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            m_Params[name] = value;
            if (value && !was)
            {
                Fire(name);
            }
        }

        public void SetFloat(string name, float value) { m_Params[name] = value; }

        public void SetTrigger(string name)
        {
            Host.Log("trigger " + name + " " + gameObject.name);
            m_Params[name] = true;
            Fire(name);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Fire(stateName);
        }

        void Fire(string key)
        {
            m_Pending.RemoveAll(p => p.Event.key == key);
            foreach (AnimEvent e in m_Events)
            {
                if (e.key == key)
                {
                    m_Pending.Add(new Pending { Event = e, Left = e.delay });
                }
            }
        }

        /// <summary>Pending events run down only while the animator plays (enabled, object active).</summary>
        internal static void StepAll(float dt)
        {
            foreach (Animator a in Engine.s_Animators.ToArray())
            {
                if (a.m_Destroyed || !a.enabled || a.m_Pending.Count == 0 || !Engine.IsLive(a.m_GameObject))
                {
                    continue;
                }
                foreach (Pending p in a.m_Pending.ToArray())
                {
                    p.Left -= dt;
                    if (p.Left <= (float)Engine.Eps)
                    {
                        a.m_Pending.Remove(p);
                        a.m_GameObject.SendMessage(p.Event.method);
                        if (a.m_Destroyed)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    public sealed class AudioClip : Object
    {
        readonly float m_Length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        /// <summary>Seconds.</summary>
        public float length { get { return m_Length; } }
    }

    /// <summary>Plays silently; Play logs "sound CLIP OBJECT" (the object the source sits on).</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// loop, volume and pitch throw the value away and cannot be read, unlike Unity, where they
        /// are read-write and change playback.
        /// </summary>
        public bool loop { set { } }
        public float volume { set { } }
        public float pitch { set { } }
        public bool mute { get; set; }

        public void Play()
        {
            if (clip != null)
            {
                Host.Log("sound " + clip.name + " " + gameObject.name + (mute ? " (muted)" : ""));
            }
        }

        public void Stop()
        {
        }
    }
}
