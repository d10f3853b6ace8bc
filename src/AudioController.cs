using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the app's sounds: one source for effects and voices (a new sound replaces the current
/// one) and a second, looping source for the background music.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController instance = null;

    public AudioSource audioSource;
    public AudioSource bgmSource;

    // The music PlayBgm() resumes; the main menu's until another is played.
    private string _lastBgm = "Bgm_WP2";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        if (bgmSource == null)
        {
            bgmSource = gameObject.AddComponent<AudioSource>();
        }
        bgmSource.loop = true;
    }

    public AudioSource GetAudioSource()
    {
        return audioSource;
    }

    /// <summary>
    /// Length in seconds of the clip on the effect and voice source, 0 when it has none.
    /// </summary>
    public float AudioLength()
    {
        return audioSource.clip != null ? audioSource.clip.length : 0f;
    }

    public AudioClip GetAudioClip(string soundName)
    {
        return Resources.Load<AudioClip>("Audio/Sound/" + soundName);
    }

    public void SoundPlay(string soundName, float volume)
    {
        PlaySound(GetAudioClip(soundName), volume);
    }

    public void SoundStop()
    {
        audioSource.Stop();
    }

    public void PlayEffectSound(string soundName)
    {
        PlaySound(Resources.Load<AudioClip>("Audio/Effect/" + soundName));
    }

    public void PlayButtonSound(string soundName)
    {
        PlaySound(Resources.Load<AudioClip>("Audio/Button/" + soundName));
    }

    public void PlayWordInChaniseSound(string word)
    {
        PlaySound(Resources.Load<AudioClip>("Audio/WordInChanise/" + word));
    }

    /// <summary>
    /// Plays the clip on the effect and voice source, replacing what it was playing.
    /// </summary>
    public void PlaySound(AudioClip clip, float volume = 1f)
    {
        audioSource.Stop();
        audioSource.clip = clip;
        audioSource.volume = volume;
        if (clip != null)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Plays the clips one after another, then calls onComplete.
    /// </summary>
    public void PlaySound(List<AudioClip> clips, Action onComplete)
    {
        StartCoroutine(playSoundList(clips, onComplete));
    }

    private IEnumerator playSoundList(List<AudioClip> clips, Action onComplete)
    {
        foreach (AudioClip clip in clips)
        {
            if (clip == null)
            {
                continue;
            }
            PlaySound(clip);
            yield return new WaitForSeconds(clip.length);
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Starts the named music (Audio/Bgm/name), looping; without a name, the last one. Music
    /// that is already playing goes on without a restart.
    /// </summary>
    public void PlayBgm(string bgmName = null)
    {
        if (bgmName != null)
        {
            _lastBgm = bgmName;
        }
        if (bgmSource.isPlaying && bgmSource.clip != null && bgmSource.clip.name == _lastBgm)
        {
            return;
        }
        bgmSource.Stop();
        bgmSource.clip = Resources.Load<AudioClip>("Audio/Bgm/" + _lastBgm);
        bgmSource.loop = true;
        if (bgmSource.clip != null)
        {
            bgmSource.Play();
        }
    }

    public void StopBgm()
    {
        bgmSource.Stop();
    }
}
