/*
 * A word-learning round for the selected letter. Tapping a fish calls OnLetterButtonClick, which
 * starts the water sprite animation. Update watches its frames, plays a splash at frame 0, and at
 * frame 4 shows the fish and schedules LoadFishSprite 1.5 s later. LoadFishSprite shows the next
 * of the letter's three words and plays its audio. The audio callback flies the word panel into
 * its card and counts the round; the ninth round instead grants the pearl and coins and leads to
 * scene WP5.1.3. _canClick and _canAnimation let only one round run at a time.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WP512Contriller : MonoBehaviour
{
	/// <summary>
	/// Each fish gets a FishMove component in Start; the tapped one, stored in fishObjInt, is
	/// hidden when its round's audio ends.
	/// </summary>
	public GameObject[] fishObjs;
	public Image wordLetter;
	public GameObject letterObj;
	public Sprite[] fishSprite;
	public Text EnglishCchineseButton;
	public GameObject fishObj;
	/// <summary>
	/// The three card lists are filled in getWordCard from children named "0", "1" and "2", so
	/// index i of each list refers to the same card.
	/// </summary>
	public List<Image>  wordCardImage=new List<Image>();
	public List<Text>  wordCardText=new List<Text>();
	public List<GameObject>  wordCardObjs=new List<GameObject>();

	public GameObject wordCardObj;
	public UGUISpriteAnimation spriteAnimation;

	private Text _letterObjText;
	private bool _showEnglish = true;
	/// <summary>
	/// Counts finished rounds: a tap is accepted only while it is below 9, and the round that
	/// starts with it at 8 is the last.
	/// </summary>
	private int _currentButtonIndex = 0;
	/// <summary>
	/// False from the moment LoadFishSprite plays a word until the audio callback runs, so a second
	/// word cannot start over the first.
	/// </summary>
	private bool _canClick = true;
	private bool _canAnimation = true;
	private int fishObjInt =0;
	/// <summary>
	/// Index into the letter's three words; LoadFishSprite advances it before use, so words are
	/// shown in the order 1, 2, 0, 1, …
	/// </summary>
	private int _currentRandom = 0;

	void Awake ()
	{
		
	}

	// Use this for initialization
	void Start ()
	{
		// getWordCard must run first, because setWordCard indexes the lists it fills.
		getWordCard ();
		setWordCard ();

		if (fishObj.activeSelf) {
			fishObj.SetActive (false);
			// The int overload of Random.Range excludes its upper end, so this picks sprite 0 or
			// 1.
			fishObj.GetComponent<Image> ().sprite = fishSprite [UnityEngine.Random.Range (0, 2)];
		}
		if (letterObj.activeSelf) {
			letterObj.SetActive (false);
		}
		for (int i = 0; i < fishObjs.Length; i++) {
			fishObjs [i].AddComponent<FishMove> ();
		}
	}
		
	// Update is called once per frame
	void Update ()
	{
		if (spriteAnimation.IsPlaying && (spriteAnimation.mCurFrame == 0)) {
			_playWaterAudio ();
		}
		// Frame 4 ends a round's animation; the playing flag is cleared here even when the round
		// is rejected.
		if ((spriteAnimation.mCurFrame == 4) && spriteAnimation.IsPlaying) {
			spriteAnimation.IsPlaying = false;
			if (_canClick != true) {
				return;
			}
			if (!fishObj.activeSelf) {
				fishObj.SetActive (true);
			}
			// Moving the frame off 4 keeps the next Update from handling the same frame twice.
			spriteAnimation. mCurFrame = -1;
			Invoke ("LoadFishSprite", 1.5f);
		}
	}

	public void OnLetterButtonClick(int fishIndex)
	{
		// With _canAnimation false, taps during a running round are ignored, and the fish index is
		// not overwritten.
		if (_currentButtonIndex < 9 && (_canAnimation == true)) {
			spriteAnimation.IsPlaying = true;
			_canAnimation = false;
			fishObjInt = fishIndex;
		}
	}

	private void LoadFishSprite ()
	{
		_canAnimation = false;
		if (fishObj.activeSelf) {
			fishObj.SetActive (false);
		}
		if (!letterObj.activeSelf) {
			letterObj.SetActive (true);
		}
		if (_currentRandom >= 0) {
			// Example: starting at 0, the first call shows word 1, then 2, then wraps to 0.
			_currentRandom++;
			if (_currentRandom > 2) {
				_currentRandom = 0;
			}
		}
		List<string> words = MWDefine.getWordsOfLetter (MainLoader.selectedLetter);
		if (_showEnglish == true) {
			_letterObjText.text = words [_currentRandom];
		} else {
			// In Chinese mode the label shows the translation of the word, while the picture and
			// audio below still use the English word.
			_letterObjText.text = FileController.getChanise (words [_currentRandom]);
		}
		letterObj.transform.Find ("letter").GetComponent<Image> ().sprite = MWTool.getWordModelSprite (words [_currentRandom]);
		UnityEngine.Debug.Log (words [_currentRandom] + "======" + MWTool.getWordModelSprite (words [_currentRandom]).name);
		if (_canClick == true) {
			_canClick = false;
			buttonListener(words[_currentRandom],_currentButtonIndex);
		}
	}

	private void buttonListener(string word,int index)
	{
		UnityEngine.Debug.Log ("_currentButtonIndex===="+_currentButtonIndex);
		string path = "Audio/Word/" + word;
		AudioClip clip = Resources.Load<AudioClip>(path);
		if (AudioController.instance!= null) {
			List<AudioClip> clips=new List<AudioClip>();
			clips.Add(clip);
			// callback runs when the word clip ends and drives the rest of the round; if
			// AudioController.instance is null it is never called and _canClick stays false.
			AudioController.instance.PlaySound(clips,callback);
			StartCoroutine (playCardSoudy (word));
		}
		UnityEngine.Debug.Log ("Play sound " + word);
	}

	IEnumerator playCardSoudy (string currentWord)
	{
		// Runs alongside the word clip, so the Chinese reading starts once the current audio
		// length has passed.
		yield return new WaitForSeconds (AudioController.instance.AudioLength ());
		AudioController.instance.PlayWordInChaniseSound (currentWord);
	}

	private void callback ()
	{
		_canClick = true;
		// _currentButtonIndex is incremented only after this check, so the value 8 here means the
		// ninth round.
		if (_currentButtonIndex >= 8) {
			_getCoinAndPearl ();
		} else {
			if(wordCardObjs[_currentRandom] != null){
				StartCoroutine (toCardMove (wordCardObjs[_currentRandom].GetComponent<Transform>(),_currentRandom));
			}
		}
		spriteAnimation.IsPlaying = false;
		_currentButtonIndex++;
		_canAnimation = true;
		if (fishObjs [fishObjInt] != null) {
			fishObjs [fishObjInt].SetActive (false);
		}
	}
		
	public void OnBack ()
	{
		MWTool.loadScene ("WP5.1");
	}

	/// <summary>
	/// Toggles the language of the three cards and the visible word panel. Going to Chinese
	/// converts the current text, while going back reloads the English words by index instead of
	/// converting back.
	/// </summary>
	public void OnClikEnglishCchineseButton ()
	{
		if (_showEnglish == true) {
			for (int i = 0; i < 3; i++) {
				wordCardText [i].text = FileController.getChanise (wordCardText [i].text);
			}
			if (letterObj.activeSelf) {
				string words = _letterObjText.text;
				_letterObjText.text = FileController.getChanise (words);
			}
			_showEnglish = false;
			EnglishCchineseButton.text = "汉";
		} else {
			for (int i = 0; i < 3; i++) {
				wordCardText [i].text = MWDefine.getWordsOfLetter (MainLoader.selectedLetter) [i];
			}
			if (letterObj.activeSelf) {
				_letterObjText.text = MWDefine.getWordsOfLetter (MainLoader.selectedLetter) [_currentRandom];
			}
			_showEnglish = true;
			EnglishCchineseButton.text = "英";
		}
	}

	IEnumerator toCardMove (Transform toMovePosition,int _currentCardObjs)
	{
		// Integer division: on a 1025-pixel-wide screen the x coordinate is 512.
		Vector3 formMovePosition = new Vector3 (Screen.width / 2, Screen.height / 2, 0);
		// Waits for the current audio, then tweens the panel over 1 s to the card's position at
		// one tenth of its size. It then reveals the card and resets the panel to the screen
		// centre at full scale, hidden, ready for the next round.
		yield return new WaitForSeconds (AudioController.instance.AudioLength ());
		AudioController.instance.PlayEffectSound ("flyAudio");
		letterObj.transform.DOMove (toMovePosition.position, 1);
		letterObj.transform.DOScale (new Vector3 (0.1f, 0.1f, 0.1f), 1);
		yield return new WaitForSeconds (1f);
		if (!wordCardObjs [_currentCardObjs].activeSelf) {
			wordCardObjs [_currentCardObjs].SetActive (true);
		}
		letterObj.transform.position = formMovePosition;
		letterObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		letterObj.SetActive (false);
	}
		
	private void _getCoinAndPearl ()
	{
		// Letters are numbered from 1 in the spell-house records, and the pearl audio below uses
		// the index from 0 again.
		int index = MWDefine.indexOfSpellLHouseLetter (MainLoader.selectedLetter) + 1;
		// The pearl and coins are given only when the record can still be made; a repeat run gets
		// just a praise message, but both paths continue to the next scene.
		if (DataManager.instance.canRecordSpellHouse (index, RecordType.LearnWord)) {

			DataManager.instance.setSpellHouseLevelValue (index, RecordType.LearnWord);
			SpellHouseCoinConfig config = CoinManager.instance.spellHouseConfig (index);
			StartCoroutine (_playPearlAudio (index-1, config));
		} else {
			NotifyWindow.instance.showMessage ("你真棒!", 0);
		}
		StartCoroutine (_nextScene ());
	}

	private void getWordCard ()
	{
		for (int i = 0; i < 3; i++) {
			wordCardObjs.Add (wordCardObj.transform.Find (i.ToString()).gameObject);
			// Each card must have "Text" and "Image" children, or GetComponent fails on a missing
			// transform.
			wordCardText.Add (wordCardObj.transform.Find (i.ToString () + "/Text").GetComponent<Text> ());
			wordCardImage.Add (wordCardObj.transform.Find (i.ToString () + "/Image").GetComponent<Image> ());
			wordCardObjs [i].SetActive (false);
		}
		_letterObjText=letterObj.transform.Find ("letter/Text").GetComponent<Text> ();
	}

	private void setWordCard ()
	{
		List<string> words = MWDefine.getWordsOfLetter (MainLoader.selectedLetter);
		for (int i = 0; i < 3; i++) {
			wordCardText [i].text = words [i];
			wordCardImage[i].sprite =MWTool.getWordModelSprite(words[i]);
			// Each card's WP512CardPlayAudio component receives its word, so tapping a revealed
			// card can work with that word.
			wordCardObjs [i].GetComponent<WP512CardPlayAudio>().setWord(words[i]);
		}
	}


	IEnumerator _nextScene ()
	{
		// The extra 4 s leaves the praise message or pearl sequence on screen before the clap and
		// a further 2 s wait.
		yield return new WaitForSeconds (AudioController.instance.AudioLength () + 4f);
		NotifyWindow.instance.hideMessage ();
		AudioController.instance.PlayEffectSound ("handclap");
		yield return new WaitForSeconds (2);
		MWTool.loadScene ("WP5.1.3");
	}

	private void back ()
	{
		MWTool.loadScene ("WP5.1");
	}
	IEnumerator _playPearlAudio (int _currenPearlInt, SpellHouseCoinConfig config)
	{
		yield return new WaitForSeconds (2.0f);	
		ButtonManager.instance.showPearl (true);
		string path = "Audio/WP5/WP512/Congratulations_you_find_the_pearl/" + _currenPearlInt;
		AudioClip clip = Resources.Load<AudioClip> (path);
		AudioController.instance.PlaySound (clip,1);
		// Coins are credited only after the congratulation clip has finished playing.
		yield return new WaitForSeconds (clip.length);
		showCion (config);
	}
	void showCion (SpellHouseCoinConfig config)
	{
		if (config != null) {
			// Pays the learn_word amount from the letter's coin config; a missing config is logged
			// and no coins are given.
			DataManager.instance.earnCoin (config.learn_word);
		} else {
			UnityEngine.Debug.LogError ("学单词,没有获取到金币配置信息" + MainLoader.selectedLetter);
		}
	}

	private void _playWaterAudio ()
	{
		string path = "Audio/WP5/WP512/sound_of_water";
		AudioClip clip = Resources.Load<AudioClip> (path);
		AudioController.instance.PlaySound (clip, 1);
	}
}
