// Stand-in for the Umeng analytics SDK's lifecycle calls: each call is kept in Calls ("onPause",
// "onResume", "onKillProcess") and printed through EngineHost.Output when EngineHost.Verbose.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<string> Calls = new List<string>();

        public static void onPause()
        {
            Record("onPause");
        }

        public static void onResume()
        {
            Record("onResume");
        }

        public static void onKillProcess()
        {
            Record("onKillProcess");
        }

        private static void Record(string call)
        {
            Calls.Add(call);
            if (EngineHost.Verbose)
            {
                EngineHost.Output("Umeng: " + call);
            }
        }
    }
}
