/*
 * Plays a card's word clip from Resources under Audio/Word, then after AudioController's reported
 * length calls PlayWordInChaniseSound for the same word. setWord only takes effect while no word
 * is set, and the clip is loaded once and reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WP512CardPlayAudio : MonoBehaviour {
	private string _word{ set; get;}
	private AudioClip _currentClip{set;get;}
	public void setWord(string word){
		if (string.IsNullOrEmpty(_word)) {
			_word = word;
		}
	}
	public void clipPlayAudio(){
		if (_currentClip == null) {
			string currentWordAudioPath = "Audio/Word/" + _word;
			_currentClip = Resources.Load<AudioClip> (currentWordAudioPath);
		}
		AudioController.instance.PlaySound (_currentClip, 1f);
		StartCoroutine (playCardSoudy (_word));
	}

	IEnumerator playCardSoudy(string currentWord){
		yield return new WaitForSeconds (AudioController.instance.AudioLength ());
		AudioController.instance.PlayWordInChaniseSound (currentWord);
	}
}
