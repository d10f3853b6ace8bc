// Stand-in for the Unity engine (UnityEngine.Video): a VideoPlayer that records what it plays; nothing is shown.
using System;

namespace UnityEngine.Video
{
    /// <summary>
    /// The length of a video is not known here, so a started video plays until the player is
    /// disabled.
    /// </summary>
    public sealed class VideoPlayer : Behaviour
    {
        [SerializeField] private string m_Url = string.Empty;
        [NonSerialized] private bool _playing;

        public string url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            _playing = true;
        }

        private void OnDisable()
        {
            _playing = false;
        }
    }
}
