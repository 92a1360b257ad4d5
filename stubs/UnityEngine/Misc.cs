// Stand-in for UnityEngine: Input (touch, mouse, keys), Screen, Application, Debug, PlayerPrefs, Resources, SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Space = 32
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>One finger as a phone gives it; the same finger presses mouse button 0.</summary>
    public static class Input
    {
        enum Kind { Down, Move, Up }

        static readonly Queue<KeyValuePair<Kind, Vector2>> s_Events = new Queue<KeyValuePair<Kind, Vector2>>();
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static bool s_HasTouch;
        static Touch s_Touch;
        static bool s_MouseDown;
        static bool s_MouseUp;
        static Vector3 s_MousePosition;

        /// <summary>
        /// At most one touch exists here, unlike Unity, which reports every finger on a multi-touch
        /// screen.
        /// </summary>
        public static int touchCount { get { return s_HasTouch ? 1 : 0; } }
        /// <summary>
        /// Changes only when the host queues a touch down or move, unlike Unity, where it follows
        /// the real pointer.
        /// </summary>
        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static Touch GetTouch(int index)
        {
            if (!s_HasTouch || index != 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return s_Touch;
        }

        /// <summary>
        /// Only button 0 ever reports a press or release here; Unity also tracks buttons 1 and 2,
        /// which are always false in this stub.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        internal static void Queue(int kind, Vector2 position)
        {
            s_Events.Enqueue(new KeyValuePair<Kind, Vector2>((Kind)kind, position));
        }

        internal static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }

        /// <summary>Applies the host's queued input: at most one begin or end of the touch per frame.</summary>
        internal static void BeginFrame()
        {
            s_MouseDown = false;
            s_MouseUp = false;
            if (s_HasTouch)
            {
                if (s_Touch.phase == TouchPhase.Ended || s_Touch.phase == TouchPhase.Canceled)
                {
                    s_HasTouch = false;
                }
                else
                {
                    s_Touch.phase = TouchPhase.Stationary;
                    s_Touch.deltaPosition = Vector2.zero;
                }
            }
            while (s_Events.Count > 0)
            {
                KeyValuePair<Kind, Vector2> e = s_Events.Peek();
                if (e.Key == Kind.Down)
                {
                    if (s_HasTouch)
                    {
                        // a new finger while one is down: the old one ends this frame
                        s_Touch.phase = TouchPhase.Ended;
                        s_MouseUp = true;
                        break;
                    }
                    s_Events.Dequeue();
                    s_HasTouch = true;
                    s_Touch = new Touch { position = e.Value, deltaPosition = Vector2.zero, phase = TouchPhase.Began };
                    s_MouseDown = true;
                    s_MousePosition = e.Value;
                    break;
                }
                if (e.Key == Kind.Move)
                {
                    if (s_HasTouch && s_Touch.phase == TouchPhase.Began)
                    {
                        break;
                    }
                    s_Events.Dequeue();
                    s_MousePosition = e.Value;
                    if (s_HasTouch)
                    {
                        s_Touch.deltaPosition += e.Value - s_Touch.position;
                        s_Touch.position = e.Value;
                        s_Touch.phase = TouchPhase.Moved;
                    }
                    continue;
                }
                if (s_HasTouch && (s_Touch.phase == TouchPhase.Began || s_Touch.phase == TouchPhase.Moved))
                {
                    break;
                }
                s_Events.Dequeue();
                if (s_HasTouch)
                {
                    s_Touch.phase = TouchPhase.Ended;
                    s_MouseUp = true;
                    break;
                }
            }
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
        }

        internal static void Clear()
        {
            s_Events.Clear();
            s_PendingKeys.Clear();
            s_KeysDown.Clear();
            s_HasTouch = false;
            s_MouseDown = false;
            s_MouseUp = false;
            s_MousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the current window or device size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        /// <summary>
        /// Only logs the address; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Host.Log("url " + url); }

        /// <summary>Logs "quit"; as on a phone, the preferences are written.</summary>
        public static void Quit()
        {
            // Unlike Unity, the player is not closed: this only logs and saves, and frames go on
            // if the host keeps stepping them.
            Host.Log("quit");
            PlayerPrefs.Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Host.Log("error " + (message == null ? "Null" : message.ToString())); }
    }

    /// <summary>
    /// Kept in memory, read from the file at first use and written by Save. The file is the
    /// environment variable PLAYERPREFS_FILE, else ./PlayerPrefs.txt; one "kind&lt;TAB&gt;key&lt;TAB&gt;value" a line.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        /// <summary>
        /// A text file chosen by PLAYERPREFS_FILE or else placed in the working folder, unlike
        /// Unity, which uses platform storage such as the Windows registry or a macOS plist.
        /// </summary>
        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt") : p;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[1]);
                            switch (parts[0])
                            {
                                case "i":
                                    s_Values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                                    break;
                                case "f":
                                    s_Values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                                    break;
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            var keys = new List<string>(Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = Values[key];
                if (v is int i)
                {
                    sb.Append("i\t").Append(Escape(key)).Append('\t').Append(i.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append("f\t").Append(Escape(key)).Append('\t').Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
                }
                sb.Append('\n');
            }
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
        }

        /// <summary>Host.Reset: the next use reads the file again, as a new start of the app.</summary>
        internal static void Forget() { s_Values = null; }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>Assets the host registered; an AudioClip nobody registered is a silent placeholder of one fixed length.</summary>
    public static class Resources
    {
        internal const float PlaceholderClipLength = 1f;
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, AudioClip> s_Placeholders = new Dictionary<string, AudioClip>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_Assets.TryGetValue(path, out Object asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            // Unlike Unity, which returns null for a path with no asset, an AudioClip request
            // always succeeds: a placeholder named after the last path segment is made once per
            // path and reused.
            if (systemTypeInstance == typeof(AudioClip))
            {
                if (!s_Placeholders.TryGetValue(path, out AudioClip clip))
                {
                    int slash = path.LastIndexOf('/');
                    clip = new AudioClip(slash >= 0 ? path.Substring(slash + 1) : path, PlaceholderClipLength);
                    s_Placeholders[path] = clip;
                }
                return clip;
            }
            return null;
        }

        internal static void Register(string path, Object asset) { s_Assets[path] = asset; }

        internal static void Clear()
        {
            s_Assets.Clear();
            s_Placeholders.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame: the old scene goes, the host's builder for the name runs.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
