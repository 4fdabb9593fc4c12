// Stand-in for the small JSON parser that ships inside the Adjust SDK: JSON.Parse gives a JSONNode
// tree (JSONClass for objects, JSONArray for arrays, JSONData for strings, numbers, true/false/null),
// or null when the text is null, empty or not JSON. node[key] is the member or null; Value is a
// leaf's text (compact JSON for objects and arrays); AsObject is the node as a JSONClass, or null.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace com.adjust.sdk
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            // System.Text.Json is strict, so text that the Adjust SDK's own hand-written parser
            // tolerates, such as unquoted words, gives null here instead.
            try
            {
                using JsonDocument doc = JsonDocument.Parse(text);
                return JSONNode.From(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] => null;

        public virtual string Value => ToString();

        public JSONClass AsObject => this as JSONClass;

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.Add(p.Name, From(p.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(From(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString(), true);
                case JsonValueKind.Null:
                    return new JSONData(null, false);
                default:
                    return new JSONData(e.GetRawText(), false);
            }
        }

        internal abstract void Write(Utf8JsonWriter w);

        /// Compact JSON text of this node.
        public override string ToString()
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream))
            {
                Write(w);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> m in members)
                {
                    if (m.Key == key)
                    {
                        return m.Value;
                    }
                }
                return null;
            }
        }

        public int Count => members.Count;

        public void Add(string key, JSONNode value)
        {
            members.RemoveAll(m => m.Key == key);
            members.Add(new KeyValuePair<string, JSONNode>(key, value));
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => members.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> m in members)
            {
                w.WritePropertyName(m.Key);
                m.Value.Write(w);
            }
            w.WriteEndObject();
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public int Count => items.Count;

        public void Add(JSONNode item)
        {
            items.Add(item);
        }

        public IEnumerator<JSONNode> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (JSONNode item in items)
            {
                item.Write(w);
            }
            w.WriteEndArray();
        }
    }

    /// A leaf: a string, or the text of a number, true or false; null for JSON null.
    public class JSONData : JSONNode
    {
        private readonly string value;
        private readonly bool isString;

        public JSONData(string value, bool isString = true)
        {
            this.value = value;
            this.isString = isString;
        }

        public override string Value => value;

        internal override void Write(Utf8JsonWriter w)
        {
            if (value == null)
            {
                w.WriteNullValue();
            }
            else if (isString)
            {
                w.WriteStringValue(value);
            }
            else
            {
                w.WriteRawValue(value);
            }
        }
    }
}
