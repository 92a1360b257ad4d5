// Stand-in for UnityEngine: Camera (orthographic), renderers (sorting, bounds, isVisible), Sprite, TextMesh, ParticleSystem.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;

        /// <summary>The first enabled camera on an active scene object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.s_Cameras)
                {
                    if (!c.m_Destroyed && c.enabled && c.m_GameObject.CompareTag("MainCamera") && Engine.IsLive(c.m_GameObject))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>Always drawn orthographically here.</summary>
        public bool orthographic { set { } }
        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        /// <summary>
        /// Read-only in this stub; Unity's farClipPlane can also be set.
        /// </summary>
        public float farClipPlane { get { return m_FarClipPlane; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var offset = new Vector3((v.x * 2f - 1f) * m_OrthographicSize * aspect, (v.y * 2f - 1f) * m_OrthographicSize, v.z);
            return transform.position + transform.rotation * offset;
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(local.x / (m_OrthographicSize * aspect) * 0.5f + 0.5f, local.y / m_OrthographicSize * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, m_NearClipPlane)), transform.rotation * Vector3.forward);
        }

        /// <summary>The world rectangle the camera sees (x/y).</summary>
        internal Bounds View
        {
            get
            {
                Vector3 c = transform.position;
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(2f * m_OrthographicSize * aspect, 2f * m_OrthographicSize, float.PositiveInfinity));
            }
        }
    }

    public class Renderer : Component
    {
        /// <summary>The project's sorting layers, back to front.</summary>
        internal static readonly string[] SortingLayers =
            { "Default", "Back", "PreMiddle", "Middle", "UpperMiddle", "Front", "Mother", "Father", "Hippo", "George", "interface" };

        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;
        bool m_Visible;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = Array.IndexOf(SortingLayers, value) >= 0 ? value : "Default"; }
        }

        /// <summary>Set by the last drawn frame: active, with something to draw, in the main camera's view.</summary>
        public bool isVisible { get { return m_Visible; } }

        /// <summary>The drawn area in the object's own space (a sprite's bounds for a SpriteRenderer).</summary>
        public virtual Bounds localBounds { get { return default(Bounds); } }

        /// <summary>World axis-aligned box around localBounds as placed by the transform.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds lb = localBounds;
                Vector3 c = lb.center, e = lb.extents;
                Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
                Vector3 max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
                    Vector3 w = transform.TransformPoint(corner);
                    min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
                    max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal virtual bool HasContent { get { return true; } }

        /// <summary>Front-most first: sorting layer, then sortingOrder (higher in front), then z (smaller in front).
        /// An object without a renderer of its own or above counts as the Default layer, order 0.</summary>
        internal static int CompareFrontFirst(GameObject a, GameObject b)
        {
            Renderer ra = a.GetComponentInParent<Renderer>(), rb = b.GetComponentInParent<Renderer>();
            int la = ra != null ? Array.IndexOf(SortingLayers, ra.m_SortingLayerName) : 0;
            int lb = rb != null ? Array.IndexOf(SortingLayers, rb.m_SortingLayerName) : 0;
            if (la != lb)
            {
                return lb.CompareTo(la);
            }
            int oa = ra != null ? ra.m_SortingOrder : 0, ob = rb != null ? rb.m_SortingOrder : 0;
            if (oa != ob)
            {
                return ob.CompareTo(oa);
            }
            return a.transform.position.z.CompareTo(b.transform.position.z);
        }

        /// <summary>
        /// Only the main camera counts in this stub; Unity's isVisible is true when any camera, the
        /// scene view included, may see the renderer.
        /// </summary>
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            Bounds view = cam != null ? cam.View : default(Bounds);
            foreach (Renderer r in Engine.s_Renderers.ToArray())
            {
                if (r.m_Destroyed)
                {
                    continue;
                }
                bool live = Engine.IsLive(r.m_GameObject);
                bool vis = cam != null && live && r.HasContent && Overlaps(r.bounds, view);
                if (vis != r.m_Visible)
                {
                    r.m_Visible = vis;
                    // Only OnBecameVisible is sent here; Unity also sends OnBecameInvisible when a
                    // renderer stops being visible.
                    if (live && vis)
                    {
                        r.m_GameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        static bool Overlaps(Bounds a, Bounds view)
        {
            return a.min.x <= view.max.x && a.max.x >= view.min.x && a.min.y <= view.max.y && a.max.y >= view.min.y;
        }
    }

    public sealed class Sprite : Object
    {
        Bounds m_Bounds;

        internal Sprite(string name, float width, float height)
        {
            this.name = name;
            m_Bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f));
        }

        /// <summary>Size in world units at scale 1, centred on the pivot.</summary>
        public Bounds bounds { get { return m_Bounds; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        public override Bounds localBounds
        {
            get { return m_Sprite != null ? m_Sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); }
        }

        internal override bool HasContent { get { return m_Sprite != null; } }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    /// <summary>No particles are drawn or simulated; Play and Emit have nothing to show.</summary>
    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// The value is dropped in this stub; Unity sets main.loop from it.
        /// </summary>
        public bool loop { set { } }

        public void Play()
        {
        }

        public void Emit(int count)
        {
        }
    }
}
