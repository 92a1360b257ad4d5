// Stand-in for UnityEngine: 2D colliders, point queries, Rigidbody2D motion (no collisions); 3D BoxCollider raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        [SerializeField] bool m_IsTrigger;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>Whether the world point lies in the shape of this enabled collider on an active object (z ignored).</summary>
        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !Engine.IsLive(m_GameObject))
            {
                return false;
            }
            Transform t = transform;
            Vector3 s = t.lossyScale;
            if (s.x == 0f || s.y == 0f)
            {
                return false;
            }
            Vector3 local = t.InverseTransformPoint(new Vector3(point.x, point.y, t.position.z));
            return Contains(new Vector2(local.x - m_Offset.x, local.y - m_Offset.y));
        }

        /// <summary>Point in the shape's own space (offset removed).</summary>
        internal virtual bool Contains(Vector2 p) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override bool Contains(Vector2 p)
        {
            return Mathf.Abs(p.x) <= Mathf.Abs(m_Size.x) * 0.5f && Mathf.Abs(p.y) <= Mathf.Abs(m_Size.y) * 0.5f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool Contains(Vector2 p)
        {
            // Unity scales the circle by the larger of |x| and |y| scale; work in world units.
            Vector3 s = transform.lossyScale;
            float k = Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            var world = new Vector2(p.x * s.x, p.y * s.y);
            return world.magnitude <= m_Radius * k;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = new Vector2[0];

        public Vector2[] points { get { return m_Points; } set { m_Points = value ?? new Vector2[0]; } }

        internal override bool Contains(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = m_Points.Length - 1; i < m_Points.Length; j = i++)
            {
                Vector2 a = m_Points[i], b = m_Points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] bool m_Simulated = true;
        Vector2 m_Velocity;
        Vector2 m_Force;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; } }
        public RigidbodyType2D bodyType { get { return m_BodyType; } set { m_BodyType = value; } }

        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity += force / m_Mass;
            }
            else
            {
                m_Force += force;
            }
        }

        internal void Step(float dt)
        {
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static || dt <= 0f)
            {
                return;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                m_Velocity += (Physics2D.gravity * m_GravityScale + m_Force / m_Mass) * dt;
                m_Velocity *= 1f / (1f + m_Drag * dt);
            }
            m_Force = Vector2.zero;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.GetComponent<Rigidbody2D>() : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>Point query only (direction zero): every collider at origin, front-most first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            if (direction != Vector2.zero)
            {
                throw new ArgumentException("This stand-in answers point queries only (direction zero).");
            }
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in At(origin, layerMask))
            {
                hits.Add(new RaycastHit2D { collider = c, point = origin, distance = 0f });
            }
            return hits.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> all = At(point, layerMask);
            return all.Count > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            return At(point, layerMask).ToArray();
        }

        /// <summary>Enabled colliders on active scene objects in the mask that hold the point, front-most first.</summary>
        static List<Collider2D> At(Vector2 point, int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in Engine.s_Colliders2D.ToArray())
            {
                if (!c.m_Destroyed && c.enabled && Engine.IsLive(c.m_GameObject)
                    && (layerMask & (1 << c.m_GameObject.layer)) != 0 && c.OverlapPoint(point))
                {
                    list.Add(c);
                }
            }
            list.Sort((a, b) => Renderer.CompareFrontFirst(a.m_GameObject, b.m_GameObject));
            return list;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Engine.s_Bodies.ToArray())
            {
                if (!rb.m_Destroyed && Engine.IsLive(rb.m_GameObject))
                {
                    rb.Step(dt);
                }
            }
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>Distance along the ray to the shape, or -1.</summary>
        internal virtual float Hit(Ray ray) { return -1f; }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override float Hit(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            if (s.x == 0f || s.y == 0f)
            {
                return -1f;
            }
            // In the box's local space the ray stays a line with the same parameter t.
            Vector3 o = transform.InverseTransformPoint(ray.origin) - m_Center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - m_Center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { Mathf.Abs(m_Size.x) * 0.5f, Mathf.Abs(m_Size.y) * 0.5f, Mathf.Abs(m_Size.z) * 0.5f };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1e-12f)
                {
                    if (os[i] < -hs[i] || os[i] > hs[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            return tmax >= tmin && tmin >= 0f ? tmin : -1f;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>The nearest enabled 3D collider on an active scene object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            float best = float.PositiveInfinity;
            foreach (Collider c in Engine.s_Colliders.ToArray())
            {
                if (c.m_Destroyed || !c.enabled || !Engine.IsLive(c.m_GameObject) || (layerMask & (1 << c.m_GameObject.layer)) == 0)
                {
                    continue;
                }
                float d = c.Hit(ray);
                if (d >= 0f && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
