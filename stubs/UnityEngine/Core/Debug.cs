// Stand-in for the Unity engine's Debug: every line is kept in EngineHost.Logs ("Log: ..",
// "Warning: ..", "Error: ..", "Exception: .."); Log lines are printed through EngineHost.Output only
// when EngineHost.Verbose is set, warnings, errors and exceptions always. Drawing calls do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// This stub always returns false, unlike Unity, which gives true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        static void Write(string kind, object message, bool always)
        {
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            EngineHost.Logs.Add(line);
            if (always || EngineHost.Verbose)
            {
                EngineHost.Output(line);
            }
        }

        public static void Log(object message) => Write("Log", message, false);

        /// <summary>
        /// The context object is ignored here, unlike Unity, which links the console entry to that
        /// object so the Editor can highlight it.
        /// </summary>
        public static void Log(object message, Object context) => Write("Log", message, false);

        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args), false);

        public static void LogWarning(object message) => Write("Warning", message, true);

        public static void LogWarning(object message, Object context) => Write("Warning", message, true);

        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args), true);

        public static void LogError(object message) => Write("Error", message, true);

        public static void LogError(object message, Object context) => Write("Error", message, true);

        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args), true);

        public static void LogException(Exception exception) => EngineHost.Report(exception);

        public static void LogException(Exception exception, Object context) => EngineHost.Report(exception);

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
        {
        }
    }
}
