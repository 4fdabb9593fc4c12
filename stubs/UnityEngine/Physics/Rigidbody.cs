// Stand-in for the Unity engine's Rigidbody and ForceMode. A non-kinematic body at rest stays where
// it is, as if it stood on the ground, until a velocity, AddForce or AddExplosionForce moves it; from
// then on it flies under gravity (there is no ground and no contact response). Forces are applied
// and the transform moved in the fixed step (EngineFixedUpdate).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic = false;
        public float maxDepenetrationVelocity = 10f;

        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] private Vector3 m_AngularVelocity;
        [NonSerialized] private Vector3 m_Accel;        // force / mass, applied over the next step
        [NonSerialized] private Vector3 m_DeltaV;       // impulse / mass and velocity changes
        [NonSerialized] private Vector3 m_AngularAccel;
        [NonSerialized] private Vector3 m_AngularDeltaV;
        [NonSerialized] private bool m_Moving;          // false while the body rests where it was placed

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                if (value != Vector3.zero && !isKinematic)
                {
                    m_Moving = true;
                }
            }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // The engine's sleeping state: true while the body rests.
        public bool IsSleeping()
        {
            return !m_Moving;
        }

        public void Sleep()
        {
            m_Moving = false;
            m_Velocity = Vector3.zero;
            m_AngularVelocity = Vector3.zero;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic || force == Vector3.zero)
            {
                return;
            }
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force / m; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force / m; break;
                default: m_DeltaV += force; break;
            }
            m_Moving = true;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic || torque == Vector3.zero)
            {
                return;
            }
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: m_AngularAccel += torque / m; break;
                case ForceMode.Acceleration: m_AngularAccel += torque; break;
                case ForceMode.Impulse: m_AngularDeltaV += torque / m; break;
                default: m_AngularDeltaV += torque; break;
            }
        }

        // As in the engine: no force beyond the radius, a force falling off linearly with the
        // distance from the explosion to the body's collider, pointing from the explosion centre
        // moved down by upwardsModifier towards the body.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 center = transform.position;
            Collider col = GetComponent<Collider>();
            Vector3 nearest = col != null && col.enabled ? col.ClosestPoint(explosionPosition) : center;
            float distance = (nearest - explosionPosition).magnitude;
            float scale = 1f;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius)
                {
                    return;
                }
                scale = 1f - distance / explosionRadius;
            }
            Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 dir = ShapeMath.Normalize(center - from);
            if (dir == Vector3.zero)
            {
                dir = Vector3.up;
            }
            AddForce(dir * (explosionForce * scale), mode);
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        internal override void EngineFixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (isKinematic)
            {
                m_Accel = m_DeltaV = m_AngularAccel = m_AngularDeltaV = Vector3.zero;
                return;
            }
            m_Velocity += m_Accel * dt + m_DeltaV;
            m_AngularVelocity += m_AngularAccel * dt + m_AngularDeltaV;
            m_Accel = m_DeltaV = m_AngularAccel = m_AngularDeltaV = Vector3.zero;
            if (!m_Moving)
            {
                return;
            }
            if (useGravity)
            {
                m_Velocity += Physics.gravity * dt;
            }
            m_Velocity *= 1f / (1f + Math.Max(0f, drag) * dt);
            m_AngularVelocity *= 1f / (1f + Math.Max(0f, angularDrag) * dt);
            transform.position += m_Velocity * dt;
            if (m_AngularVelocity != Vector3.zero)
            {
                // Small-step rotation by the angular velocity (radians per second).
                transform.rotation = Quaternion.Euler(m_AngularVelocity * (dt * 57.29578f)) * transform.rotation;
            }
        }
    }
}
