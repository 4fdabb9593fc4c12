// Stand-in for the Garvotro SDK:
// - Garvotro.GarvotroSingleMonoBehaviour<T>: base of single-instance components; Instance is the
//   live one, found in the scene, or made on a new object of that type's name.
// - GarvotroAnalyticsManager.DesignEvent: each design event is kept in Events (for tests) and
//   printed through EngineHost.Output when EngineHost.Verbose. The log target is the game's own
//   GarvotroLogType flags enum, taken here as System.Enum.
// - GarvotroUtils.OnlineParametersIntByGarvotroSDK: the SDK's remote parameters, read from the
//   settings file that ships with the game (data/OnlineParameters.json, copied next to the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Garvotro
{
    public class GarvotroSingleMonoBehaviour<T> : MonoBehaviour where T : GarvotroSingleMonoBehaviour<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return instance;
            }
        }
    }
}

public class DesignEventRecord
{
    public string LogType;     // the GarvotroLogType flags, e.g. "GarvotroSdk"
    public int LogMask;        // the same flags as a number
    public string Category;    // e.g. "Stage", "Ad", "Basic"
    public string Action;      // e.g. "finish", "impression", "click"
    public string Label;       // e.g. a level or a placement
    public bool Flag;
    public string Extra;

    public override string ToString()
    {
        string text = "Design event [" + LogType + "] " + Category + ":" + Action + ":" + Label;
        if (Flag)
        {
            text += " (flag)";
        }
        if (!string.IsNullOrEmpty(Extra))
        {
            text += " " + Extra;
        }
        return text;
    }
}

public static class GarvotroAnalyticsManager
{
    public static readonly List<DesignEventRecord> Events = new List<DesignEventRecord>();

    public static void DesignEvent(Enum logType, string category, string action, string label, bool flag = false, string extra = "")
    {
        DesignEventRecord record = new DesignEventRecord
        {
            LogType = logType.ToString(),
            LogMask = Convert.ToInt32(logType),
            Category = category,
            Action = action,
            Label = label,
            Flag = flag,
            Extra = extra,
        };
        Events.Add(record);
        if (EngineHost.Verbose)
        {
            EngineHost.Output(record.ToString());
        }
    }
}

public static class GarvotroUtils
{
    public static string ParametersFile = Path.Combine(AppContext.BaseDirectory, "data", "OnlineParameters.json");

    private static Dictionary<string, int> parameters;

    /// The online parameter `key` as an int; a missing key gives 0 with a warning.
    public static int OnlineParametersIntByGarvotroSDK(string key)
    {
        if (parameters == null)
        {
            parameters = Load();
        }
        if (parameters.TryGetValue(key, out int value))
        {
            return value;
        }
        EngineHost.Output("Warning: no online parameter \"" + key + "\" in " + ParametersFile);
        return 0;
    }

    private static Dictionary<string, int> Load()
    {
        Dictionary<string, int> values = new Dictionary<string, int>();
        if (!File.Exists(ParametersFile))
        {
            EngineHost.Output("Warning: online parameters file not found: " + ParametersFile);
            return values;
        }
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(ParametersFile));
        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
        {
            values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : int.Parse(p.Value.GetString());
        }
        return values;
    }
}
