// Stand-in for the Adjust SDK helpers that the session and attribution records use:
// AdjustUtils (the JSON key names, map and JSON lookups, the jsonResponse dictionary and its
// compact text) and AdjustAttribution (the attribution record, built from a JSON string).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace com.adjust.sdk
{
    public static class AdjustUtils
    {
        public const string KeyAdid = "adid";
        public const string KeyMessage = "message";
        public const string KeyTimestamp = "timestamp";
        public const string KeyWillRetry = "willRetry";
        public const string KeyJsonResponse = "jsonResponse";
        public const string KeyTrackerToken = "trackerToken";
        public const string KeyTrackerName = "trackerName";
        public const string KeyNetwork = "network";
        public const string KeyAdgroup = "adgroup";
        public const string KeyCreative = "creative";
        public const string KeyClickLabel = "clickLabel";

        /// The map's value for key, or null when the map or the key is missing.
        public static string TryGetValue(Dictionary<string, string> map, string key)
        {
            if (map != null && key != null && map.TryGetValue(key, out string value))
            {
                return value;
            }
            return null;
        }

        /// The member's text, or null when the node or the member is missing.
        public static string GetJsonString(JSONNode node, string key)
        {
            if (node == null)
            {
                return null;
            }
            JSONNode member = node[key];
            return member == null ? null : member.Value;
        }

        /// Copies an object into the dictionary: nested objects become Dictionary<string, object>,
        /// arrays List<object>, leaves their text.
        public static void WriteJsonResponseDictionary(JSONClass obj, Dictionary<string, object> output)
        {
            if (obj == null || output == null)
            {
                return;
            }
            foreach (KeyValuePair<string, JSONNode> m in obj)
            {
                output[m.Key] = ToObject(m.Value);
            }
        }

        private static object ToObject(JSONNode node)
        {
            if (node is JSONClass obj)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                WriteJsonResponseDictionary(obj, d);
                return d;
            }
            if (node is JSONArray arr)
            {
                List<object> list = new List<object>();
                foreach (JSONNode item in arr)
                {
                    list.Add(ToObject(item));
                }
                return list;
            }
            return node.Value;
        }

        /// The dictionary as compact JSON text; "" for null.
        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            if (dictionary == null)
            {
                return "";
            }
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream))
            {
                WriteValue(w, dictionary);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void WriteValue(Utf8JsonWriter w, object value)
        {
            if (value is Dictionary<string, object> d)
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> p in d)
                {
                    w.WritePropertyName(p.Key);
                    WriteValue(w, p.Value);
                }
                w.WriteEndObject();
            }
            else if (value is List<object> list)
            {
                w.WriteStartArray();
                foreach (object item in list)
                {
                    WriteValue(w, item);
                }
                w.WriteEndArray();
            }
            else if (value == null)
            {
                w.WriteNullValue();
            }
            else
            {
                w.WriteStringValue(value.ToString());
            }
        }
    }

    public class AdjustAttribution
    {
        public string adid { get; set; }
        public string network { get; set; }
        public string adgroup { get; set; }
        public string creative { get; set; }
        public string clickLabel { get; set; }
        public string trackerName { get; set; }
        public string trackerToken { get; set; }

        public AdjustAttribution() { }

        /// Fields missing from the JSON stay null; text that is not JSON sets nothing.
        public AdjustAttribution(string jsonString)
        {
            JSONNode node = JSON.Parse(jsonString);
            if (node == null)
            {
                return;
            }
            adid = AdjustUtils.GetJsonString(node, AdjustUtils.KeyAdid);
            network = AdjustUtils.GetJsonString(node, AdjustUtils.KeyNetwork);
            adgroup = AdjustUtils.GetJsonString(node, AdjustUtils.KeyAdgroup);
            creative = AdjustUtils.GetJsonString(node, AdjustUtils.KeyCreative);
            clickLabel = AdjustUtils.GetJsonString(node, AdjustUtils.KeyClickLabel);
            trackerName = AdjustUtils.GetJsonString(node, AdjustUtils.KeyTrackerName);
            trackerToken = AdjustUtils.GetJsonString(node, AdjustUtils.KeyTrackerToken);
        }
    }
}
