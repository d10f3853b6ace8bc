using System;
using System.Collections.Generic;
using UnityEngine;

public class WordSpwan : MonoBehaviour
{
	public static WordSpwan instance = null;
	void Awake ()
	{
		if (instance == null) {
			instance = this;
		}

		initWhiteListWord ();
	}

	List<string> vowels = new List<string> (new string[] { "a", "e", "i", "o", "u"});

	private int _notWordCount;
	private List<string> _whiteListWord = new List<string> ();
	private string _randomWord = string.Empty;

	private void initWhiteListWord ()
	{
		Dictionary<string,List<string>> defineWords = MWDefine.getAllWords ();
		foreach (KeyValuePair<string, List<string>> kvp in defineWords) {
			for (int i = 0; i < kvp.Value.Count; i++) {
				_whiteListWord.Add (kvp.Value [i]);
			}
		}
			
		Debug.Log ("List count : " + _whiteListWord.Count);
	}


	public bool isWord (string letters)
	{
		if (_whiteListWord.Contains (letters)) {
			_notWordCount = 0;
			return true;
		} else {
			_notWordCount++;
		}
		return false;
	}

	public string randomLetter (int slotLine)
	{
		string nextLetter = string.Empty;

		if (_notWordCount == 2) {
			nextLetter = randomWord () [slotLine].ToString ();
			if (slotLine == 2)
				_randomWord = string.Empty;
		} else if (slotLine == 1) {
			int vowelIndex = UnityEngine.Random.Range (0, vowels.Count);
			nextLetter = vowels [vowelIndex];
		} else {
			nextLetter = MWTool.getRandomLetter ("a", "z", vowels);
		}
		return nextLetter;
	}

	private string randomWord ()
	{
		int count = _whiteListWord.Count;
		if (string.IsNullOrEmpty (_randomWord)) {
			while (true) {
				_randomWord = _whiteListWord [UnityEngine.Random.Range (0, count)];
				// Keeps drawing until a three-letter word comes up, because slotLine indexes
				// characters 0 to 2 of it.
				if (_randomWord.Length == 3) {
					return _randomWord;
				}
			}
		} 
		return _randomWord;
	}



}
