// Stand-in for the Unity engine's object cloning behind Object.Instantiate: copies the whole tree
// (every child, every component, names, tags, layers, active flags, local transforms), then copies
// field values the way Unity's serializer does: for game scripts, public and [SerializeField] fields
// of serializable types (new component instances are constructed, so other fields keep their
// initializers); for the engine's own stand-in components, all their instance fields. Lists, arrays
// and [Serializable] classes are deep-copied; references to objects inside the copied tree (and
// delegate targets inside it) are re-pointed at the clones; references outside stay as they are.
// Finally Awake/OnEnable run on the clone if it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsDead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                return CloneAsset(original);
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneStructure(srcRoot, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyComponent(p.Key, p.Value, map);
            }
            clone.name = srcRoot.name + "(Clone)";
            clone.isAsset = false;
            Transform st = srcRoot.transform;
            Transform ct = clone.transform;
            ct.SetLocalRaw(st.localPosition, st.localRotation, st.localScale);
            if (parent != null)
            {
                ct.SetParentRaw(parent);
            }
            if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            else if (parent == null || worldSpace)
            {
                ct.position = st.position;
                ct.rotation = st.rotation;
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                if (!p.Value.isDestroyed)
                {
                    p.Value.EngineAttach();
                }
            }
            EngineHost.RefreshTree(clone);
            return (Object)map[original];
        }

        // Non-GameObject assets (materials, meshes...): a shallow field copy under a new identity.
        static Object CloneAsset(Object original)
        {
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { { original, copy } };
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(original), map, true));
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.isAsset = src.isAsset;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childClone = CloneStructure(child.gameObject, map, pairs);
                childClone.transform.SetParentRaw(go.transform);
                childClone.transform.SetLocalRaw(child.localPosition, child.localRotation, child.localScale);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb)
            {
                ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            }
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType || IsSerializedField(f))
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, engineType));
                    }
                }
            }
        }

        // A field that Unity's serializer would store: public or [SerializeField], not static/readonly/[NonSerialized],
        // of a serializable type.
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                return !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && !e.IsArray && IsSerializableType(e);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer)
            {
                return false;
            }
            if (t.Assembly == engineAssembly && !t.IsAbstract)
            {
                return true; // engine data types: Vector3, Color, LayerMask, AnimationCurve, UnityEvent...
            }
            if (t.IsGenericType || t.IsAbstract)
            {
                return false;
            }
            return IsMarkedSerializable(t);
        }

        // A game type marked [Serializable] (the framework's own types are not game data).
        static bool IsMarkedSerializable(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;

        // Deep copy for serialized data; `all` copies every field of engine-side classes.
        static object CopyValue(object v, Dictionary<object, object> map, bool all)
        {
            // A null field stays null here, whereas Unity's serializer fills a serialized field of
            // a [Serializable] class type with a new instance, so a clone's null field reads
            // differently from Unity.
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
            {
                return v;
            }
            if (v is Delegate d)
            {
                return RemapDelegate(d, map);
            }
            // Unity's serializer gives each field its own copy of a [Serializable] class instance.
            // Here a plain object reached twice within one Instantiate is copied once and both
            // places share that copy. A reference cycle also ends at the copy already made.
            if (!t.IsValueType && map.TryGetValue(v, out object done))
            {
                return done;
            }
            if (t.IsArray)
            {
                Array src = (Array)v;
                if (src.Rank != 1)
                {
                    return src.Clone();
                }
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                map[v] = arr;
                for (int i = 0; i < src.Length; i++)
                {
                    arr.SetValue(CopyValue(src.GetValue(i), map, all), i);
                }
                return arr;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)
                                    || t.GetGenericTypeDefinition() == typeof(Queue<>) || t.GetGenericTypeDefinition() == typeof(Stack<>)))
            {
                IEnumerable items = (IEnumerable)v;
                List<object> copies = new List<object>();
                foreach (object item in items)
                {
                    copies.Add(item);
                }
                if (t.GetGenericTypeDefinition() == typeof(Stack<>))
                {
                    copies.Reverse();
                }
                object coll = Activator.CreateInstance(t);
                map[v] = coll;
                MethodInfo add = t.GetMethod("Add") ?? t.GetMethod("Enqueue") ?? t.GetMethod("Push");
                foreach (object item in copies)
                {
                    add.Invoke(coll, new[] { CopyValue(item, map, all) });
                }
                return coll;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (DictionaryEntry e in dict)
                {
                    copy[CopyValue(e.Key, map, all)] = CopyValue(e.Value, map, all);
                }
                return copy;
            }
            bool engineType = t.Assembly == engineAssembly;
            if (!engineType && !IsMarkedSerializable(t))
            {
                return v; // not data Unity would copy: shared
            }
            object clone = t.IsValueType ? v : NewInstance(t);
            if (!t.IsValueType)
            {
                map[v] = clone;
            }
            else if (IsPlainStruct(t))
            {
                return v;
            }
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
            {
                bool copyAll = bt.Assembly == engineAssembly;
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (copyAll || IsSerializedField(f))
                    {
                        f.SetValue(clone, CopyValue(f.GetValue(v), map, copyAll));
                    }
                }
            }
            return clone;
        }

        static readonly Dictionary<Type, bool> plainStructs = new Dictionary<Type, bool>();

        // A struct whose fields are all primitives or enums (Vector3, Color...): a boxed copy is enough.
        static bool IsPlainStruct(Type t)
        {
            if (!plainStructs.TryGetValue(t, out bool plain))
            {
                plain = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = f.FieldType;
                    if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != t && IsPlainStruct(ft))))
                    {
                        plain = false;
                        break;
                    }
                }
                plainStructs[t] = plain;
            }
            return plain;
        }

        static object NewInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                if (part.Target != null && map.TryGetValue(part.Target, out object target))
                {
                    p = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                }
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
