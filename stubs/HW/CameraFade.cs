// Stand-in for HW's CameraFade: a screen fade effect.
using UnityEngine;

namespace HW
{
    public class CameraFade : MonoBehaviour
    {
        // Seconds a fade takes.
        public float fadeDuration = 1f;

        [System.NonSerialized]
        float _alpha;
        [System.NonSerialized]
        bool _fading;

        // How dark the screen is: 0 clear, 1 black.
        public float alpha
        {
            get { return _alpha; }
        }

        // Fades the screen out from clear over fadeDuration.
        public void FadeOut()
        {
            _alpha = 0f;
            _fading = true;
        }

        void Update()
        {
            if (!_fading) return;
            _alpha = fadeDuration <= 0f ? 1f : Mathf.Clamp01(_alpha + Time.deltaTime / fadeDuration);
            if (_alpha >= 1f) _fading = false;
        }
    }
}
