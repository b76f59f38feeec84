// Stands in for UnityEngine's AudioSource and AudioListener: a device that records what it is told to play; nothing sounds.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return playing && !paused; } }

        public void Play() { playing = true; paused = false; }
        /// <summary>
        /// The delay is ignored and play starts at once, unlike Unity, which waits _delay seconds
        /// first.
        /// </summary>
        public void PlayDelayed(float _delay) { Play(); }
        public void Stop() { playing = paused = false; }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip _clip, float _volumeScale = 1f) { }

        public static void PlayClipAtPoint(AudioClip _clip, Vector3 _position, float _volume = 1f) { }
    }

    public class AudioListener : Behaviour { }
}
