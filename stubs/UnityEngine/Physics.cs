// Stand-in for UnityEngine: 2D colliders, point queries, Rigidbody2D motion (no collisions); 3D BoxCollider raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;

        /// <summary>
        /// Write-only in this stub; Unity's offset can also be read.
        /// </summary>
        public Vector2 offset { set { m_Offset = value; } }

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

        public Vector2 size { set { m_Size = value; } }

        internal override bool Contains(Vector2 p)
        {
            return Mathf.Abs(p.x) <= Mathf.Abs(m_Size.x) * 0.5f && Mathf.Abs(p.y) <= Mathf.Abs(m_Size.y) * 0.5f;
        }
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] bool m_IsKinematic;
        Vector2 m_Velocity;
        Vector2 m_Force;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

        public void AddForce(Vector2 force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            m_Force += force;
        }

        internal void Step(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            if (!m_IsKinematic)
            {
                // Forces act here as accelerations with no mass and a gravity scale of 1, which
                // matches Unity only for a body of mass 1 and gravity scale 1; no collisions are
                // resolved.
                m_Velocity += (Physics2D.gravity + m_Force) * dt;
            }
            m_Force = Vector2.zero;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + m_Velocity.x * dt, p.y + m_Velocity.y * dt, p.z);
        }
    }

    /// <summary>
    /// The point is always the query origin in this stub; Unity's RaycastHit2D also reports normal,
    /// distance and fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>Point query only (direction zero): every collider at origin, front-most first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // A non-zero direction throws in this stub, and distance is never used; Unity casts a
            // ray along the direction up to that distance.
            if (direction != Vector2.zero)
            {
                throw new ArgumentException("This stand-in answers point queries only (direction zero).");
            }
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in At(origin, layerMask))
            {
                hits.Add(new RaycastHit2D { collider = c, point = origin });
            }
            return hits.ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            List<Collider2D> all = At(point, layerMask);
            return all.Count > 0 ? all[0] : null;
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
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 size { set { m_Size = value; } }

        internal override float Hit(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            if (s.x == 0f || s.y == 0f)
            {
                return -1f;
            }
            // In the box's local space the ray stays a line with the same parameter t.
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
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

    /// <summary>
    /// Only collider is filled in this stub; Unity's RaycastHit also reports point, normal and
    /// distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>The nearest enabled 3D collider on an active scene object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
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
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
