/*
 * Stops the shared AudioController's sound when this object is disabled, but only if one exists
 * and is playing.
 */
using UnityEngine;

public class StopSoundOnDisable : MonoBehaviour {

	void OnDisable () {
        if (AudioController.instance != null && AudioController.instance.GetAudioSource().isPlaying) {
            AudioController.instance.SoundStop();
        }
	}
}
