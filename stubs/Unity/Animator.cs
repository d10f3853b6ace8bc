// Stand-in for the Unity engine (UnityEngine animation): an Animator whose states run on the simulated clock.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// No motion is computed. A started state only has a name and a time; every state lasts one
    /// second (placeholder art). Layers are not modelled: everything is the base layer.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private const float StateLength = 1f;
        private const string BaseLayer = "Base Layer.";

        [SerializeField] private RuntimeAnimatorController m_Controller;

        /// <summary>
        /// Names of the states the controller holds (not Unity API; the scene builder fills it,
        /// it stands for the controller asset). HasState only knows these. While the list is
        /// empty, Play and CrossFadeInFixedTime accept any name; once it has entries, an unknown
        /// name is refused with a warning, as Unity does.
        /// </summary>
        public List<string> states = new List<string>();

        [NonSerialized] private string _state;
        [NonSerialized] private float _elapsedAtMark;
        [NonSerialized] private float _markTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        public static int StringToHash(string name)
        {
            // CRC-32 of the UTF-8 text.
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!Accepts(stateName))
            {
                return;
            }
            PlayState(stateName, normalizedTime);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            // The blend itself is not modelled: the state starts at once.
            if (!Accepts(stateName))
            {
                return;
            }
            StartState(stateName, fixedTimeOffset);
        }

        public bool HasState(int layerIndex, int stateID)
        {
            return StateOfHash(stateID) != null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state = _state ?? string.Empty;
            return new AnimatorStateInfo(BaseLayer + state, Elapsed() / StateLength, StateLength);
        }

        private bool Accepts(string stateName)
        {
            if (states.Count == 0 || states.Contains(stateName))
            {
                return true;
            }
            Debug.LogWarning("Animator.GotoState: State could not be found");
            return false;
        }

        private void PlayState(string stateName, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                // Without a time, a state that already plays goes on; another starts from 0.
                if (_state == stateName)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            StartState(stateName, normalizedTime * StateLength);
        }

        private string StateOfHash(int hash)
        {
            foreach (string s in states)
            {
                if (StringToHash(s) == hash || StringToHash(BaseLayer + s) == hash)
                {
                    return s;
                }
            }
            return null;
        }

        private void StartState(string stateName, float elapsed)
        {
            _state = stateName;
            _elapsedAtMark = elapsed;
            _markTime = Time.time;
        }

        private float Elapsed()
        {
            if (_state == null)
            {
                return 0f;
            }
            return _elapsedAtMark + (Time.time - _markTime);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _fullPath;
        private readonly float _normalizedTime;
        private readonly float _length;

        internal AnimatorStateInfo(string fullPath, float normalizedTime, float length)
        {
            _fullPath = fullPath;
            _normalizedTime = normalizedTime;
            _length = length;
        }

        public int fullPathHash
        {
            get { return Animator.StringToHash(_fullPath); }
        }

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }

        public float length
        {
            get { return _length; }
        }
    }
}
