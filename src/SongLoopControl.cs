/*
 * Holds a three-way song-end mode, shown as a button sprite and kept in PlayerPrefs. Awake
 * restores it, Start subscribes to the player's song-end event, each click cycles it, and
 * onSongEnd picks the next track through AudioListScroll by the mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SongLoopControl : MonoBehaviour {

    public static SongLoopControl instance = null;

    public Image btnImage;
    private int _currentBtnTypeIndex;

    private int typeNum = 3;

    private string[] btnSpritePath = { "Sprites/wp3/Bn_Loop", "Sprites/wp3/Bn_Single", "Sprites/wp3/Bn_Random" };


    public static SongLoopType _loopType;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        _currentBtnTypeIndex = PlayerPrefs.GetInt("SongLoopType", 0);
        // The stored index is cast straight to SongLoopType and also indexes btnSpritePath, so it
        // must be 0 to 2.
        _loopType = (SongLoopType)_currentBtnTypeIndex;
        btnImage.overrideSprite = Resources.Load(btnSpritePath[_currentBtnTypeIndex], typeof(Sprite)) as Sprite;
    }

    // Use this for initialization
    void Start () {
        uAudio.uAudioPlayer_UI.instance.my_uAudioPlayer.OnSongEnd += new uAudio.uAudioPlayer.OnSongEndDel(onSongEnd);
    }

    public void onBtnClick()
    {
        _currentBtnTypeIndex++;
        // Wraps the index back to the first mode: 2 becomes 3, then 3 % 3 = 0.
        _currentBtnTypeIndex = _currentBtnTypeIndex % typeNum;
        _loopType = (SongLoopType)_currentBtnTypeIndex;
        btnImage.overrideSprite = Resources.Load(btnSpritePath[_currentBtnTypeIndex], typeof(Sprite)) as Sprite;

        // Saved under the same key Awake reads, so the mode persists between runs.
        PlayerPrefs.SetInt("SongLoopType", _currentBtnTypeIndex);
    }

    public void onSongEnd()
    {
        Debug.Log("Song End");
        switch (_loopType)
        {
            case SongLoopType.Loop:
                AudioListScroll.instance.OnNextClick();
                break;
            case SongLoopType.Single:
                AudioListScroll.instance.playSingle();
                break;
            case SongLoopType.Random:
                AudioListScroll.instance.randomSong();
                break;
            default:
                break;
        }
    }
}
