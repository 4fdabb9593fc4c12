using UnityEngine;
using System;

[System.Serializable]
public class Sound{
    public string name;
    public AudioClip clip;
    [Range(0, 1)]
    public float volume = 1f;
    [Range(0.1f, 3f)]
    public float pitch = 1f;
    [HideInInspector]
    public AudioSource audioSource;
}

public class AudioManager : MonoBehaviour{
    public static AudioManager sound;
    [SerializeField]
    public Sound[] sounds;
    [SerializeField]
    private GameManager gameManager;
    void Awake()
    {
        sound = this;
    }

    /// <summary>
    /// A volume of 0 means "use the clip's own volume". Nothing plays while sound is turned off.
    /// </summary>
    public void Play(string name, float volume = 0)
    {
        if (!gameManager.gameObject.GetComponent<MainValues>().IsSoundOn)
        {
            return;
        }

        float newVolume = volume;

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if(s == null)
        {
            Debug.LogWarning("Wrong sound name:" + name);
            return;
        }
        else
        {
            if (newVolume == 0)
            {
                newVolume = s.volume;
            }
            // Each call adds a new AudioSource and destroys it after the clip length at its pitch.
            // Overlapping plays of the same sound therefore each keep their own source.
            s.audioSource = gameObject.AddComponent<AudioSource>();
            s.audioSource.clip = s.clip;
            s.audioSource.volume = newVolume;
            s.audioSource.pitch = s.pitch;
            s.audioSource.Play();
            Destroy(s.audioSource, s.audioSource.clip.length / s.pitch);
        }
    }
}
