// Stand-in for the Unity engine's physics, plain: bodies move by velocity at the fixed step, box/sphere colliders, enter messages, bounces, raycasts; the 2D types only compile.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        [NonSerialized] public Vector3 velocity;
        /// <summary>
        /// Stored only: nothing here turns the body by angularVelocity, while Unity rotates a body
        /// by it on each physics step.
        /// </summary>
        [NonSerialized] public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;

        /// <summary>
        /// Velocity changes at once, so a read right after the call already sees the new value;
        /// Unity holds added forces until the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentT)
                {
                    foreach (Component c in t.gameObject.components)
                    {
                        if (c is Rigidbody rb && !rb.destroyed) return rb;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Physics.Shape s = Shape();
                return new Bounds(s.center, s.extents * 2f);
            }
        }

        internal abstract Physics.Shape Shape();
    }

    // World shape: centre moved with the transform, size scaled by lossyScale, box as the box of its rotated corners.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Contacts and raycasts both test this axis-aligned box, so a rotated box acts as the
        /// larger box around its corners; Unity tests the rotated box itself.
        /// </summary>
        internal override Physics.Shape Shape()
        {
            transform.World(out Vector3 p, out Quaternion q, out Vector3 s);
            Vector3 h = Vector3.Scale(size, s) * 0.5f;
            h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
            Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
            Vector3 e = new Vector3(
                Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
                Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
            return new Physics.Shape { center = p + q * Vector3.Scale(s, center), extents = e };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Physics.Shape Shape()
        {
            transform.World(out Vector3 p, out Quaternion q, out Vector3 s);
            float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Physics.Shape { sphere = true, center = p + q * Vector3.Scale(s, center), radius = r, extents = new Vector3(r, r, r) };
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform { get { Rigidbody rb = collider.attachedRigidbody; return rb != null ? rb.transform : collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                Rigidbody rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const float ContactOffset = 0.01f;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        private static readonly bool[,] ignored = new bool[32, 32];
        private static HashSet<long> previous = new HashSet<long>();
        private static readonly Dictionary<long, Bucket> grid = new Dictionary<long, Bucket>();
        private static readonly List<Entry> large = new List<Entry>(), moving = new List<Entry>(), found = new List<Entry>();
        private static readonly List<long> cellKeys = new List<long>();
        private static int stamp, stepStamp;

        private sealed class Bucket
        {
            public int stamp;
            public readonly List<Entry> items = new List<Entry>();
        }

        internal struct Shape
        {
            public bool sphere;
            public Vector3 center;
            public Vector3 extents;
            public float radius;
        }

        private sealed class Entry
        {
            public Collider col;
            public Rigidbody body;
            public Shape shape;
            public int layer;
            public int index;
            public int seen;
        }

        // Stands for the project's layer collision matrix.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];

        internal static void ResetContacts() => previous.Clear();

        private static bool Live(Component c) => !c.destroyed && c.go.activeInHierarchy;

        internal static void Step(float dt)
        {
            if (!EngineHost.bodies.Exists(Live))
            {
                previous.Clear();
                return;
            }
            stepStamp++;
            large.Clear();
            moving.Clear();
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.enabled || !Live(c)) continue;
                Rigidbody rb = c.attachedRigidbody;
                var e = new Entry { col = c, body = rb != null && Live(rb) ? rb : null, shape = c.Shape(), layer = c.go.layer, index = moving.Count };
                if (e.body != null) moving.Add(e);
                else Insert(e);
            }
            var current = new HashSet<long>();
            var started = new List<KeyValuePair<Entry, Entry>>();
            foreach (Rigidbody rb in EngineHost.bodies.ToArray())
            {
                if (!rb.isKinematic && Live(rb)) Move(rb, dt, current, started);
            }
            foreach (Entry a in moving)
            {
                foreach (Entry b in Nearby(a.shape))
                {
                    if (!ReferenceEquals(b.body, a.body) && (b.body == null || a.index < b.index) && !ignored[a.layer, b.layer]
                        && Penetration(a.shape, b.shape, out _) > -ContactOffset)
                    {
                        Touch(a, b, current, started);
                    }
                }
            }
            HashSet<long> before = previous;
            previous = current;
            foreach (var p in started)
            {
                // Only enter messages come out of a step: a pair that stays in touch or comes
                // apart gets nothing, whereas Unity also sends OnCollisionStay, OnCollisionExit,
                // OnTriggerStay and OnTriggerExit.
                if (!before.Contains(Key(p.Key, p.Value))) Enter(p.Key, p.Value);
            }
        }

        // Colliders without a body go in a grid of 4-unit cells (very large ones in a list of their own).
        private static void Insert(Entry e)
        {
            List<long> cells = Cells(e.shape);
            if (cells == null)
            {
                large.Add(e);
                return;
            }
            foreach (long key in cells)
            {
                if (!grid.TryGetValue(key, out Bucket b)) grid[key] = b = new Bucket();
                if (b.stamp != stepStamp)
                {
                    b.stamp = stepStamp;
                    b.items.Clear();
                }
                b.items.Add(e);
            }
        }

        private static List<long> Cells(Shape s)
        {
            Vector3 lo = (s.center - s.extents) / 4f, hi = (s.center + s.extents) / 4f;
            int x0 = (int)Math.Floor(lo.x - 0.01f), y0 = (int)Math.Floor(lo.y - 0.01f), z0 = (int)Math.Floor(lo.z - 0.01f);
            int x1 = (int)Math.Floor(hi.x + 0.01f), y1 = (int)Math.Floor(hi.y + 0.01f), z1 = (int)Math.Floor(hi.z + 0.01f);
            if ((long)(x1 - x0 + 1) * (y1 - y0 + 1) * (z1 - z0 + 1) > 512) return null;
            cellKeys.Clear();
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    for (int z = z0; z <= z1; z++)
                    {
                        cellKeys.Add(((long)(x & 0x1FFFFF) << 42) | ((long)(y & 0x1FFFFF) << 21) | (long)(z & 0x1FFFFF));
                    }
                }
            }
            return cellKeys;
        }

        // The colliders that may touch the shape: those in its grid cells, the very large ones and every one on a body.
        private static List<Entry> Nearby(Shape s)
        {
            stamp++;
            found.Clear();
            found.AddRange(large);
            foreach (long key in Cells(s) ?? new List<long>(grid.Keys))
            {
                if (!grid.TryGetValue(key, out Bucket b) || b.stamp != stepStamp) continue;
                foreach (Entry e in b.items)
                {
                    if (e.seen != stamp)
                    {
                        e.seen = stamp;
                        found.Add(e);
                    }
                }
            }
            found.AddRange(moving);
            return found;
        }

        // Moves the body in small steps (so fast ones do not pass through thin colliders), pushing it out of solids and reflecting its velocity.
        private static void Move(Rigidbody rb, float dt, HashSet<long> current, List<KeyValuePair<Entry, Entry>> started)
        {
            if (rb.useGravity) rb.velocity += gravity * dt;
            var own = moving.FindAll(e => ReferenceEquals(e.body, rb));
            float size = float.MaxValue;
            foreach (Entry e in own)
            {
                size = Math.Min(size, Math.Min(e.shape.extents.x, Math.Min(e.shape.extents.y, e.shape.extents.z)));
            }
            float distance = rb.velocity.magnitude * dt;
            int n = own.Count == 0 || size <= 0f ? 1 : Math.Clamp((int)Math.Ceiling(distance / size), 1, 32);
            Transform t = rb.transform;
            for (int k = 0; k < n; k++)
            {
                t.position += rb.velocity * (dt / n);
                foreach (Entry e in own)
                {
                    e.shape = e.col.Shape();
                    foreach (Entry o in Nearby(e.shape))
                    {
                        if (ReferenceEquals(o.body, rb) || ignored[e.layer, o.layer]) continue;
                        float pen = Penetration(e.shape, o.shape, out Vector3 normal);
                        if (pen <= 0f) continue;
                        Touch(e, o, current, started);
                        // A lighter moving body (a ball) does not throw back a heavier one (a falling brick).
                        if (!e.col.isTrigger && !o.col.isTrigger && (o.body == null || o.body.isKinematic || o.body.mass >= rb.mass))
                        {
                            // Only this body is pushed out and bounced, and the other body keeps
                            // its place and velocity, while Unity lets both bodies react by their
                            // masses.
                            t.position += normal * pen;
                            // The velocity is mirrored with no loss, so every solid contact is a
                            // full bounce; with Unity's default physics material, which has no
                            // bounciness, the body would not bounce back.
                            if (Vector3.Dot(rb.velocity, normal) < 0f) rb.velocity = Vector3.Reflect(rb.velocity, normal);
                            foreach (Entry m in own)
                            {
                                m.shape = m.col.Shape();
                            }
                        }
                    }
                }
            }
        }

        private static long Key(Entry a, Entry b)
        {
            long x = a.col.id, y = b.col.id;
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        private static void Touch(Entry a, Entry b, HashSet<long> current, List<KeyValuePair<Entry, Entry>> started)
        {
            if (current.Add(Key(a, b))) started.Add(new KeyValuePair<Entry, Entry>(a, b));
        }

        // Triggers need a body on one side; contacts need a body that is not kinematic.
        private static void Enter(Entry a, Entry b)
        {
            if (a.col.isTrigger || b.col.isTrigger)
            {
                Send(a, "OnTriggerEnter", b.col);
                Send(b, "OnTriggerEnter", a.col);
                return;
            }
            if ((a.body != null && !a.body.isKinematic) || (b.body != null && !b.body.isKinematic))
            {
                Send(a, "OnCollisionEnter", new Collision { collider = b.col });
                Send(b, "OnCollisionEnter", new Collision { collider = a.col });
            }
        }

        private static void Send(Entry e, string message, object arg)
        {
            if (Live(e.col)) EngineHost.SendToObject(e.col.go, message, arg);
            if (e.body != null && !ReferenceEquals(e.body.go, e.col.go) && Live(e.body)) EngineHost.SendToObject(e.body.go, message, arg);
        }

        // Depth of a inside b (negative: gap) and the normal that pushes a out of b.
        private static float Penetration(Shape a, Shape b, out Vector3 normal)
        {
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.center - b.center;
                float m = d.magnitude;
                normal = m > 1e-6f ? d / m : Vector3.up;
                return a.radius + b.radius - m;
            }
            if (a.sphere) return SphereBox(a, b, out normal);
            if (b.sphere)
            {
                float p = SphereBox(b, a, out normal);
                normal = -normal;
                return p;
            }
            Vector3 delta = a.center - b.center;
            float best = float.MaxValue;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float o = a.extents[i] + b.extents[i] - Math.Abs(delta[i]);
                if (o < best)
                {
                    best = o;
                    Vector3 n = Vector3.zero;
                    n[i] = delta[i] >= 0f ? 1f : -1f;
                    normal = n;
                }
            }
            return best;
        }

        private static float SphereBox(Shape s, Shape box, out Vector3 normal)
        {
            Vector3 lo = box.center - box.extents, hi = box.center + box.extents, c = s.center;
            Vector3 q = new Vector3(Math.Clamp(c.x, lo.x, hi.x), Math.Clamp(c.y, lo.y, hi.y), Math.Clamp(c.z, lo.z, hi.z));
            Vector3 d = c - q;
            float m = d.magnitude;
            if (m > 1e-6f)
            {
                normal = d / m;
                return s.radius - m;
            }
            float best = float.MaxValue;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float toLo = c[i] - lo[i], toHi = hi[i] - c[i];
                if (toLo < best)
                {
                    best = toLo;
                    Vector3 n = Vector3.zero;
                    n[i] = -1f;
                    normal = n;
                }
                if (toHi < best)
                {
                    best = toHi;
                    Vector3 n = Vector3.zero;
                    n[i] = 1f;
                    normal = n;
                }
            }
            return s.radius + best;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
            {
                if (!any || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    any = true;
                }
            }
            return any;
        }

        // Enabled colliders of active objects (triggers too); a collider holding the ray's origin is not hit.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in EngineHost.colliders.ToArray())
            {
                if (!c.enabled || !Live(c) || (layerMask & (1 << c.go.layer)) == 0) continue;
                Shape s = c.Shape();
                if (Hit(ray, s, out float t, out Vector3 n) && t <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c });
                }
            }
            return hits.ToArray();
        }

        private static bool Hit(Ray ray, Shape s, out float t, out Vector3 normal)
        {
            Vector3 o = ray.origin, d = ray.direction;
            normal = Vector3.zero;
            t = 0f;
            if (s.sphere)
            {
                Vector3 m = o - s.center;
                float b = Vector3.Dot(m, d), c = m.sqrMagnitude - s.radius * s.radius;
                float disc = b * b - c;
                if (c <= 0f || b > 0f || disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                normal = (ray.GetPoint(t) - s.center).normalized;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = s.center[i] - s.extents[i], hi = s.center[i] + s.extents[i];
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                }
                tmax = Math.Min(tmax, t2);
            }
            if (axis < 0 || tmin > tmax || tmin < 0f) return false;
            t = tmin;
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }
}
