using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the single instance of this controller and the words of the selected letter.
/// </summary>
public class WP513Controller : MonoBehaviour
{
    public static WP513Controller instance;

    List<string> _words = new List<string>();


    void Awake()
    {
        // Only the first instance is kept; later ones stay in the scene but are not stored.
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        

    }
    void _setWords()
    {
        // Replaces the list wholesale with the words for MainLoader.selectedLetter.
        _words = MWDefine.getWordsOfLetter(MainLoader.selectedLetter);
    }

}
