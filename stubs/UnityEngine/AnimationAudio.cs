// Stand-in for UnityEngine: Animator (parameters, Play, host-set animation events), AudioSource and AudioClip (log lines, no sound).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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
        [SerializeField] float m_Speed = 1f;
        readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        readonly List<Pending> m_Pending = new List<Pending>();
        string m_State = "";

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public bool GetBool(string name) { return m_Params.TryGetValue(name, out object v) && v is bool b && b; }
        public float GetFloat(string name) { return m_Params.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public int GetInteger(string name) { return m_Params.TryGetValue(name, out object v) && v is int i ? i : 0; }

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
        public void SetInteger(string name, int value) { m_Params[name] = value; }

        public void SetTrigger(string name)
        {
            m_Params[name] = true;
            Fire(name);
        }

        public void ResetTrigger(string name) { m_Params.Remove(name); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_State = stateName;
            Fire(stateName);
        }

        /// <summary>The state last started by Play (for the host's display).</summary>
        internal string State { get { return m_State; } }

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
                    p.Left -= dt * a.m_Speed;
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

    /// <summary>Plays silently in real (unscaled) time; Play and PlayOneShot log "play NAME".</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Mute;
        bool m_Playing;
        bool m_Paused;
        double m_Start;
        double m_PausedAt;
        double m_OneShotEnd;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }

        double Duration { get { return m_Clip == null ? 0 : (m_Pitch == 0f ? double.PositiveInfinity : m_Clip.length / Math.Abs(m_Pitch)); } }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                double now = Time.s_UnscaledTime;
                bool main = m_Playing && !m_Paused && (m_Loop || now < m_Start + Duration - Engine.Eps);
                return main || now < m_OneShotEnd - Engine.Eps;
            }
        }

        /// <summary>Playback position in seconds of the clip.</summary>
        public float time
        {
            get
            {
                if (!m_Playing || m_Clip == null)
                {
                    return 0f;
                }
                double at = (m_Paused ? m_PausedAt : Time.s_UnscaledTime) - m_Start;
                double played = at * Math.Abs(m_Pitch);
                return (float)(m_Loop ? played % m_Clip.length : Math.Min(played, m_Clip.length));
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Paused = false;
            m_Playing = m_Clip != null;
            m_Start = Time.s_UnscaledTime;
            if (m_Clip != null)
            {
                Host.Log("play " + m_Clip.name);
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                return;
            }
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            double end = Time.s_UnscaledTime + (m_Pitch == 0f ? double.PositiveInfinity : clip.length / Math.Abs(m_Pitch));
            m_OneShotEnd = Math.Max(m_OneShotEnd, end);
            Host.Log("play " + clip.name);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotEnd = 0;
        }

        public void Pause()
        {
            if (m_Playing && !m_Paused)
            {
                m_Paused = true;
                m_PausedAt = Time.s_UnscaledTime;
            }
        }

        public void UnPause()
        {
            if (m_Paused)
            {
                m_Paused = false;
                m_Start += Time.s_UnscaledTime - m_PausedAt;
            }
        }
    }
}
