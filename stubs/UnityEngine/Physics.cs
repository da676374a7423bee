// Stand-in for the Unity engine's physics queries (host program), headless: box and sphere colliders
// are oriented shapes in world space taken from their transform; the queries test them exactly.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Find(layerMask, c => c.HitsSphere(position, radius));
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1)
        {
            return OverlapBox(center, halfExtents, orientation, layerMask).Length > 0;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1)
        {
            return Find(layerMask, c => c.HitsBox(center, halfExtents, orientation));
        }

        /// <summary>
        /// With the default mask of -1 every layer can be hit. Unity's default for Raycast leaves
        /// out its Ignore Raycast layer (layer 2).
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
        }

        // The nearest hit; like the engine, a collider the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hit = new RaycastHit { distance = Mathf.Infinity };
            Vector3 dir = direction.normalized;
            foreach (Collider c in Find(layerMask, _ => true))
            {
                if (c.HitsRay(origin, dir, out float t) && t <= maxDistance && t < hit.distance)
                {
                    hit = new RaycastHit { point = origin + dir * t, distance = t, collider = c };
                }
            }
            return hit.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = -1)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        static Collider[] Find(int layerMask, System.Func<Collider, bool> test)
        {
            List<Collider> found = new List<Collider>();
            // Each collider's shape is read from its transform at query time, so a move made this
            // frame counts immediately. In Unity, with automatic transform syncing off, a moved
            // collider is seen only after the next simulation step or Physics.SyncTransforms.
            foreach (Collider c in Scene.ActiveComponents<Collider>())
            {
                if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && test(c))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // Sphere (world) against a box given by centre, half extents and rotation.
        internal static bool SphereBox(Vector3 p, float r, Vector3 c, Vector3 h, Quaternion q)
        {
            Vector3 d = Quaternion.Inverse(q) * (p - c);
            Vector3 near = new Vector3(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y), Mathf.Clamp(d.z, -h.z, h.z));
            return (d - near).sqrMagnitude <= r * r;
        }

        // Separating-axis test of two oriented boxes.
        internal static bool BoxBox(Vector3 ca, Vector3 ha, Quaternion qa, Vector3 cb, Vector3 hb, Quaternion qb)
        {
            Vector3[] a = { qa * Vector3.right, qa * Vector3.up, qa * Vector3.forward };
            Vector3[] b = { qb * Vector3.right, qb * Vector3.up, qb * Vector3.forward };
            List<Vector3> axes = new List<Vector3>(a);
            axes.AddRange(b);
            foreach (Vector3 x in a)
            {
                foreach (Vector3 y in b)
                {
                    axes.Add(Vector3.Cross(x, y));
                }
            }
            Vector3 t = cb - ca;
            foreach (Vector3 l in axes)
            {
                if (l.sqrMagnitude > 1e-8f && Mathf.Abs(Vector3.Dot(t, l)) > Reach(a, ha, l) + Reach(b, hb, l))
                {
                    return false;
                }
            }
            return true;
        }

        static float Reach(Vector3[] axes, Vector3 h, Vector3 l)
        {
            return Mathf.Abs(Vector3.Dot(axes[0], l)) * h.x + Mathf.Abs(Vector3.Dot(axes[1], l)) * h.y + Mathf.Abs(Vector3.Dot(axes[2], l)) * h.z;
        }

        // Slab test in box space; d is a unit direction, t the distance to the entry point.
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 h, Quaternion q, out float t)
        {
            Quaternion inv = Quaternion.Inverse(q);
            Vector3 lo = inv * (o - c), ld = inv * d;
            float[] po = { lo.x, lo.y, lo.z }, pd = { ld.x, ld.y, ld.z }, ph = { h.x, h.y, h.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            bool inside = true;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                inside &= Mathf.Abs(po[i]) <= ph[i];
                if (Mathf.Abs(pd[i]) < 1e-8f)
                {
                    if (Mathf.Abs(po[i]) > ph[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-ph[i] - po[i]) / pd[i], t2 = (ph[i] - po[i]) / pd[i];
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            t = tmin;
            return !inside && tmin <= tmax && tmin >= 0;
        }

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), k = m.sqrMagnitude - r * r, disc = b * b - k;
            t = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
            return k > 0 && b < 0 && disc >= 0;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        public abstract Bounds bounds { get; }

        internal abstract bool HitsSphere(Vector3 p, float r);
        internal abstract bool HitsBox(Vector3 c, Vector3 h, Quaternion q);
        internal abstract bool HitsRay(Vector3 o, Vector3 d, out float t);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 Centre => transform.TransformPoint(center);

        Vector3 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2;
            }
        }

        public override Bounds bounds
        {
            get
            {
                Quaternion q = transform.rotation;
                Vector3 h = Half, x = q * new Vector3(h.x, 0, 0), y = q * new Vector3(0, h.y, 0), z = q * new Vector3(0, 0, h.z);
                Vector3 e = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
                return new Bounds(Centre, e * 2);
            }
        }

        internal override bool HitsSphere(Vector3 p, float r) => Physics.SphereBox(p, r, Centre, Half, transform.rotation);
        internal override bool HitsBox(Vector3 c, Vector3 h, Quaternion q) => Physics.BoxBox(c, h, q, Centre, Half, transform.rotation);
        internal override bool HitsRay(Vector3 o, Vector3 d, out float t) => Physics.RayBox(o, d, Centre, Half, transform.rotation, out t);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        Vector3 Centre => transform.TransformPoint(center);

        float Radius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Bounds bounds => new Bounds(Centre, Vector3.one * Radius * 2);

        internal override bool HitsSphere(Vector3 p, float r) => (p - Centre).sqrMagnitude <= (r + Radius) * (r + Radius);
        internal override bool HitsBox(Vector3 c, Vector3 h, Quaternion q) => Physics.SphereBox(Centre, Radius, c, h, q);
        internal override bool HitsRay(Vector3 o, Vector3 d, out float t) => Physics.RaySphere(o, d, Centre, Radius, out t);
    }
}
