// Stand-in for the Unity engine's PlayerPrefs: int, float and string values by key, kept in the file
// PlayerPrefs.json in EngineHost.DataPath and written through on every Set, Delete and Save. A value
// read with a getter of another type gives the default, as in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values are read from the file on first use into one dictionary shared by every getter and
    /// setter, and read again whenever EngineHost.DataPath points to another folder, so each data
    /// folder keeps its own prefs.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(EngineHost.DataPath, "PlayerPrefs.json");

        /// <summary>
        /// Dropping the cache makes the next read load the file again.
        /// </summary>
        internal static void Unload()
        {
            values = null;
            loadedFrom = null;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    Load();
                }
                return values;
            }
        }

        static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (!File.Exists(loadedFrom))
            {
                return;
            }
            try
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(loadedFrom));
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    string type = p.Value.GetProperty("type").GetString();
                    JsonElement v = p.Value.GetProperty("value");
                    switch (type)
                    {
                        case "int":
                            values[p.Name] = v.GetInt32();
                            break;
                        case "float":
                            values[p.Name] = v.GetSingle();
                            break;
                        default:
                            values[p.Name] = v.GetString();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs file unreadable, starting empty: " + e.Message);
                values = new Dictionary<string, object>();
            }
        }

        public static void Save()
        {
            Dictionary<string, object> all = Values;
            Directory.CreateDirectory(EngineHost.DataPath);
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in all)
                {
                    w.WriteStartObject(kv.Key);
                    switch (kv.Value)
                    {
                        case int i:
                            w.WriteString("type", "int");
                            w.WriteNumber("value", i);
                            break;
                        case float f:
                            w.WriteString("type", "float");
                            w.WriteNumber("value", f);
                            break;
                        default:
                            w.WriteString("type", "string");
                            w.WriteString("value", (string)kv.Value);
                            break;
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            // The JSON is written to a .tmp file and moved over PlayerPrefs.json, so that file is
            // only ever replaced by a finished write.
            string tmp = FilePath + ".tmp";
            File.WriteAllBytes(tmp, stream.ToArray());
            File.Move(tmp, FilePath, true);
        }

        static void Set(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) =>
            key != null && Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue) =>
            key != null && Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) =>
            key != null && Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => key != null && Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (key != null && Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
