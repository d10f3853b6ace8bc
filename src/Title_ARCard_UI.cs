/*
 * Runs an AR card spelling exercise: it shows a word's letter tiles and picture, plays prompt and
 * word audio, and steps through the word as letters are recognised. playAfter clears the finger
 * list and letter position, then picks a question type from _wordIndex and starts a coroutine that
 * plays a prompt and calls StartSetUiRoot. StartSetUiRoot lays out tiles from imageList and
 * chooses the word image. targetFound then moves _letterIndex along, points the finger at the next
 * tile and updates the grid through setGridWord. AudioLetterSoundAfter plays the closing audio and
 * reports testType to TestManager, while queenEx_e tells apart the two e tiles of "queen".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Title_ARCard_UI : TestCompleteEvent {


    public Text currentButtonNumber;
    public GameObject letterPrefab;
    public GameObject wordGrid;
    public GameObject right;
    public List<Image> finger;

    /// <summary>
    /// _wordIndex selects the behaviour of playAfter and targetFound and is shown as n/12;
    /// _letterIndex is the position, in the current word, of the letter being matched.
    /// </summary>
    public int _wordIndex;
    public int _letterIndex;
    /// <summary>
    /// Holds the length of the last prompt or closing clip played.
    /// </summary>
    public float _currentWait;

    public string _currentWordNew;

    GameObject uiRoot;

	/// <summary>
	/// Counts the e letters seen in "queen" so that the second one maps to the tile named e2.
	/// </summary>
	private int queenEx_e;


    public Image wordImage;
    public Image wordImageNull;

    public GameObject audioBtn;

    public List<GameObject> imageList;

    List<string> targetList = new List<string>();
    Dictionary<string, Text> textList = new Dictionary<string, Text>();

    /// <summary>
    /// Tiles laid out by StartSetUiRoot, kept here for clearCardObj.
    /// </summary>
    List<GameObject> textContainer = new List<GameObject>();

    public static Title_ARCard_UI instance = null;
    /// <summary>
    /// Only the first instance becomes the static instance; later ones leave it unchanged.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

	void Start () {
        uiRoot = gameObject;
        // Replaces any inspector-assigned wordImageNull with the Image found at WordSprite/Image
        // under this object.
        wordImageNull = transform.Find("WordSprite/Image").GetComponent<Image>();
        right.SetActive(false);
	}

    private void setButtonTxet(int currentNumber)
    {
        // Shows progress out of 12; for example, a _wordIndex of 3 gives "3/12".
        currentButtonNumber.text = currentNumber +  "/12";
    }

    public void audioButtonClick()
    {
        // Plays Audio/Word/<current word>, and skips the sound when no AudioController instance
        // exists.
        string source = string.Format("Audio/Word/{0}", _currentWordNew);
        AudioClip audioClip = Resources.Load<AudioClip>(source);
        if (AudioController.instance != null)
        {
            AudioController.instance.PlaySound(audioClip);
        }
        Debug.Log("_currentTarget==========="+_currentWordNew);
    }

    /// <summary>
    /// Restarts at the first letter, makes sure the UI and the audio button are visible, and loads
    /// the word's sprite. When the selected letter is E every word gets an _e suffix, and "sad"
    /// under S uses sad_s, so one word can have artwork per selected letter.
    /// </summary>
    public void setCurrentWord(string word)
    {
        _letterIndex = 0;
        if (!uiRoot.activeInHierarchy)
        {
            uiRoot.SetActive(true);
        }
        if (!audioBtn.activeInHierarchy)
        {
            audioBtn.SetActive(true);
        }
        _currentWordNew = word;
        setButtonTxet(_wordIndex);
        Sprite card;
        string spriteName = word.ToLower();
        if (MainLoader.selectedLetter == "E")
        {
            spriteName = spriteName + "_e";
        }
        if (MainLoader.selectedLetter == "S" && word.ToLower() == "sad")
        {
            spriteName = "sad_s";
        }
        string path = "Sprites/ARCard/Word/" + spriteName;
        card = Resources.Load<Sprite>(path);
        wordImage.sprite = card;
    }

    /// <summary>
    /// Lays out one tile per letter, taking tiles from imageList by position, so the word must not
    /// be longer than that list. Each tile is renamed to its letter so setGridWord can find it by
    /// name, and its image, fade and finger all start hidden. Its finger is appended to finger in
    /// letter order, and showType then chooses what the word picture shows.
    /// </summary>
    public void StartSetUiRoot(string wordName, int showType)
    {
       

        string letterName = wordName.ToLower();

		// For queen the counter is not reset first: starting from 0, the first e brings it to 1
		// and the second to 2, so the second tile is named e2 and the two e tiles get different
		// names.
		if (letterName.ToLower() == "queen")
        {
            for (var i = 0; i < letterName.Length; ++i)
            {
                var card = imageList[i];
                card.SetActive(true);
                card.GetComponent<Image>().enabled = false;
                var tileName = letterName.Substring(i, 1);
                if (tileName == "e")
                {
                    queenEx_e++;
                    if (queenEx_e == 2)
                    {
                        tileName = "e2";
                    }
                }
                card.name = tileName;
                textContainer.Add(card);
                card.GetComponent<AlphaTween>().enabled = false;
                var fingerImage = card.transform.Find("finger").GetComponent<Image>();
                fingerImage.enabled = false;
                finger.Add(fingerImage);
            }
        }
        else
        {
            queenEx_e=0;
            for (var i = 0; i < letterName.Length; ++i)
            {
                var card = imageList[i];
                card.GetComponent<Image>().enabled = false;
                card.name = letterName.Substring(i, 1);
                card.SetActive(true);
                textContainer.Add(card);
                card.GetComponent<AlphaTween>().enabled = false;
                var fingerImage = card.transform.Find("finger").GetComponent<Image>();
                fingerImage.enabled = false;
                finger.Add(fingerImage);
            }
        }

        Debug.Log("这时还是：" + letterName + "并且MainLoader.selectedLetter的值为：" + MainLoader.selectedLetter);

        // Unlike in setCurrentWord, the _e suffix here depends on the word (pen, net, pet) rather
        // than on the selected letter.
        if (letterName.ToLower() == "pen" || letterName.ToLower() == "net" || letterName.ToLower()=="pet")
        {
            letterName = letterName + "_e";
        }

        if (MainLoader.selectedLetter == "S" && wordName.ToLower() == "sad")
        { 
            letterName = "sad_s";
        }

        Sprite word;
        Sprite whiteBg = Resources.Load<Sprite>("Sprites/background/white_bg-02");
        // Type 1 shows the ARCard word sprite alone; type 2 puts a white background in wordImage
        // and the WordModel sprite in wordImageNull; type 3 hides both and resets them to the
        // white background; any other value changes neither image.
        switch(showType)
        {
			case 1:
				wordImage.enabled = true;
				var path = "Sprites/ARCard/Word/" + letterName;
				word = Resources.Load<Sprite> (path);
				Debug.Log ("这张图片的名字是：" + letterName);
				if (word == null) {
					Debug.Log ("这张图片1没有加载到!!!!!!!!!!!!!!!!!!!!!!" + path + "@@@@@@@@@@@" + letterName);
				}
				wordImage.sprite = word;
				wordImageNull.enabled = false;
				break;
			case 2:
				wordImage.enabled = true;
				wordImage.sprite = whiteBg;
				path = "Sprites/WordModel/" + letterName;
				word = Resources.Load<Sprite> (path);
				Debug.Log ("这张图片的名字是：" + letterName);
				if (word == null) {
					Debug.Log ("这张图片2没有加载到!!!!!!!!!!!!!!!!!!!!!!" + path + "@@@@@@@@@@@" + letterName);
				}
				wordImageNull.enabled = true;
				wordImageNull.sprite = word;
				break;
			case 3:
				wordImage.enabled = false;
				wordImage.sprite = whiteBg;
				wordImageNull.sprite = whiteBg;
				wordImageNull.enabled = false;
				break;
			default:
				break;
        }
    }

    /// <summary>
    /// Destroys each tile object that StartSetUiRoot collected.
    /// </summary>
    void clearCardObj()
    {
        if (textContainer != null)
        {
            foreach (GameObject g in textContainer)
            {
                Destroy(g);
            }
        }
    }

    /// <summary>
    /// Finds the grid child named after the letter, gives it the lowercase card sprite and switches
    /// its AlphaTween on or off.
    /// </summary>
    public void setGridWord(string _word, bool isAlphaTween)
    {
        if (_word != null)
        {
            Sprite whiteCard = getLowerCard(_word);
            Image gridImage = wordGrid.transform.Find(_word).GetComponent<Image>();
            gridImage.enabled = true;
            gridImage.sprite = whiteCard;
            Debug.Log("查看是否给予图片：" + gridImage.name);
        }
       
        DebugProcess.addLog("此时的字母为：" + _word);
        bool origValue = wordGrid.transform.Find(_word).GetComponent<AlphaTween>().enabled;
        if (origValue != isAlphaTween)
        {
            wordGrid.transform.Find(_word).GetComponent<AlphaTween>().enabled = isAlphaTween;
        }
        // The three-argument Color has alpha 1, so a tile stopped mid-fade is shown fully opaque.
        if (isAlphaTween == false)
        {
            wordGrid.transform.Find(_word).GetComponent<Image>().color = new Color(255, 255, 255);
        }

        Debug.Log("查看是否读取到了AlphaTween：" + origValue);
    }

    /// <summary>
    /// 这个方法是用来播放please语音的方法
    /// </summary>
    public IEnumerator AudioStartSoundBefore(string wordName, int soundTyp, int typ)
    {
        // soundTyp picks the please1 or please2 clip. The tiles are laid out at once rather than
        // after the prompt, and with soundTyp 2 the word's own audio follows once the prompt has
        // finished.
        string path = "Audio/WP5/WP513/Effect/please" + soundTyp.ToString();
        AudioClip newaudioclip = Resources.Load<AudioClip>(path);
        AudioController.instance.PlaySound(newaudioclip);
        _currentWait = newaudioclip.length;
        StartSetUiRoot(wordName, typ);
        if (soundTyp == 2)
        {
            yield return new WaitForSeconds(newaudioclip.length);
            path = "Audio/Word/" + wordName;
            newaudioclip = Resources.Load<AudioClip>(path);
            AudioController.instance.PlaySound(newaudioclip);
        }
        
        Debug.Log("在AudioStartSoundfore方法中图片的名字是：" + wordName);
    }
    
    /// <summary>
    /// Shows the right marker, plays the word clip from WP513 and then the clip from WordInChanise,
    /// hides the marker after both, and only then reports completion for testType.
    /// </summary>
    public IEnumerator AudioLetterSoundAfter(string wordName)
    {
        right.SetActive(true);
        string path = "Audio/WP5/WP513/" + wordName;
        AudioClip newaudioclip = Resources.Load<AudioClip>(path);

        if (newaudioclip == null)
        {
            Debug.Log("newaudioclip in is null!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        }

        AudioController.instance.PlaySound(newaudioclip);
        // A missing clip is logged and waited for no time.
        yield return new WaitForSeconds(newaudioclip != null ? newaudioclip.length : 0f);
        string path1 = "Audio/WordInChanise/" + wordName;
        AudioClip newaudioclip1 = Resources.Load<AudioClip>(path1);

        if (newaudioclip1 == null)
        {
            Debug.Log("newaudioclip1 in is null!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        }

        AudioController.instance.PlaySound(newaudioclip1);
        _currentWait = newaudioclip1 != null ? newaudioclip1.length : 0f;
        yield return new WaitForSeconds(_currentWait);
        right.SetActive(false);


        TestManager.instance.onTestComplete(testType);
    }

    IEnumerator AudioWordInChaniseSound(string letter)
    {
        string path = "Audio/WordInChanise/" + letter;
        AudioClip newaudioclip = Resources.Load<AudioClip>(path);
        AudioController.instance.PlaySound(newaudioclip);
        yield return new WaitForSeconds(newaudioclip.length);
    }

    /// <summary>
    /// Loads Sprites/ARCard/Lower/&lt;name&gt;; the result is null when no such sprite exists.
    /// </summary>
    Sprite getLowerCard(string lowerName)
    {
        string source = "Sprites/ARCard/Lower/" + lowerName;  
        Sprite card = Resources.Load<Sprite>(source);
        return card;
    }

    public void setLetter(string letter)
    {

    }

    /// <summary>
    /// Plays the please1 prompt, waits for its length, lays out tiles with show type 1, then starts
    /// the fade on the tile for the word's first letter.
    /// </summary>
    public IEnumerator startWordSprite(string wordName)
    {
        
        string path = "Audio/WP5/WP513/Effect/please1";
        AudioClip newaudioclip = Resources.Load<AudioClip>(path);
        AudioController.instance.PlaySound(newaudioclip);

        yield return new WaitForSeconds(newaudioclip.length);

        StartSetUiRoot(wordName,1);



        setGridWord(wordName.Substring(0,1), true);
        
    }

    /// <summary>
    /// Turns on only the finger at _letterIndex + 1, the tile after the current one. For example,
    /// with _letterIndex 0 on "cat" only the a tile's finger shows, and when that index is past the
    /// end all fingers are off.
    /// </summary>
    void setFinger()
    {
        for (int i = 0; i < finger.Count; i++)
        {
            if (i != _letterIndex + 1)
            {
                finger[i].enabled = false;
            }
            else
            {
                finger[i].enabled = true;
            }
        }
    }


    /// <summary>
    /// Handles a recognised letter of wordName; wordLetter is the next letter and stays empty on
    /// the last one.
    /// </summary>
    public void targetFound(string wordName, string letterName)
    {
        string wordLetter = string.Empty;
        if ((_letterIndex + 1) < wordName.Length)
        {
            wordLetter = wordName.Substring(_letterIndex + 1, 1);
        }

		// For queen, recognising the u resets the counter to 0. The first e then sets it to 1 and
		// makes e2 the next tile, and the second e sets it to 2 and is itself treated as e2.
		if (wordName == "queen" && letterName == "e") {
			queenEx_e++;
			switch (queenEx_e) {
			case 1:
				wordLetter = "e2";
				break;
			case 2:
				letterName = "e2";
				break;
			default:
				break;
			}
		} else {
			queenEx_e = 0;
		}

        // Rounds 0 to 2 also start the fade on the next letter's tile as a hint; rounds 3 to 11
        // only stop the fade on the matched tile. Before the last letter _letterIndex advances,
        // but on the last one (for example index 2 of a three-letter word) the tile is marked and
        // the index stays.
        switch (_wordIndex)
        {
            case 0:
            case 1:
			case 2:
				setFinger ();
				if (_letterIndex < wordName.Length - 1) {
					setGridWord (letterName, false);
                    if (!string.IsNullOrEmpty(wordLetter))
                    {
                        setGridWord(wordLetter, true);
                    }
					
					_letterIndex++;
				} else if (_letterIndex + 1 == wordName.Length) {
					setGridWord (letterName, false);
				}
				break;
			case 3:case 4: case 5:
				setFinger ();
				if (_letterIndex < wordName.Length - 1) {
					setGridWord (letterName, false);
					_letterIndex++;
				} else if (_letterIndex + 1 == wordName.Length) {
					setGridWord (letterName, false);
				}
				break;
            case 6:
            case 7:
            case 8:
                setFinger();
                if (_letterIndex < wordName.Length - 1)
                {
                    setGridWord(letterName, false);
                    _letterIndex++;
                }
                else if (_letterIndex + 1 == wordName.Length)
                {
                    setGridWord(letterName, false);
                }
                break;
            case 9:
            case 10:
            case 11:
                setFinger();
                if (_letterIndex < wordName.Length - 1)
                {
                    setGridWord(letterName, false);
                    _letterIndex++;
                }
                else if (_letterIndex + 1 == wordName.Length)
                {
                    setGridWord(letterName, false);
                }
                break;
                
            default:
                break;
                
        }

        Debug.Log(_letterIndex + "+1======" + wordName.Length);
    }

	/// <summary>
	/// Sets up a new word: it clears the previous fingers so the new ones from StartSetUiRoot start
	/// at index 0, and restarts at the first letter. Only rounds 2, 5, 8 and 11 start a question: 2
	/// uses startWordSprite, 5 and 11 use the please1 prompt with show type 2, and 8 uses the
	/// please2 prompt plus word audio with show type 3. Other rounds start nothing.
	/// </summary>
	public void playAfter(string wordName){
		_currentWordNew = wordName;
		finger.Clear ();

		_letterIndex = 0;

		switch (_wordIndex) {
		case 2:
                DebugProcess.addLog("生成题型1");
			StartCoroutine (startWordSprite (wordName));
			break;
		case 5:
                DebugProcess.addLog("生成题型2");
			StartCoroutine (AudioStartSoundBefore (wordName, 1, 2));
			break;
		case 8:
            DebugProcess.addLog("生成题型3");
			StartCoroutine (AudioStartSoundBefore (wordName, 2, 3));
			break;
		case 11:
                DebugProcess.addLog("生成题型4");
			StartCoroutine (AudioStartSoundBefore (wordName, 1, 2));
			break;
		case 12:
                break;
		default:
			break;
		}
        Debug.Log("在PlayAfter方法中图片的名字是：" + wordName);
        DebugProcess.addLog(_wordIndex + "=2===" + wordName.Length);
    }

}
