// Stand-in for UnityEngine: the player loop (messages, coroutines, Invoke, Destroy, Instantiate, scene loading) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_WaitFrame;
        internal double m_WaitUntil;

        internal Coroutine()
        {
        }
    }

    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_TimeScale = 1f;
        internal static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }
    }

    /// <summary>The engine's own bookkeeping; the host reaches it through <see cref="Host"/>.</summary>
    internal static class Engine
    {
        internal const double Eps = 1e-6;

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Rate;
            public bool Dead;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        internal static readonly List<Renderer> s_Renderers = new List<Renderer>();
        internal static readonly List<Collider2D> s_Colliders2D = new List<Collider2D>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        internal static readonly List<Animator> s_Animators = new List<Animator>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_MethodCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();
        static string s_PendingScene;
        static int s_Defer;     // > 0 while a scene builder runs or a clone is being made: no Awake/OnEnable yet

        // ---- registration ----

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_Scripts.Add(mb);
            }
            if (c is Camera cam)
            {
                s_Cameras.Add(cam);
            }
            if (c is Renderer r)
            {
                s_Renderers.Add(r);
            }
            if (c is Collider2D c2)
            {
                s_Colliders2D.Add(c2);
            }
            if (c is Collider c3)
            {
                s_Colliders.Add(c3);
            }
            if (c is Rigidbody2D rb)
            {
                s_Bodies.Add(rb);
            }
            if (c is Animator an)
            {
                s_Animators.Add(an);
            }
            if (s_Defer == 0 && IsLive(c.m_GameObject))
            {
                Wake(c);
            }
        }

        /// <summary>Active in the hierarchy, in the scene (not an asset) and not destroyed.</summary>
        internal static bool IsLive(GameObject go)
        {
            return !go.m_Destroyed && go.activeInHierarchy && !go.IsAsset;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && !go.IsAsset)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (s_MethodCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_MethodCache[key] = found;
            return found;
        }

        internal static void Call(object target, MethodInfo m)
        {
            try
            {
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
        }

        /// <summary>A script's exception is logged and the frame goes on, as in Unity.</summary>
        internal static void LogException(Exception e)
        {
            string at = "";
            if (e.StackTrace != null)
            {
                string first = e.StackTrace.Split('\n')[0].Trim();
                at = " " + first;
            }
            Host.Log("exception " + e.GetType().Name + ": " + e.Message + at);
            Console.Error.WriteLine(e);
        }

        static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m != null)
            {
                Call(c, m);
            }
        }

        // ---- activation ----

        internal static void Activate(GameObject go)
        {
            if (s_Defer > 0 || !IsLive(go))
            {
                return;
            }
            WakeTree(go);
        }

        static void WakeTree(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
            {
                WakeTree(t.m_GameObject);
            }
        }

        static void Wake(Component c)
        {
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour)
                {
                    Send(c, "Awake");
                }
            }
            if (c is Behaviour b && b.enabled && !c.m_Live && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
            {
                c.m_Live = true;
                if (c is MonoBehaviour)
                {
                    Send(c, "OnEnable");
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Live)
                {
                    c.m_Live = false;
                    if (c is MonoBehaviour)
                    {
                        Send(c, "OnDisable");
                    }
                }
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                }
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
            {
                if (t.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(t.m_GameObject);
                }
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive && !now)
            {
                Deactivate(go);
            }
            else if (!wasActive && now)
            {
                Activate(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled)
            {
                if (s_Defer == 0 && b.m_Awoken && !b.m_Live && IsLive(b.m_GameObject))
                {
                    b.m_Live = true;
                    if (b is MonoBehaviour)
                    {
                        Send(b, "OnEnable");
                    }
                }
            }
            else if (b.m_Live)
            {
                b.m_Live = false;
                if (b is MonoBehaviour)
                {
                    Send(b, "OnDisable");
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (IsLive(go))
                {
                    Deactivate(go);
                }
                SendDestroy(go);
                if (go.m_Transform.m_Parent != null)
                {
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                }
                MarkDestroyed(go);
            }
            else
            {
                var c = (Component)obj;
                if (c.m_Live)
                {
                    c.m_Live = false;
                    if (c is MonoBehaviour)
                    {
                        Send(c, "OnDisable");
                    }
                }
                if (c.m_Awoken && c is MonoBehaviour)
                {
                    Send(c, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    CancelInvoke(mb);
                }
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken && !c.m_Destroyed && c is MonoBehaviour)
                {
                    Send(c, "OnDestroy");
                }
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
            {
                SendDestroy(t.m_GameObject);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                c.m_Live = false;
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    CancelInvoke(mb);
                }
            }
            foreach (Transform t in go.m_Transform.m_Children)
            {
                MarkDestroyed(t.m_GameObject);
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go != null)
            {
                go.m_Transform.root.m_GameObject.m_KeepOnLoad = true;
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, bool placeInWorld, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject can be cloned in this stub: a Component original fails this cast
            // with an InvalidCastException. Unity instead clones the component's whole GameObject
            // and returns the copied component.
            var src = (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            s_Defer++;
            try
            {
                root = CloneTree(src, null, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    foreach (FieldInfo f in SerializedFields(p.Key.GetType()))
                    {
                        f.SetValue(p.Value, CopyValue(f.GetValue(p.Key), map));
                    }
                }
                root.name = src.name + "(Clone)";
                Transform rt = root.m_Transform;
                if (placeInWorld)
                {
                    rt.position = position;
                    rt.rotation = rotation;
                }
                else
                {
                    rt.m_LocalPosition = src.m_Transform.position;
                    rt.m_LocalRotation = src.m_Transform.rotation;
                    rt.m_LocalScale = src.m_Transform.lossyScale;
                }
            }
            finally
            {
                s_Defer--;
            }
            Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            if (src.m_Transform is RectTransform)
            {
                go.m_Transform.ReplaceWithRect();
            }
            Transform t = go.m_Transform;
            t.m_LocalPosition = src.m_Transform.m_LocalPosition;
            t.m_LocalRotation = src.m_Transform.m_LocalRotation;
            t.m_LocalScale = src.m_Transform.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            map[src] = go;
            map[src.m_Transform] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                ComponentAdded(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                CloneTree(child.m_GameObject, t, map, pairs);
            }
            return go;
        }

        /// <summary>Fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_FieldCache.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly)
                    {
                        continue;
                    }
                    // Fields marked [NonSerialized] are not filtered out anywhere here, so a
                    // public one is copied into the clone. Unity does not serialize such a field,
                    // so on Instantiate the copy keeps the value its own constructor gives.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            FieldInfo[] arr = list.ToArray();
            s_FieldCache[type] = arr;
            return arr;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object uo)
            {
                return map.TryGetValue(uo, out object c) ? c : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine"))
            {
                return v;
            }
            if (t.IsArray)
            {
                var a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return n;
            }
            if (v is IList list)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                {
                    n.Add(CopyValue(e, map));
                }
                return n;
            }
            object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t))
            {
                f.SetValue(copy, CopyValue(f.GetValue(v), map));
            }
            return copy;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                co.m_WaitFrame = Time.s_FrameCount;
                co.m_WaitUntil = 0;
                if (y is WaitForSeconds w)
                {
                    co.m_WaitUntil = Time.s_Time + w.m_Seconds;
                    return;
                }
                if (y is IEnumerator e2)
                {
                    co.m_Stack.Push(e2);
                    continue;
                }
                // Any other yielded value, such as null, resumes the routine on a later frame.
                // This includes a Coroutine returned by StartCoroutine and an AsyncOperation.
                // Unity instead waits until that nested coroutine finishes or the operation
                // completes.
                return;
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner)
            {
                routine.m_Done = true;
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == owner)
                {
                    co.m_Done = true;
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_Time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (e.Owner == (object)owner)
                {
                    e.Dead = true;
                }
            }
        }

        // ---- scenes ----

        internal static void RegisterScene(string name, Action build) { s_SceneBuilders[name] = build; }
        internal static void LoadScene(string name) { s_PendingScene = name; }

        static void DoLoadScene(string name)
        {
            if (!s_SceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Host.Log("scene " + name);
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_IsAsset && !go.m_KeepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            s_Defer++;
            try
            {
                build();
            }
            finally
            {
                s_Defer--;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Transform.m_Parent == null)
                {
                    Activate(go);
                }
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = Host.FrameTime;
            Time.s_UnscaledTime += Host.FrameTime;
            Time.s_DeltaTime = Host.FrameTime * Time.s_TimeScale;
            Time.s_Time += Time.s_DeltaTime;
            Input.BeginFrame();

            // Start before the first Update (also for scripts enabled by another's Start)
            for (int i = 0; i < s_Scripts.Count; i++)
            {
                MonoBehaviour mb = s_Scripts[i];
                if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }

            // Physics advances once per frame by the scaled frame time, and no FixedUpdate message
            // is ever sent. Unity steps physics on the fixed timestep, possibly several times or
            // not at all in a frame, and calls FixedUpdate with each step.
            Physics2D.Step(Time.s_DeltaTime);
            if (Input.GetMouseButtonDown(0))
            {
                MouseDown();
            }

            // Update is the only per-frame script message this stub sends. Unity also calls
            // LateUpdate on every live script after Update and coroutines, and this loop never
            // does.
            RunScripts("Update");
            RunInvokes();
            RunCoroutines();
            Animator.StepAll(Time.s_DeltaTime);
            Renderer.UpdateVisibility();

            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                Object o = s_PendingDestroy[i];
                s_PendingDestroy.RemoveAt(i--);
                DestroyNow(o);
            }
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                DoLoadScene(scene);
            }
            Compact();
        }

        static void RunScripts(string message)
        {
            int count = s_Scripts.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = s_Scripts[i];
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                {
                    MethodInfo m = FindMethod(mb.GetType(), message);
                    if (m != null)
                    {
                        Call(mb, m);
                    }
                }
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                while (!e.Dead && e.Due <= Time.s_Time + Eps)
                {
                    if (e.Owner.m_Destroyed)
                    {
                        e.Dead = true;
                        break;
                    }
                    if (e.Rate > 0f)
                    {
                        e.Due += e.Rate;
                    }
                    else
                    {
                        e.Dead = true;
                    }
                    MethodInfo m = FindMethod(e.Owner.GetType(), e.Method);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                        e.Dead = true;
                        break;
                    }
                    Call(e.Owner, m);
                }
            }
            s_Invokes.RemoveAll(x => x.Dead);
        }

        static void RunCoroutines()
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine co = s_Coroutines[i];
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                if (Time.s_FrameCount > co.m_WaitFrame && Time.s_Time + Eps >= co.m_WaitUntil)
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(x => x.m_Done);
        }

        /// <summary>OnMouseDown to the front-most collider (2D, else 3D) under the mouse.</summary>
        static void MouseDown()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Vector3 world = cam.ScreenToWorldPoint(Input.mousePosition);
            int mask = ~(1 << 2);
            Collider2D c2 = Physics2D.OverlapPoint(world, mask);
            if (c2 != null)
            {
                c2.m_GameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                return;
            }
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, cam.farClipPlane, mask))
            {
                hit.collider.m_GameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
        }

        static void Compact()
        {
            if (Time.s_FrameCount % 60 != 0)
            {
                return;
            }
            s_Objects.RemoveAll(x => x.m_Destroyed);
            s_Scripts.RemoveAll(x => x.m_Destroyed);
            s_Cameras.RemoveAll(x => x.m_Destroyed);
            s_Renderers.RemoveAll(x => x.m_Destroyed);
            s_Colliders2D.RemoveAll(x => x.m_Destroyed);
            s_Colliders.RemoveAll(x => x.m_Destroyed);
            s_Bodies.RemoveAll(x => x.m_Destroyed);
            s_Animators.RemoveAll(x => x.m_Destroyed);
        }

        internal static void Reset()
        {
            // OnDestroy may make new objects (singletons); they go too
            for (int round = 0; round < 10; round++)
            {
                bool any = false;
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    {
                        any = true;
                        DestroyNow(go);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
            s_Objects.Clear();
            s_Scripts.Clear();
            s_Cameras.Clear();
            s_Renderers.Clear();
            s_Colliders2D.Clear();
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Animators.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_SceneBuilders.Clear();
            s_PendingScene = null;
            s_Defer = 0;
            Time.s_Time = 0;
            Time.s_UnscaledTime = 0;
            Time.s_DeltaTime = 0f;
            Time.s_UnscaledDeltaTime = 0f;
            Time.s_TimeScale = 1f;
            Time.s_FrameCount = 0;
            Input.Clear();
            Resources.Clear();
            PlayerPrefs.Forget();
        }
    }
}
