// Stand-in for the Unity engine's Component and Behaviour: a component lives on one GameObject and
// forwards tag, name, GetComponent*, SendMessage to it. Behaviour adds `enabled` (a MonoBehaviour gets
// OnEnable/OnDisable when it changes). Stand-in components (Rigidbody, NavMeshAgent, Animator...)
// override the internal hooks EngineAttach (once on its object), EngineUpdate / EngineFixedUpdate
// (called each frame / fixed step while enabled on an active object) and EngineIsEnabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            internal set { m_GameObject = value; }
        }

        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set
            {
                if (m_GameObject != null)
                {
                    m_GameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        /// <summary>
        /// The tag is compared as a plain string with no check that it is defined, unlike Unity,
        /// which reports an error when CompareTag is given a tag that is not defined in the Tag
        /// Manager.
        /// </summary>
        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        internal virtual void EngineAttach()
        {
        }

        internal virtual void EngineUpdate()
        {
        }

        internal virtual void EngineFixedUpdate()
        {
        }

        internal virtual bool EngineIsEnabled => true;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);

        public Component GetComponent(string type) => m_GameObject.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();

        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);

        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);

        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);

        public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type);

        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) =>
            m_GameObject.GetComponentsInChildren(includeInactive, results);

        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);

        public T[] GetComponentsInParent<T>() => m_GameObject.GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);

        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            m_GameObject.SendMessage(methodName, value, options);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_GameObject.SendMessageUpwards(methodName, value, options);

        public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);

        public void BroadcastMessage(string methodName, object parameter) => m_GameObject.BroadcastMessage(methodName, parameter);

        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, options);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
            m_GameObject.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb)
                {
                    mb.EngineRefresh();
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !isDestroyed && m_GameObject != null && m_GameObject.activeInHierarchy;

        internal override bool EngineIsEnabled => m_Enabled;
    }
}
