// Stand-in for DOTween: DOPath, a constant-speed move through waypoints (Linear or CatmullRom) with waypoint callbacks.
using System;
using UnityEngine;

namespace DG.Tweening
{
    sealed class PathTweener : Tweener
    {
        readonly Transform transform;
        readonly Vector3[] waypoints;
        readonly PathType pathType;
        readonly int resolution;
        Vector3[] points;      // the start position, then the waypoints
        float[] lengths;       // way length at each sample; waypoint i is sample i * perSegment
        int perSegment;
        int lastWaypoint;
        float lastDistance;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType, int resolution)
            : base(transform, duration)
        {
            this.transform = transform;
            this.waypoints = waypoints;
            this.pathType = pathType;
            this.resolution = resolution;
        }

        protected override void Startup()
        {
            points = new Vector3[waypoints.Length + 1];
            points[0] = transform.position;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            perSegment = pathType == PathType.Linear ? 1 : Math.Max(1, resolution);
            int samples = waypoints.Length * perSegment + 1;
            lengths = new float[samples];
            Vector3 prev = points[0];
            for (int k = 1; k < samples; k++)
            {
                Vector3 p = At((float)k / perSegment);
                lengths[k] = lengths[k - 1] + Vector3.Distance(prev, p);
                prev = p;
            }
            lastWaypoint = 0;
            lastDistance = 0;
            Fire(0);
        }

        protected override float Distance()
        {
            return lengths[lengths.Length - 1];
        }

        protected override void Apply(float e)
        {
            float total = lengths[lengths.Length - 1];
            float d = Math.Max(0f, Math.Min(total, e * total));
            int k = 0;
            while (k < lengths.Length - 2 && lengths[k + 1] <= d) k++;
            float span = lengths[k + 1] - lengths[k];
            float frac = span > 0 ? Math.Min(1f, (d - lengths[k]) / span) : 1f;
            transform.position = At((k + frac) / perSegment);

            if (d > lastDistance)
            {
                while (active && lastWaypoint < waypoints.Length && lengths[(lastWaypoint + 1) * perSegment] <= d)
                    Fire(++lastWaypoint);
            }
            else if (d < lastDistance)
            {
                while (active && lastWaypoint > 0 && lengths[(lastWaypoint - 1) * perSegment] >= d)
                    Fire(--lastWaypoint);
            }
            lastDistance = d;
        }

        void Fire(int waypoint)
        {
            if (onWaypointChange != null) onWaypointChange(waypoint);
        }

        // s: segment index plus the fraction inside it.
        Vector3 At(float s)
        {
            int last = points.Length - 1;
            int i = Math.Min((int)s, last - 1);
            float u = s - i;
            Vector3 p1 = points[i], p2 = points[i + 1];
            if (pathType == PathType.Linear)
                return p1 + (p2 - p1) * u;
            Vector3 p0 = points[Math.Max(i - 1, 0)], p3 = points[Math.Min(i + 2, last)];
            float u2 = u * u, u3 = u2 * u;
            return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2 + (p1 * 3f - p0 - p2 * 3f + p3) * u3) * 0.5f;
        }
    }
}
