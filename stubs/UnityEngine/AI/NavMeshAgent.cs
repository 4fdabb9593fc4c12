// Stand-in for the Unity engine's NavMeshAgent, NavMeshPath and NavMeshPathStatus. The walkable
// surface is a flat plane at the agent's own height: the agent walks straight toward its
// destination at its speed (each frame, in EngineUpdate), keeping its y and turning toward where it
// walks; a point is reachable when it lies within the agent's height above or below it.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        internal void Set(NavMeshPathStatus newStatus, params Vector3[] points)
        {
            status = newStatus;
            m_Corners = points;
        }

        // Empties the path; it is no longer a complete path.
        public void ClearCorners()
        {
            m_Corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance = 0f;
        public float height = 2f;
        public float radius = 0.5f;
        public bool updatePosition = true;
        public bool updateRotation = true;

        [NonSerialized] private bool m_HasPath;
        [NonSerialized] private Vector3 m_Destination;
        [NonSerialized] private bool m_IsStopped;
        [NonSerialized] private Vector3 m_Velocity;

        private bool Active
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// True whenever the agent is enabled and active; Unity reports true only when the agent
        /// sits on a baked NavMesh.
        /// </summary>
        public bool isOnNavMesh
        {
            get { return Active; }
        }

        /// <summary>
        /// Always false, because paths are set at once; in Unity it can stay true for a while after
        /// SetDestination, while the path is still being computed.
        /// </summary>
        public bool pathPending
        {
            get { return false; }
        }

        public bool hasPath
        {
            get { return m_HasPath; }
        }

        public bool isStopped
        {
            get { return m_IsStopped; }
            set { m_IsStopped = value; }
        }

        // The destination on the agent's plane (its own y), as the engine reports the point on the mesh.
        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
        }

        public Vector3 desiredVelocity
        {
            get { return m_Velocity; }
        }

        // The next corner of the (straight) path: the destination, or the agent's own position.
        public Vector3 steeringTarget
        {
            get { return m_HasPath ? m_Destination : transform.position; }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Flat(m_Destination - transform.position).magnitude : 0f; }
        }

        private static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }

        private bool Reachable(Vector3 target)
        {
            return Math.Abs(target.y - transform.position.y) <= Math.Max(height, 0.1f);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!Active || !Reachable(target))
            {
                return false;
            }
            m_Destination = new Vector3(target.x, transform.position.y, target.z);
            m_HasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!Active || !Reachable(targetPosition))
            {
                path.Set(NavMeshPathStatus.PathInvalid);
                return false;
            }
            Vector3 start = transform.position;
            path.Set(NavMeshPathStatus.PathComplete, start, new Vector3(targetPosition.x, start.y, targetPosition.z));
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        internal override void EngineUpdate()
        {
            m_Velocity = Vector3.zero;
            if (!m_HasPath || m_IsStopped)
            {
                return;
            }
            Vector3 pos = transform.position;
            m_Destination.y = pos.y;
            Vector3 toGoal = Flat(m_Destination - pos);
            float distance = toGoal.magnitude;
            if (distance <= Math.Max(stoppingDistance, 1e-4f))
            {
                return;
            }
            Vector3 dir = toGoal / distance;
            // Velocity jumps straight to full speed and drops to zero on arrival, and acceleration
            // and radius are never read; Unity ramps speed with acceleration and uses radius to
            // steer around other agents.
            m_Velocity = dir * speed;
            float step = speed * Time.deltaTime;
            if (updatePosition)
            {
                float reach = distance - stoppingDistance;
                transform.position = step >= reach ? pos + dir * reach : pos + dir * step;
            }
            if (updateRotation && angularSpeed > 0f)
            {
                Vector3 fwd = Flat(transform.forward);
                float cos = fwd.magnitude > 1e-4f ? Math.Clamp(ShapeMath.Dot(ShapeMath.Normalize(fwd), dir), -1f, 1f) : -1f;
                float angle = (float)(Math.Acos(cos) * 180.0 / Math.PI);
                float turn = angularSpeed * Time.deltaTime;
                Quaternion look = Quaternion.LookRotation(dir);
                transform.rotation = angle <= turn ? look : Quaternion.Slerp(transform.rotation, look, turn / angle);
            }
        }
    }
}
