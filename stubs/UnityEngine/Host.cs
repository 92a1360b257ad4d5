// Stand-in for UnityEngine: the host's own handle on the engine (scenes, assets, frames, touches, keys, UI clicks, log).
using System;
using System.Globalization;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Where log lines go; Console.Out unless a test sets it.</summary>
        public static TextWriter Output = Console.Out;

        /// <summary>Writes "&lt;Time.unscaledTime:0.00&gt; what".</summary>
        public static void Log(string what)
        {
            Output.WriteLine(Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + " " + what);
        }

        /// <summary>Destroys every object at once, forgets scenes, resources and events; time 0, timeScale 1, input clear.
        /// PlayerPrefs are read from the file again on next use.</summary>
        public static void Reset() { Engine.Reset(); }

        public static void RegisterScene(string name, Action build) { Engine.RegisterScene(name, build); }
        public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

        /// <summary>A GameObject that is an asset: in no scene, gets no messages; objects parented under it are assets too.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        /// <summary>A blank placeholder sprite; width and height are its bounds in world units.</summary>
        public static Sprite Sprite(string name, float width = 1f, float height = 1f) { return new Sprite(name, width, height); }

        /// <summary>A silent placeholder clip.</summary>
        public static AudioClip Clip(string name, float length) { return new AudioClip(name, length); }

        /// <summary>When that state is played or that trigger/bool set on the animator, after delay seconds of
        /// scaled time the animator's GameObject gets SendMessage(method).</summary>
        public static void AddAnimationEvent(Animator animator, string stateOrTrigger, float delay, string method)
        {
            animator.m_Events.Add(new Animator.AnimEvent { key = stateOrTrigger, delay = delay, method = method });
        }

        /// <summary>One frame of 1/60 s (deltaTime = FrameTime * timeScale).</summary>
        public static void Step() { Engine.Frame(); }

        /// <summary>Frames for that many seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>A touch begins (phase Began on the next frame, then Stationary/Moved); mouse button 0 goes down.</summary>
        public static void TouchDown(Vector2 screen) { Input.Queue(0, screen); }
        public static void TouchMove(Vector2 screen) { Input.Queue(1, screen); }

        /// <summary>Phase Ended for one frame; mouse button 0 goes up.</summary>
        public static void TouchUp() { Input.Queue(2, Vector2.zero); }

        /// <summary>GetKeyDown is true during the next frame only.</summary>
        public static void Key(KeyCode key) { Input.PressKey(key); }

        /// <summary>A UI click on an active object: it goes to the nearest object (itself or a parent) with a click
        /// handler; a Button there runs onClick if interactable, every IPointerClickHandler gets OnPointerClick.</summary>
        public static void Click(GameObject ui)
        {
            if (ui == null || !Engine.IsLive(ui))
            {
                return;
            }
            for (Transform t = ui.transform; t != null; t = t.parent)
            {
                IPointerClickHandler[] handlers = t.gameObject.GetComponents<IPointerClickHandler>();
                if (handlers.Length == 0)
                {
                    continue;
                }
                var data = new PointerEventData();
                foreach (IPointerClickHandler h in handlers)
                {
                    var b = h as Behaviour;
                    if (b != null && (!b.isActiveAndEnabled || b.m_Destroyed))
                    {
                        continue;
                    }
                    try
                    {
                        h.OnPointerClick(data);
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
                return;
            }
        }
    }
}
