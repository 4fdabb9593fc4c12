// Stand-in for the Unity engine's Joint and FixedJoint: while connected, the object keeps the offset
// it had from the connected body when that body first moved, and shares its velocity, so a figure
// hanging on a rope follows the rope end; destroying the joint frees it.
using System;

namespace UnityEngine
{
    public class Joint : Component
    {
        [SerializeField] private Rigidbody m_ConnectedBody;
        [NonSerialized] private bool m_HasOffset;
        [NonSerialized] private Vector3 m_Offset;
        [NonSerialized] private Vector3 m_LastConnectedPosition;

        public Rigidbody connectedBody
        {
            get { return m_ConnectedBody; }
            set
            {
                m_ConnectedBody = value;
                m_HasOffset = false;
            }
        }

        internal override void EngineFixedUpdate()
        {
            Rigidbody other = m_ConnectedBody;
            if (other == null)
            {
                return;
            }
            Vector3 otherPos = other.transform.position;
            if (!m_HasOffset)
            {
                m_Offset = transform.position - otherPos;
                m_LastConnectedPosition = otherPos;
                m_HasOffset = true;
                return;
            }
            if (otherPos == m_LastConnectedPosition)
            {
                return;
            }
            m_LastConnectedPosition = otherPos;
            transform.position = otherPos + m_Offset;
            Rigidbody own = GetComponent<Rigidbody>();
            if (own != null && !own.isKinematic)
            {
                own.velocity = other.velocity;
            }
        }
    }

    public class FixedJoint : Joint
    {
    }
}
