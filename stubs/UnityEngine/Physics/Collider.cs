// Stand-in for the Unity engine's Collider, BoxCollider, SphereCollider, CapsuleCollider and
// MeshCollider: simple shapes placed by their transform (position, rotation, lossyScale). A box is an
// oriented box, a mesh collider is the box of its mesh bounds (a unit cube by default) scaled by its
// object; bounds are the world axis-aligned box around the shape.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // The Rigidbody on this object or the nearest parent, as in the engine.
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// Unlike Unity, where a disabled collider or one on an inactive object reports empty
        /// bounds, every collider here reports the bounds of its shape whether or not it is
        /// enabled.
        /// </summary>
        public abstract Bounds bounds { get; }

        // The point of the shape nearest to `position` (the position itself when inside).
        public abstract Vector3 ClosestPoint(Vector3 position);

        internal abstract bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = ShapeMath.Normalize(ray.direction);
            if (!RayHit(ray.origin, dir, out float d, out Vector3 n) || d > maxDistance)
            {
                return false;
            }
            hitInfo = new RaycastHit(this, ray.origin + dir * d, n, d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return ShapeMath.BoxBounds(transform, center, size); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            return ShapeMath.BoxClosest(transform, center, size, position);
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            return ShapeMath.RayBox(transform, center, size, origin, dir, out distance, out normal);
        }
    }

    public class MeshCollider : Collider
    {
        /// <summary>
        /// convex is not read by any of the shape code here, so the same box stands in whether it
        /// is set or not; Unity uses the mesh's convex hull when it is set and its triangles when
        /// it is not.
        /// </summary>
        public bool convex;
        [SerializeField] private Mesh m_SharedMesh;

        // Like the engine, a mesh collider without its own mesh takes the one of its MeshFilter.
        public Mesh sharedMesh
        {
            // Unlike Unity, which copies the MeshFilter's mesh in once when the collider is added,
            // this fallback is read on every get, so setting sharedMesh to null still returns the
            // filter's mesh.
            get
            {
                if (m_SharedMesh == null)
                {
                    MeshFilter filter = GetComponent<MeshFilter>();
                    if (filter != null)
                    {
                        return filter.sharedMesh;
                    }
                }
                return m_SharedMesh;
            }
            set { m_SharedMesh = value; }
        }

        private Bounds LocalBox
        {
            get
            {
                Mesh mesh = sharedMesh;
                // Without any mesh this falls back to a unit cube that can still be hit and
                // overlapped, while in Unity a mesh collider with no mesh has no shape at all.
                return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
            }
        }

        public override Bounds bounds
        {
            get { Bounds b = LocalBox; return ShapeMath.BoxBounds(transform, b.center, b.size); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Bounds b = LocalBox;
            return ShapeMath.BoxClosest(transform, b.center, b.size, position);
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            Bounds b = LocalBox;
            return ShapeMath.RayBox(transform, b.center, b.size, origin, dir, out distance, out normal);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal Vector3 WorldCenter
        {
            get { return ShapeMath.ToWorld(new ShapeMath.Frame(transform), center); }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = ShapeMath.Abs(transform.lossyScale);
                return Math.Abs(radius) * Math.Max(s.x, Math.Max(s.y, s.z));
            }
        }

        public override Bounds bounds
        {
            get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(2f * r, 2f * r, 2f * r)); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 d = position - c;
            if (ShapeMath.Dot(d, d) <= r * r)
            {
                return position;
            }
            return c + ShapeMath.Normalize(d) * r;
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            return ShapeMath.RaySphere(WorldCenter, WorldRadius, origin, dir, out distance, out normal);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 = X, 1 = Y, 2 = Z axis

        // World segment ends and radius.
        internal void World(out Vector3 p0, out Vector3 p1, out float r)
        {
            ShapeMath.Frame f = new ShapeMath.Frame(transform);
            Vector3 s = ShapeMath.Abs(f.Scale);
            int dir = Math.Clamp(direction, 0, 2);
            float axisScale = ShapeMath.Get(s, dir);
            float radScale = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (i != dir)
                {
                    radScale = Math.Max(radScale, ShapeMath.Get(s, i));
                }
            }
            r = Math.Abs(radius) * radScale;
            float half = Math.Max(0f, Math.Abs(height) * axisScale * 0.5f - r);
            Vector3 c = ShapeMath.ToWorld(f, center);
            Vector3 axis = ShapeMath.Normalize(f.Rotation * ShapeMath.Axis(dir, 1f));
            p0 = c - axis * half;
            p1 = c + axis * half;
        }

        public override Bounds bounds
        {
            get
            {
                World(out Vector3 p0, out Vector3 p1, out float r);
                Vector3 e = new Vector3(r, r, r);
                return ShapeMath.FromMinMax(ShapeMath.Min(p0, p1) - e, ShapeMath.Max(p0, p1) + e);
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            World(out Vector3 p0, out Vector3 p1, out float r);
            Vector3 s = ShapeMath.ClosestOnSegment(p0, p1, position);
            Vector3 d = position - s;
            if (ShapeMath.Dot(d, d) <= r * r)
            {
                return position;
            }
            return s + ShapeMath.Normalize(d) * r;
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            World(out Vector3 p0, out Vector3 p1, out float r);
            return ShapeMath.RayCapsule(p0, p1, r, origin, dir, out distance, out normal);
        }
    }
}
