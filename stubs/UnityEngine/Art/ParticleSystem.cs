// Stand-in for the Unity engine's ParticleSystem: no particles are simulated or drawn; it records
// whether it was asked to play and how many particles it was asked to emit. Play and Stop act on
// the child systems too, as in the engine.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private int m_Emitted;

        public bool isPlaying
        {
            get { return m_Playing && gameObject.activeInHierarchy; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        // Stand-in record: particles asked for through Emit since the last Clear.
        public int particleCount
        {
            get { return m_Emitted; }
        }

        public void Play(bool withChildren = true)
        {
            ForEach(withChildren, p => p.m_Playing = true);
        }

        public void Stop(bool withChildren = true)
        {
            ForEach(withChildren, p => p.m_Playing = false);
        }

        public void Clear(bool withChildren = true)
        {
            ForEach(withChildren, p => p.m_Emitted = 0);
        }

        public void Emit(int count)
        {
            m_Emitted += Math.Max(0, count);
        }

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            action(this);
            if (withChildren)
            {
                Children(transform, action);
            }
        }

        private static void Children(Transform parent, Action<ParticleSystem> action)
        {
            foreach (Transform child in parent)
            {
                ParticleSystem system = child.GetComponent<ParticleSystem>();
                if (system != null)
                {
                    action(system);
                }
                Children(child, action);
            }
        }
    }
}
