// Stand-in for the Unity engine's Resources: Load returns the asset that the host registered under
// that path with Resources.Register (a GameObject registered here becomes an asset: it exists but
// never runs; Instantiate gives live copies). Load<T> of a component type returns that component of
// a registered GameObject, as Unity does for prefabs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && !go.IsInAsset)
            {
                EngineHost.MakeAsset(go);
            }
            registry[Normalize(path)] = asset;
        }

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        static Object Convert(Object o, Type type)
        {
            if (Object.IsDead(o))
            {
                return null;
            }
            if (type.IsInstanceOfType(o))
            {
                return o;
            }
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            registry.TryGetValue(Normalize(path), out Object o);
            return Convert(o, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = Normalize(path);
            List<Object> list = new List<Object>();
            foreach (KeyValuePair<string, Object> kv in registry)
            {
                if (prefix.Length == 0 || kv.Key == prefix || kv.Key.StartsWith(prefix + "/"))
                {
                    Object o = Convert(kv.Value, systemTypeInstance);
                    if (o != null)
                    {
                        list.Add(o);
                    }
                }
            }
            return list.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                result[i] = (T)all[i];
            }
            return result;
        }

        /// <summary>
        /// Does nothing here, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Fixed at true here, with progress fixed at 1, whatever the operation. Unity's values
        /// follow the real operation.
        /// </summary>
        public bool isDone => true;

        public float progress => 1f;

        public bool allowSceneActivation { get; set; } = true;
    }
}
