// Stand-in for the Unity engine (UnityEngine audio): an AudioSource that plays clips on the simulated clock.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is heard: a played clip only counts as playing until its length has passed in
    /// simulated time (or until stopped, or forever when looping).
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;

        [NonSerialized] private bool _playing;
        [NonSerialized] private float _startTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Math.Clamp(value, 0f, 1f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!_playing || m_Clip == null)
                {
                    return false;
                }
                return m_Loop || Time.time - _startTime < m_Clip.length;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }

        // Unity stops a source when it is disabled or its object deactivated.
        private void OnDisable()
        {
            _playing = false;
        }
    }
}
