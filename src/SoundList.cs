/*
 * Keeps three inspector-filled clip lists (correct answer, wrong answer, background music) and
 * returns a random clip from whichever list a caller asks for, reachable through a static instance
 * that only the first Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundList : MonoBehaviour {

    public static SoundList instance;

    public List<AudioClip> answerCorrect;

    public List<AudioClip> answerWrong;

    public List<AudioClip> backgroundMusic;

    // Use this for initialization
    void Awake () {
        if(instance == null)
        {
            instance = this;
        }
	}
	
	void Start () {
	
	}

    public AudioClip CorrectAnswerClip()
    {
        return getAudioClip(answerCorrect);
    }

    public AudioClip WrongAnswerClip()
    {
        return getAudioClip(answerWrong);
    }

    public AudioClip BackgroundMusicClip()
    {
        return getAudioClip(backgroundMusic);
    }

    private AudioClip getAudioClip(List<AudioClip> audioClipList)
    {
        if (audioClipList == null)
            return null;

        // A null list gives null. Otherwise the int overload of Random.Range excludes its upper
        // bound, so a list of three clips yields index 0, 1 or 2.
        int index = Random.Range(0, audioClipList.Count);
        return audioClipList[index];
    }
}
