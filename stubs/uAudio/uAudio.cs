// Stand-in for the uAudio MP3 streaming player (the project's copy, with its song-end event and UI singleton).
using System;
using UnityEngine;

namespace uAudio
{
    public class uAudioPlayer : MonoBehaviour
    {
        public delegate void OnSongEndDel();

        // A streamed song lasts this many simulated seconds (the songs themselves are not played).
        public const float SongLength = 3f;

        public event OnSongEndDel OnSongEnd;

        // The URL of the song playing now; null when none plays.
        public string SongURL { get { return _songURL; } }

        [NonSerialized]
        string _songURL;
        [NonSerialized]
        float _elapsed;

        // Plays the song at that URL from its start, replacing the one playing.
        public void PLAYURL(string url)
        {
            _songURL = url;
            _elapsed = 0f;
        }

        void Update()
        {
            if (_songURL == null) return;
            _elapsed += Time.deltaTime;
            // Float steps add up with a little error.
            if (_elapsed < SongLength - 0.0001f) return;
            _songURL = null;
            if (OnSongEnd != null) OnSongEnd();
        }
    }

    public class uAudioPlayer_UI : MonoBehaviour
    {
        public static uAudioPlayer_UI instance = null;

        public uAudioPlayer my_uAudioPlayer;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }
    }
}
