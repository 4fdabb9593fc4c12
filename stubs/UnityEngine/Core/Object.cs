// Stand-in for the Unity engine's UnityEngine.Object: the base of every engine object (GameObject,
// components, assets). Gives names, instance ids, Unity's "destroyed compares == null" semantics,
// Instantiate (deep clone of a whole object tree, references inside the tree re-pointed at the
// clones), Destroy (end of frame or after a delay), DontDestroyOnLoad and FindObject(s)OfType.
// Assets: a GameObject made with EngineHost.CreateAsset (or registered with Resources.Register) is an
// "asset" root: it and its children exist but never run (no lifecycle calls, not found by
// GameObject.Find / FindObjectsOfType); Instantiate of it (or of any object inside it) gives a live copy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        string objName = "";
        internal bool isDestroyed;
        internal int instanceId = nextId++;

        /// <summary>
        /// Reads and writes here even after the object is destroyed, while Unity throws
        /// MissingReferenceException.
        /// </summary>
        public virtual string name
        {
            get { return objName; }
            set { objName = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        public override string ToString() => IsDead(this) ? "null" : name + " (" + GetType().FullName + ")";

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && IsDead(this);
        }

        public override int GetHashCode() => instanceId;

        internal static bool IsDead(Object o) => (object)o == null || o.isDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aDead = IsDead(a);
            bool bDead = IsDead(b);
            if (aDead || bDead)
            {
                return aDead && bDead;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsDead(o);

        // ---- Instantiate ----

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, null, false, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Instantiate(original, parent, false, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Instantiate(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent, false, position, rotation);

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsDead(obj))
            {
                return;
            }
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is not passed on here. Unity refuses to destroy an asset unless it
        /// is true, and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsDead(obj))
            {
                return;
            }
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsDead(go))
            {
                return;
            }
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (Object o in EngineHost.FindObjects(typeof(T), includeInactive))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineHost.FindObjects(typeof(T), includeInactive))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineHost.FindObjects(type, false))
            {
                return o;
            }
            return null;
        }

        public static Object[] FindObjectsOfType(Type type) => EngineHost.FindObjects(type, false).ToArray();
    }
}
