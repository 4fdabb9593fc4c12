// Stand-in for the Unity engine's Physics queries and contact messages (Physics, RaycastHit,
// Collision, ContactPoint, QueryTriggerInteraction). Queries answer from the collider shapes of
// active objects with enabled colliders, filtered by layer mask and trigger setting; raycasts do not
// hit a collider that contains their origin, and hits come sorted by distance. Physics.Step, run by
// the frame loop after each fixed step, sends OnCollisionEnter / OnTriggerEnter for newly
// overlapping pairs in which at least one collider has a Rigidbody.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>
    /// This stub carries only the collider, point, normal and distance, plus transform and
    /// rigidbody derived from the collider; Unity's RaycastHit also has members such as the
    /// triangle index and texture coordinates.
    /// </summary>
    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        // The Rigidbody's transform when the collider has one, else the collider's, as in the engine.
        public Transform transform
        {
            get
            {
                if (m_Collider == null)
                {
                    return null;
                }
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }

        public Rigidbody rigidbody
        {
            get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
        }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
            this.separation = separation;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        public float separation { get; }
    }

    // What the receiving object hit: the other collider, its body and the contact.
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity, Vector3 impulse, ContactPoint[] contacts)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
            this.impulse = impulse;
            this.contacts = contacts;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public Vector3 impulse { get; }
        public ContactPoint[] contacts { get; }
        public int contactCount { get { return contacts.Length; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }

        public ContactPoint GetContact(int index)
        {
            return contacts[index];
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        // ---- raycasts ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The array comes sorted nearest first because Cast sorts it, while Unity makes no
            // promise about the order of RaycastAll results.
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = ShapeMath.Normalize(direction);
            if (dir == Vector3.zero || maxDistance < 0f)
            {
                return hits;
            }
            foreach (Collider c in LiveColliders())
            {
                if (Accept(c, layerMask, q) && c.RayHit(origin, dir, out float d, out Vector3 n) && d <= maxDistance)
                {
                    hits.Add(new RaycastHit(c, origin + dir * d, n, d));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // ---- overlaps ----

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (Accept(c, layerMask, queryTriggerInteraction) && (c.ClosestPoint(position) - position).magnitude <= radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (Accept(c, layerMask, queryTriggerInteraction) && SegmentDistance(c, point0, point1, out _, out _) <= radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // Shortest distance between a segment and a (convex) collider, by alternating projections.
        private static float SegmentDistance(Collider c, Vector3 a, Vector3 b, out Vector3 onSegment, out Vector3 onCollider)
        {
            onSegment = ShapeMath.ClosestOnSegment(a, b, c.bounds.center);
            onCollider = c.ClosestPoint(onSegment);
            for (int i = 0; i < 16; i++)
            {
                Vector3 next = ShapeMath.ClosestOnSegment(a, b, onCollider);
                Vector3 nextOnCollider = c.ClosestPoint(next);
                bool settled = (next - onSegment).magnitude < 1e-5f;
                onSegment = next;
                onCollider = nextOnCollider;
                if (settled)
                {
                    break;
                }
            }
            return (onCollider - onSegment).magnitude;
        }

        // Whether two colliders touch (within the engine's default contact offset of 0.01), by
        // alternating projections from one to the other.
        private static bool Overlap(Collider a, Bounds boundsB, Collider b, out Vector3 point)
        {
            Vector3 onB = boundsB.center;
            point = onB;
            float last = float.PositiveInfinity;
            for (int i = 0; i < 16; i++)
            {
                Vector3 onA = a.ClosestPoint(onB);
                Vector3 next = b.ClosestPoint(onA);
                point = onA;
                float gap = (next - onA).magnitude;
                if (gap <= 0.01f)
                {
                    return true;
                }
                if (last - gap < 1e-3f)
                {
                    return false; // settled at a positive distance
                }
                last = gap;
                onB = next;
            }
            return false;
        }

        private static bool Accept(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << (c.gameObject.layer & 31))) == 0)
            {
                return false;
            }
            if (c.isTrigger)
            {
                return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            }
            return true;
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c != null && c.enabled && c.gameObject.activeInHierarchy)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // ---- contact messages ----

        private struct Pair : IEquatable<Pair>
        {
            public Collider A, B;

            public Pair(Collider a, Collider b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair p && Equals(p);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }

        // What the last step found for a pair whose bounds overlapped: reused while neither moved.
        private struct PairState
        {
            public Collider A;
            public Bounds BoundsA, BoundsB;
            public bool Touching;
            public Vector3 Point;
        }

        private static Dictionary<Pair, PairState> s_Known = new Dictionary<Pair, PairState>();

        /// <summary>
        /// Unlike Unity's simulation, this step sends only the Enter messages, never Stay or Exit,
        /// and it ignores the layer collision matrix and ignored collider pairs. A pair is tested
        /// only when the two colliders are on different bodies and at least one has a Rigidbody. It
        /// also needs a trigger or at least one non-kinematic body, and its bounds must overlap.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            Bounds[] boxes = new Bounds[n];
            float[] minX = new float[n];
            float[] maxX = new float[n];
            int[] order = new int[n];
            for (int i = 0; i < n; i++)
            {
                Rigidbody body = cols[i].attachedRigidbody;
                bodies[i] = body != null ? body : null;
                boxes[i] = cols[i].bounds;
                minX[i] = boxes[i].center.x - boxes[i].size.x * 0.5f;
                maxX[i] = boxes[i].center.x + boxes[i].size.x * 0.5f;
                order[i] = i;
            }
            // Sweep along x: only pairs whose x ranges overlap are looked at.
            Array.Sort(order, (p, q) => minX[p].CompareTo(minX[q]));

            Dictionary<Pair, PairState> known = new Dictionary<Pair, PairState>();
            List<(Collider, string, object)> messages = new List<(Collider, string, object)>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                for (int oj = oi + 1; oj < n && minX[order[oj]] <= maxX[i]; oj++)
                {
                    int j = order[oj];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (((object)ra == null && (object)rb == null) || ((object)ra != null && ReferenceEquals(ra, rb)))
                    {
                        continue;
                    }
                    Collider a = cols[i], b = cols[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = ((object)ra != null && !ra.isKinematic) || ((object)rb != null && !rb.isKinematic);
                    if (!trigger && !dynamic)
                    {
                        continue;
                    }
                    if (!ShapeMath.Intersects(boxes[i], boxes[j]))
                    {
                        continue;
                    }
                    Pair pair = new Pair(a, b);
                    bool wasTouching = s_Known.TryGetValue(pair, out PairState state) && state.Touching;
                    bool same = state.A != null && (ReferenceEquals(state.A, a)
                        ? state.BoundsA == boxes[i] && state.BoundsB == boxes[j]
                        : state.BoundsA == boxes[j] && state.BoundsB == boxes[i]);
                    if (!same)
                    {
                        state = new PairState { A = a, BoundsA = boxes[i], BoundsB = boxes[j] };
                        state.Touching = Overlap(a, boxes[j], b, out state.Point);
                    }
                    known[pair] = state;
                    if (!state.Touching || wasTouching)
                    {
                        continue;
                    }
                    Vector3 point = state.Point;
                    if (trigger)
                    {
                        messages.Add((a, "OnTriggerEnter", b));
                        messages.Add((b, "OnTriggerEnter", a));
                    }
                    else
                    {
                        Vector3 va = (object)ra != null ? ra.velocity : Vector3.zero;
                        Vector3 vb = (object)rb != null ? rb.velocity : Vector3.zero;
                        float ma = (object)ra != null && !ra.isKinematic ? Math.Max(ra.mass, 1e-3f) : 0f;
                        float mb = (object)rb != null && !rb.isKinematic ? Math.Max(rb.mass, 1e-3f) : 0f;
                        // Unity reports the impulse computed by its solver, whereas here it is the
                        // relative velocity times the reduced mass. For example, two dynamic
                        // bodies of mass 2 give m = 2·2/4 = 1, so va = (3,0,0) and vb = 0 give A
                        // an impulse of (-3,0,0) and B one of (3,0,0). Against a kinematic or
                        // body-less collider, m is simply the dynamic body's mass.
                        float m = ma > 0f && mb > 0f ? ma * mb / (ma + mb) : Math.Max(ma, mb);
                        Vector3 rel = va - vb;
                        // Unlike Unity's contacts, there is always exactly one contact point here.
                        // Its normal runs between the two bounds centres rather than along the
                        // touching surfaces, and its separation is always 0 instead of the
                        // measured penetration.
                        Vector3 normal = ShapeMath.Normalize(boxes[i].center - boxes[j].center);
                        Collision toA = new Collision(b, rel, rel * -m, new[] { new ContactPoint(point, normal, a, b, 0f) });
                        Collision toB = new Collision(a, rel * -1f, rel * m, new[] { new ContactPoint(point, normal * -1f, b, a, 0f) });
                        messages.Add((a, "OnCollisionEnter", toA));
                        messages.Add((b, "OnCollisionEnter", toB));
                    }
                }
            }
            s_Known = known;
            foreach ((Collider receiver, string message, object arg) in messages)
            {
                SendBoth(receiver, message, arg);
            }
        }

        // The message goes to the collider's object and, when different, to its Rigidbody's object.
        private static void SendBoth(Collider receiver, string message, object arg)
        {
            if (receiver == null || receiver.gameObject == null)
            {
                return;
            }
            receiver.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.gameObject, receiver.gameObject))
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
