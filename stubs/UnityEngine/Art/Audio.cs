// Stand-in for the Unity engine's AudioClip and AudioSource: no sound is made. A clip has a name
// and a length; a source keeps its clip and
// settings and counts as playing for the clip's length (scaled by pitch) after Play, or until Stop.
// Each clip played is printed ("Sound: Shoot") through EngineHost.Output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;

        [NonSerialized] private float m_Remaining;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private List<AudioClip> m_Played;

        // Stand-in record: every clip this source was asked to play, in order.
        public IReadOnlyList<AudioClip> PlayedClips { get { return m_Played ?? (m_Played = new List<AudioClip>()); } }

        public bool isPlaying
        {
            get { return m_Playing && enabled && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            ((List<AudioClip>)PlayedClips).Add(clip);
            EngineHost.Output("Sound: " + clip.name);
            m_Playing = true;
            m_Remaining = clip.length / Math.Max(Math.Abs(pitch), 0.01f);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null)
            {
                ((List<AudioClip>)PlayedClips).Add(oneShot);
                EngineHost.Output("Sound: " + oneShot.name);
            }
        }

        public void Stop()
        {
            m_Playing = false;
        }

        internal override void EngineUpdate()
        {
            if (!m_Playing || loop)
            {
                return;
            }
            m_Remaining -= Time.unscaledDeltaTime; // sound plays in real time, not scaled time
            if (m_Remaining <= 0f)
            {
                m_Playing = false;
            }
        }
    }
}
