// Stand-in for the Unity engine's GameObject: name, tag, layer, active state (activeSelf and
// activeInHierarchy), its components (AddComponent runs Awake/OnEnable at once when the object is
// active), GetComponent(s)/InChildren/InParent, SendMessage/BroadcastMessage by method name, and
// GameObject.Find (active objects only, "a/b" paths as in Unity). Every GameObject is kept in the
// EngineHost registry until destroyed. A GameObject flagged as asset (EngineHost.CreateAsset) and
// everything under it is never active in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        internal bool destroyPending;

        /// <summary>
        /// Any string can be stored in tag here, whereas Unity throws when tag is set to a name not
        /// defined in the Tag Manager.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted here, whereas Unity only allows layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform))
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            Transform tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.gameObject = this;
            m_Transform = tr;
            this.components.Add(tr);
            EngineHost.Register(this);
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => !isDestroyed && ActiveIgnoringAsset && !IsInAsset;

        // Active flags of the chain, without the asset rule (used for includeInactive searches on assets).
        internal bool ActiveIgnoringAsset
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parentInternal)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool IsInAsset
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parentInternal)
                {
                    if (t.gameObject.isAsset)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (isDestroyed || m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            EngineHost.RefreshTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (isDestroyed)
            {
                throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform))
                {
                    return m_Transform;
                }
                ReplaceTransform(componentType);
                return m_Transform;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (need != null && GetComponent(need) == null)
                    {
                        AddComponent(need);
                    }
                }
            }
            // No DisallowMultipleComponent check is made, so a second instance of such a type is
            // always added, whereas Unity refuses to add it and returns null.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            c.EngineAttach();
            if (c is MonoBehaviour mb)
            {
                mb.EngineRefresh();
            }
            return c;
        }

        // A RectTransform replaces the plain Transform, keeping place, parent and children.
        internal void ReplaceTransform(Type transformType)
        {
            Transform old = m_Transform;
            Transform tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.gameObject = this;
            tr.CopyTransformFrom(old);
            components[components.IndexOf(old)] = tr;
            m_Transform = tr;
            old.isDestroyed = true;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (c.GetType().Name == type && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    results.Add(t);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        bool Searchable(bool includeInactive) => includeInactive || (IsInAsset ? ActiveIgnoringAsset : activeInHierarchy);

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (Searchable(includeInactive))
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in m_Transform.children.ToArray())
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in GetComponentsInChildren<Component>(includeInactive))
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(results, includeInactive);
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (Searchable(includeInactive))
            {
                foreach (Component c in components)
                {
                    if (c is T t && !c.isDestroyed)
                    {
                        list.Add(t);
                    }
                }
            }
            foreach (Transform child in m_Transform.children.ToArray())
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.parentInternal)
            {
                if (t.gameObject.Searchable(includeInactive))
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.parentInternal)
            {
                if (t.gameObject.Searchable(includeInactive))
                {
                    list.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = DeliverMessage(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.parentInternal)
            {
                received |= t.gameObject.DeliverMessage(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = BroadcastInternal(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        bool BroadcastInternal(string methodName, object parameter)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool received = DeliverMessage(methodName, parameter);
            foreach (Transform child in m_Transform.children.ToArray())
            {
                received |= child.gameObject.BroadcastInternal(methodName, parameter);
            }
            return received;
        }

        // Calls the method on every MonoBehaviour of this object (disabled ones too, as in Unity).
        internal bool DeliverMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                {
                    received |= EngineHost.CallMethod(mb, methodName, value, true);
                }
            }
            return received;
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            List<string> segments = new List<string>();
            foreach (string p in parts)
            {
                if (p.Length > 0)
                {
                    segments.Add(p);
                }
            }
            if (segments.Count == 0)
            {
                return null;
            }
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.name != segments[segments.Count - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = segments.Count - 2; i >= 0; i--)
                {
                    t = t.parentInternal;
                    if (t == null || t.gameObject.name != segments[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!rooted || t.parentInternal == null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }
}
