// Stand-in for the Unity engine's JsonUtility: the fields Unity serializes (public and [SerializeField]
// fields of serializable types, never properties), base-class fields first; List<T> and arrays as JSON
// arrays, nested [Serializable] classes as objects (a null one is written with default values),
// enums as ints, engine objects as {"instanceID":n}. FromJson builds a new instance (field
// initializers run) and overwrites only the fields found in the text; FromJsonOverwrite does the same
// on an existing object. System.Text.Json does the reading and writing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            Type t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || obj is string || obj is IEnumerable)
            {
                throw new ArgumentException("JsonUtility.ToJson does not support engine types or primitive types.");
            }
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions
                   {
                       Indented = prettyPrint,
                       IndentSize = 4,
                       Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                   }))
            {
                WriteObject(w, obj, t, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = NewInstance(type);
            return Overwrite(json, target);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            Overwrite(json, objectToOverwrite);
        }

        static object Overwrite(string json, object target)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                return ReadObject(doc.RootElement, target.GetType(), target);
            }
        }

        // ---- writing ----

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            List<Type> chain = new List<Type>();
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType)
                 && bt != typeof(MonoBehaviour) && bt != typeof(Object); bt = bt.BaseType)
            {
                chain.Insert(0, bt);
            }
            foreach (Type bt in chain)
            {
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Cloner.IsSerializedField(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(t))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", Object.IsDead((Object)v) ? 0 : ((Object)v).GetInstanceID());
                w.WriteEndObject();
                return;
            }
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
                return;
            }
            if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
                return;
            }
            if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
                return;
            }
            if (t == typeof(float))
            {
                float f = (float)v;
                w.WriteNumberValue(float.IsFinite(f) ? f : 0f);
                return;
            }
            if (t == typeof(double))
            {
                double d = (double)v;
                w.WriteNumberValue(double.IsFinite(d) ? d : 0d);
                return;
            }
            if (t == typeof(ulong))
            {
                w.WriteNumberValue((ulong)v);
                return;
            }
            if (t.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
                return;
            }
            // Nested containers such as List<List<int>> or int[][] are written here as nested JSON
            // arrays, and an int[,] as one flat array, whereas Unity's serializer does not support
            // these types and leaves such fields out.
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        WriteValue(w, item, e, depth + 1);
                    }
                }
                w.WriteEndArray();
                return;
            }
            if (v == null)
            {
                if (depth > 10)
                {
                    w.WriteStartObject();
                    w.WriteEndObject();
                    return;
                }
                v = NewInstance(t);
            }
            WriteObject(w, v, t, depth);
        }

        // ---- reading ----

        static object ReadObject(JsonElement e, Type t, object target)
        {
            Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
            foreach (FieldInfo f in Fields(t))
            {
                fields[f.Name] = f;
            }
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (fields.TryGetValue(p.Name, out FieldInfo f))
                {
                    f.SetValue(target, ReadValue(p.Value, f.FieldType, f.GetValue(target)));
                }
            }
            return target;
        }

        static object ReadValue(JsonElement e, Type t, object existing)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                return existing;
            }
            if (t == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? existing : e.GetRawText();
            }
            if (t == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, Number(e, existing));
            }
            if (t.IsPrimitive)
            {
                if (e.ValueKind != JsonValueKind.Number && e.ValueKind != JsonValueKind.String)
                {
                    return existing;
                }
                if (t == typeof(float) || t == typeof(double))
                {
                    double d = e.ValueKind == JsonValueKind.Number ? e.GetDouble()
                        : double.TryParse(e.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double s) ? s : 0;
                    return t == typeof(float) ? (object)(float)d : d;
                }
                if (t == typeof(char))
                {
                    return (char)Number(e, existing);
                }
                return Convert.ChangeType(Number(e, existing), t);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return existing;
                }
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                }
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(et, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                }
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object)
            {
                return existing;
            }
            object target = existing ?? NewInstance(t);
            return ReadObject(e, t, target);
        }

        static long Number(JsonElement e, object existing)
        {
            if (e.ValueKind == JsonValueKind.Number)
            {
                return e.TryGetInt64(out long l) ? l : (long)e.GetDouble();
            }
            if (e.ValueKind == JsonValueKind.String && long.TryParse(e.GetString(), out long s))
            {
                return s;
            }
            return existing == null ? 0 : Convert.ToInt64(existing);
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
