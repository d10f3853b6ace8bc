using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The song list of the nursery-rhyme screen. Plays its songs through the uAudio player:
/// the next one (wrapping to the first), the same one again, or a random one.
/// </summary>
public class AudioListScroll : MonoBehaviour
{
    public static AudioListScroll instance = null;

    public List<string> songUrls = new List<string>();

    private int _currentIndex = 0;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void OnNextClick()
    {
        playSong((_currentIndex + 1) % songUrls.Count);
    }

    public void playSingle()
    {
        playSong(_currentIndex);
    }

    public void randomSong()
    {
        playSong(UnityEngine.Random.Range(0, songUrls.Count));
    }

    // The song cells' taps pick their song here, so the repeat modes follow it.
    public void playSong(int index)
    {
        _currentIndex = index;
        uAudio.uAudioPlayer_UI.instance.my_uAudioPlayer.PLAYURL(songUrls[index]);
    }
}
