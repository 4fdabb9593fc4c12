// Stand-in for the Unity engine's Touch and TouchPhase: one finger's state in the current frame.
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Holds only five of Unity's Touch members; rawPosition, deltaTime, pressure, radius and type
    /// are absent.
    /// </summary>
    public struct Touch
    {
        private int m_FingerId;
        private Vector2 m_Position;
        private Vector2 m_PositionDelta;
        private TouchPhase m_Phase;
        private int m_TapCount;

        public int fingerId { get => m_FingerId; set => m_FingerId = value; }
        public Vector2 position { get => m_Position; set => m_Position = value; }
        public Vector2 deltaPosition { get => m_PositionDelta; set => m_PositionDelta = value; }
        public TouchPhase phase { get => m_Phase; set => m_Phase = value; }
        public int tapCount { get => m_TapCount; set => m_TapCount = value; }
    }
}
