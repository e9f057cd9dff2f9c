// Stand-in for Unity's Physics queries (UnityEngine physics module): rays and sphere casts against sphere and box colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics
    {
        // Unity's default query mask: every layer but "Ignore Raycast".
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance)
        {
            List<RaycastHit> hits = CastAll(origin, direction, 0f, maxDistance, DefaultRaycastLayers);
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }
            return count;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = CastAll(origin, direction, radius, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // Every enabled collider of an active object on a layer in the mask that the sweep reaches, nearest first.
        private static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f)
            {
                return hits;
            }
            Vector3 unit = direction.normalized;
            foreach (Collider collider in Engine.FindAll<Collider>(false))
            {
                if (!collider.enabled || ((1 << collider.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                float distance;
                Vector3 point;
                if (collider.Cast(origin, unit, radius, out distance, out point) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { m_Collider = collider, m_Point = point, m_Distance = distance });
                }
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits;
        }

        // Entry distance of a ray (unit direction) into a sphere of the given radius around the origin of
        // the coordinates; false if the ray starts inside or misses.
        internal static bool RaySphere(Vector3 offset, Vector3 direction, float radius, out float distance)
        {
            distance = 0f;
            float b = Vector3.Dot(offset, direction);
            float c = Vector3.Dot(offset, offset) - radius * radius;
            float disc = b * b - c;
            if (c <= 0f || disc < 0f)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0f;
        }

        // Entry distance of a ray into a box of half extents `half` centred at the origin, grown by `radius`
        // (the box swept by a sphere: three slabs, twelve edge cylinders, eight corner spheres). The ray
        // (o, unit d) is in the box's frame; false if it starts inside or misses.
        internal static bool RayRoundedBox(float[] o, float[] d, float[] half, float radius, out float distance)
        {
            distance = float.PositiveInfinity;
            if (RoundedBoxDistance(o, half, radius) <= 0f)
            {
                return false;
            }
            float[] ext = new float[3];
            for (int k = 0; k < 3; k++)
            {
                half.CopyTo(ext, 0);
                ext[k] += radius;
                float t;
                if (RaySlabs(o, d, ext, out t))
                {
                    distance = Math.Min(distance, t);
                }
            }
            if (radius > 0f)
            {
                for (int a = 0; a < 3; a++)
                {
                    int b = (a + 1) % 3;
                    int c = (a + 2) % 3;
                    for (int sb = -1; sb <= 1; sb += 2)
                    {
                        for (int sc = -1; sc <= 1; sc += 2)
                        {
                            float t;
                            if (RayEdgeCylinder(o, d, a, b, c, sb * half[b], sc * half[c], half[a], radius, out t))
                            {
                                distance = Math.Min(distance, t);
                            }
                        }
                    }
                }
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 offset = new Vector3(
                        o[0] - ((corner & 1) == 0 ? -half[0] : half[0]),
                        o[1] - ((corner & 2) == 0 ? -half[1] : half[1]),
                        o[2] - ((corner & 4) == 0 ? -half[2] : half[2]));
                    float t;
                    if (RaySphere(offset, new Vector3(d[0], d[1], d[2]), radius, out t))
                    {
                        distance = Math.Min(distance, t);
                    }
                }
            }
            return !float.IsPositiveInfinity(distance);
        }

        // Signed distance from p to the box of half extents `half` grown by `radius`.
        private static float RoundedBoxDistance(float[] p, float[] half, float radius)
        {
            float outside = 0f;
            float inside = float.NegativeInfinity;
            for (int k = 0; k < 3; k++)
            {
                float q = Math.Abs(p[k]) - half[k];
                outside += Math.Max(q, 0f) * Math.Max(q, 0f);
                inside = Math.Max(inside, q);
            }
            return (float)Math.Sqrt(outside) + Math.Min(inside, 0f) - radius;
        }

        // Slab test: entry distance (>= 0) into the axis-aligned box |p_k| <= ext_k.
        private static bool RaySlabs(float[] o, float[] d, float[] ext, out float distance)
        {
            float enter = 0f;
            float exit = float.PositiveInfinity;
            for (int k = 0; k < 3; k++)
            {
                if (d[k] == 0f)
                {
                    if (Math.Abs(o[k]) > ext[k])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (-ext[k] - o[k]) / d[k];
                float t2 = (ext[k] - o[k]) / d[k];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            distance = enter;
            return enter <= exit;
        }

        // Entry through the side of the cylinder of the given radius around the box edge parallel to axis a
        // at (cb, cc) in the other two axes, limited to the edge's length.
        private static bool RayEdgeCylinder(float[] o, float[] d, int a, int b, int c, float cb, float cc, float halfLength, float radius, out float distance)
        {
            distance = 0f;
            float ob = o[b] - cb;
            float oc = o[c] - cc;
            float qa = d[b] * d[b] + d[c] * d[c];
            if (qa < 1e-12f)
            {
                return false;
            }
            float qb = ob * d[b] + oc * d[c];
            float qc = ob * ob + oc * oc - radius * radius;
            float disc = qb * qb - qa * qc;
            if (disc < 0f)
            {
                return false;
            }
            distance = (-qb - (float)Math.Sqrt(disc)) / qa;
            return distance >= 0f && Math.Abs(o[a] + d[a] * distance) <= halfLength;
        }
    }
}
