// Stand-in for the Unity engine's Time: game time advanced only by EngineHost.Frame in steps of
// 1/60 s (never wall-clock time). time/deltaTime follow timeScale; inside FixedUpdate deltaTime is
// fixedDeltaTime and time is fixedTime, as in Unity.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeAsDouble;
        internal static double unscaledTimeAsDouble;
        internal static double fixedTimeAsDouble;
        internal static double levelStart;
        internal static bool inFixedStep;
        static float m_DeltaTime;
        static float m_TimeScale = 1f;

        public static float time => (float)(inFixedStep ? fixedTimeAsDouble : timeAsDouble);

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : m_DeltaTime; }
            internal set { m_DeltaTime = value; }
        }

        public static float unscaledDeltaTime { get; internal set; }

        public static float unscaledTime => (float)unscaledTimeAsDouble;

        public static float fixedTime => (float)fixedTimeAsDouble;

        /// <summary>
        /// Same as fixedTime here. Unity's value ignores timeScale, so the two differ whenever
        /// timeScale is not 1.
        /// </summary>
        public static float fixedUnscaledTime => (float)fixedTimeAsDouble;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>
        /// Here this is the raw scaled frame delta, not smoothed and not switched to fixedDeltaTime
        /// inside FixedUpdate. Unity smooths it over frames.
        /// </summary>
        public static float smoothDeltaTime => m_DeltaTime;

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float realtimeSinceStartup => (float)unscaledTimeAsDouble;

        public static float timeSinceLevelLoad => (float)(timeAsDouble - levelStart);

        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                m_TimeScale = Math.Min(value, 100f);
            }
        }

        internal static void ResetClock()
        {
            timeAsDouble = 0;
            unscaledTimeAsDouble = 0;
            fixedTimeAsDouble = 0;
            levelStart = 0;
            inFixedStep = false;
            m_DeltaTime = 0f;
            unscaledDeltaTime = 0f;
            m_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
