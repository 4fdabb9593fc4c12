// Stand-in for the Unity engine's Animator: no animation runs; it keeps its controller, speed, the
// parameters set on it (bools, floats, integers, set triggers) and the last trigger and state asked
// for, so they can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;

        [NonSerialized] private Dictionary<string, bool> m_Bools;
        [NonSerialized] private Dictionary<string, float> m_Floats;
        [NonSerialized] private Dictionary<string, int> m_Ints;
        [NonSerialized] private HashSet<string> m_Triggers;
        [NonSerialized] private List<string> m_TriggerLog;

        // Stand-in records: the last trigger set, every trigger set in order, the last state played.
        public string LastTrigger { get; private set; }
        public IReadOnlyList<string> TriggerLog { get { return m_TriggerLog ?? (m_TriggerLog = new List<string>()); } }
        public string CurrentState { get; private set; }
        public float CurrentStateTime { get; private set; }

        private Dictionary<string, bool> Bools { get { return m_Bools ?? (m_Bools = new Dictionary<string, bool>()); } }
        private Dictionary<string, float> Floats { get { return m_Floats ?? (m_Floats = new Dictionary<string, float>()); } }
        private Dictionary<string, int> Ints { get { return m_Ints ?? (m_Ints = new Dictionary<string, int>()); } }
        private HashSet<string> Triggers { get { return m_Triggers ?? (m_Triggers = new HashSet<string>()); } }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            LastTrigger = name;
            ((List<string>)TriggerLog).Add(name);
        }

        public void ResetTrigger(string name)
        {
            Triggers.Remove(name);
        }

        // Whether a trigger is set and not reset (there is no state machine to consume it).
        public bool IsTriggerSet(string name)
        {
            return Triggers.Contains(name);
        }

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return Bools.TryGetValue(name, out bool v) && v;
        }

        public void SetFloat(string name, float value)
        {
            Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return Floats.TryGetValue(name, out float v) ? v : 0f;
        }

        public void SetInteger(string name, int value)
        {
            Ints[name] = value;
        }

        public int GetInteger(string name)
        {
            return Ints.TryGetValue(name, out int v) ? v : 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CurrentState = stateName;
            CurrentStateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }
    }
}
