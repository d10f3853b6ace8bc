/*
 * Runs a twelve-word spelling exercise. Each word is laid out in reusable letter slots, and each
 * recognised card matching the expected letter fills its cell in wordGrid, stops its blinking and
 * moves the pointer finger on. Progress lives in _wordIndex and _letterIndex: targetFound advances
 * them, and wangchenghou resets them when a word ends. _wordIndex picks the question mode in
 * groups of three, which changes the picture, the spoken prompt, whether the next letter is hinted
 * and how often the word is read. After the last letter, AudioLetterSoundAfter plays the word in
 * English and Chinese, and wangchenghou starts the next word or, after twelve, reports completion
 * to WP513ARCard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class WordSprite : ARCard
{

    public Text currentButtonNumber;
    public GameObject letterPrefab;
    public GameObject wordGrid;
    public GameObject right;
    /// <summary>
    /// One finger image per letter of the current word, in letter order. StartSetUiRoot appends to
    /// it and wangchenghou clears it, so index i matches letter i and setFinger can address fingers
    /// by letter position.
    /// </summary>
    public List<Image> finger;
    /// <summary>
    /// Static handle other scripts use to reach the first WordSprite that ran Awake.
    /// </summary>
    public  static WordSprite instance = null;
    /// <summary>
    /// Counts finished words. Values 0 to 11 choose the mode in groups of three, and 12 ends the
    /// exercise.
    /// </summary>
    public int _wordIndex;
    /// <summary>
    /// Position of the letter currently expected in the word. It is compared against the word
    /// length to detect the last letter.
    /// </summary>
    public int _letterIndex;
	/// <summary>
	/// Created on first use by playLetterAudio, so letter sounds play on this component's own
	/// source rather than through AudioController.
	/// </summary>
	private AudioSource letterAudioSource;
    private string _currentWordNew;
    /// <summary>
    /// Pre-made slots reused for every word. It needs at least as many entries as the longest word,
    /// because StartSetUiRoot indexes it by letter position.
    /// </summary>
    public  List<GameObject> imageList;

    private List<string> targetList = new List<string>();
    private Dictionary<string,Text> textList = new Dictionary<string, Text>();
    /// <summary>
    /// Receives every slot StartSetUiRoot sets up; clearCardObj destroys what it holds.
    /// </summary>
    private List<GameObject> textContainer = new List<GameObject>();
    private GameObject uiRoot;
    /// <summary>
    /// Set by targetFound from the current word group (1 to 4) and read by setGridWord to decide
    /// when a repeated letter moves on to its second cell.
    /// </summary>
    private int testmode = 1;
    /// <summary>
    /// Counts the letter e in "queen" so that its second e can be named and matched as "e2". It is
    /// shared by StartSetUiRoot and targetFound.
    /// </summary>
    int queenEx_e = 0;
    public Image wordImage;
    public Image wordImageNull;
    public  GameObject audioBtn;


    // 这个角色在一个单词中字母是否完成
    private bool _currentWordFinished;

    /// <summary>
    /// Only the first instance claims the static reference; later ones leave it pointing at the
    /// first.
    /// </summary>
    void Awake ()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        uiRoot = this.gameObject;
        // Both the check mark and the second image start hidden until a word is set up; the
        // counter starts at "1/12".
        wordImageNull.enabled = false;

        right.SetActive(false);
        setButtonTxet(0);
    }

    /// <summary>
    /// Shows the word number out of 12, clamped so the text never exceeds 12/12. For example, 0
    /// shows "1/12", and 12 is clamped to 11 and shows "12/12".
    /// </summary>
    void setButtonTxet(int currentNumber){
        if (currentNumber > 11)
        {
            currentNumber = 11;
        }
        currentButtonNumber.text =  currentNumber+1+"/12";
    }


    public void audioButtonClick(){

        // Replays the current word from Audio/Word, using the name as given rather than
        // lowercased. It plays nothing when no AudioController exists.
        string path = string.Format("Audio/Word/{0}", _currentWordNew);
        AudioClip clip = Resources.Load<AudioClip> (path);

        if (AudioController.instance !=null) {

            AudioController.instance.PlaySound (clip, 1f);


        }
        Debug.Log ("_currentTarget==========="+_currentWordNew);
    }


    //开始把单词加到UIroot上
    public void StartSetUiRoot (string letterName, int showType)
    {
       
        _currentWordNew = letterName;
        string tempStr = letterName.ToLower ();
        // Slots past this word's length are left over from a longer word before it.
        for (int i = tempStr.Length; i < imageList.Count; i++) imageList[i].SetActive (false);
        // "queen" has two e's. Counting them here lets the second slot be named "e2", which
        // setGridWord and targetFound treat as a distinct letter.
        if (tempStr=="queen") {
            for (int i = 0; i < tempStr.Length; i++) {

                GameObject cardObj = imageList[i];



                cardObj.SetActive (true);
                Image tempImage = cardObj.GetComponent<Image> ();
                tempImage.enabled = false;
                string tempLetter = tempStr.Substring (i, 1);
                if (tempLetter == "e") {
                    
                        queenEx_e += 1;
                    // With the counter starting at 0, the slots are named q, u, e, e2, n.
                    if (queenEx_e == 2) {
                        tempLetter = "e2";
                    }

                }

                // The slot takes its letter as its name, and its image, blink and finger all start
                // off so that nothing shows before a match.
                cardObj.name = tempLetter;

                textContainer.Add (cardObj);
                AlphaTween tempAlpha = cardObj.GetComponent<AlphaTween> ();
                tempAlpha.enabled = false;
                Image tempImageFinger = cardObj.transform.Find ("finger").GetComponent<Image> ();
                tempImageFinger.enabled = false;
                finger.Add (tempImageFinger);

            }




        } else {
            // Every other word resets the e counter, so a later "queen" starts counting from 0.
            queenEx_e = 0;
            for (int i = 0; i < tempStr.Length; i++)
        {

            GameObject cardObj = imageList[i];
                tempStr = tempStr.ToLower ();





                cardObj.GetComponent<Image> ().enabled = false;
                cardObj.name = tempStr.Substring (i, 1).ToLower ();



            cardObj.SetActive(true);
            textContainer.Add(cardObj);
            AlphaTween tempAlpha = cardObj.GetComponent<AlphaTween>();
            tempAlpha.enabled = false;
            Image tempImageFinger  = cardObj.transform.Find("finger").GetComponent<Image>();
            tempImageFinger.enabled = false;
            finger.Add(tempImageFinger);

            
        }
        
        }

        // Points at the first letter. Because finger was cleared before this word, index 0 is this
        // word's first slot.
        finger[0].enabled = true;


        // Picture names can differ from the word: while letter E is selected the name gains "_e",
        // and "sad" under letter S becomes "sad_s".
        if (MainLoader.selectedLetter == "E")
        {
            
            tempStr = tempStr + "_e";
        }
        if (MainLoader.selectedLetter == "S"&&letterName.ToLower()=="sad")
        {
            tempStr = "sad_s";
        }
        // Mode 1 shows the word's picture. Mode 2 puts a white background on wordImage and the
        // word model on wordImageNull. Mode 3 hides both, so the child must rely on sound alone.
        switch (showType)
        {
            case 1:
			
                wordImage.enabled = true;
                string fileName = "Sprites/ARCard/Word/" + tempStr;
                Sprite mySprite = Resources.Load<Sprite>(fileName);
                wordImage.sprite = mySprite;
                wordImageNull.enabled = false;
                break;
            case 2:
			
                wordImage.enabled = true;
                Sprite whiteBG = Resources.Load<Sprite>("Sprites/background/white_bg-02");
                wordImage.sprite = whiteBG;
                string fileWrod = "Sprites/WordModel/" + tempStr;
                Sprite mySpriteWord = Resources.Load<Sprite>(fileWrod);
                wordImageNull.enabled = true;
                wordImageNull.sprite = mySpriteWord;
			
                break;
            case 3:
                wordImage.enabled = false;
                Sprite white = Resources.Load<Sprite>("Sprites/background/white_bg-02");
                wordImageNull.sprite = white;
                wordImageNull.enabled = false;
                break;

        }
    }



    private void clearCardObj()
    {
        // Destroys the slot objects but leaves the list itself as it is.
        if(textContainer != null)
        {
            foreach(GameObject cards in textContainer)
            {
                Destroy(cards);
            }
        }
    }

    /// <summary>
    /// Puts the letter card sprite from Sprites/ARCard/Lower into the grid cell named _word, and
    /// enables its blink (hint) or disables it (found). When a word repeats a letter, two cells
    /// share a name. Temporarily renaming the first cell to "temp" lets Transform.Find reach the
    /// second one, and the name is always restored afterwards.
    /// </summary>
    public void setGridWord(string _word, bool isAlphaTween)
    {
        bool repeat = false;
        //所有的字母显示在grid上
        if (_word != null)
        {
            Sprite lowerCard = null;
            // The second e of "queen" uses the ordinary e picture.
            if (_word == "e2")
            {
                lowerCard = getLowerCard("e");
            }
            else
            {
                lowerCard = getLowerCard(_word);
            }

            Image tempCard = null;


            // Hint path: a cell already showing the letter is taken as used, so the hint moves to
            // a second cell with the same name if one exists.
            if (isAlphaTween)
            {
                if(wordGrid.transform.Find(_word).GetComponent<Image>().sprite.name == _word)
                {
                    GameObject tempObj = wordGrid.transform.Find(_word).gameObject;
                    tempObj.name = "temp";
                    if (wordGrid.transform.Find(_word) != null)
                    {
                        tempCard = wordGrid.transform.Find(_word).GetComponent<Image>();
                        repeat = true;
                        tempObj.name = _word;

                    }
                    else
                    {
                        tempObj.name = _word;
                        tempCard = wordGrid.transform.Find(_word).GetComponent<Image>();
                    }
                }
                else
                {
                    tempCard = wordGrid.transform.Find(_word).GetComponent<Image>();
                }

            }
            else
            {
                // Found path with "apple" in mode 1. The first p is hinted, then found, and stays
                // on the first cell because the second cell does not yet show p. The hint then
                // lights the second p, so the next find sees both cells showing p and marks the
                // second.
                GameObject tempObj = wordGrid.transform.Find(_word).gameObject;
                tempObj.name = "temp";
                if (wordGrid.transform.Find(_word) != null)
                {
                    // In modes 2 to 4 there is no hint, so the first cell already showing the
                    // letter is enough to move on to the second cell.
                    if (  wordGrid.transform.Find(_word).GetComponent<Image>().sprite.name == _word &&tempObj.GetComponent<Image>().sprite.name == _word||
                        tempObj.GetComponent<Image>().sprite.name == _word && testmode ==2||
                        tempObj.GetComponent<Image>().sprite.name == _word && testmode ==3 ||
                        tempObj.GetComponent<Image>().sprite.name == _word && testmode ==4)

                    {
                        repeat = true;
                        tempCard = wordGrid.transform.Find(_word).GetComponent<Image>();
                        tempObj.name = _word;
                    }
                    else
                    {
                        tempObj.name = _word;
                        tempCard = wordGrid.transform.Find(_word).GetComponent<Image>();
                        repeat = false;
                    }

                }
                else
                {
                    tempObj.name = _word;
                    tempCard = wordGrid.transform.Find(_word).GetComponent<Image>();
                }

            }
            tempCard.enabled = true;
            tempCard.sprite = lowerCard;
        }
        DebugProcess.addLog("此时的字母为：" + _word);
        bool value = false;
        Image currenImage = null;
        // The blink is switched on the same cell chosen above, using the rename trick again when
        // that cell is the duplicate.
        if (repeat)
        {
            
            GameObject tempObj = wordGrid.transform.Find(_word).gameObject;
            tempObj.name = "temp";
            value = wordGrid.transform.Find(_word).GetComponent<AlphaTween>().enabled;
            currenImage = wordGrid.transform.Find(_word).GetComponent<Image>();
            if (value != isAlphaTween)
            {
                wordGrid.transform.Find(_word).GetComponent<AlphaTween>().enabled = isAlphaTween;
            }
            tempObj.name = _word;

        }
        else
        {
            value = wordGrid.transform.Find(_word).GetComponent<AlphaTween>().enabled;
            currenImage = wordGrid.transform.Find(_word).GetComponent<Image>();

            if (value != isAlphaTween)
            {
                wordGrid.transform.Find(_word).GetComponent<AlphaTween>().enabled = isAlphaTween;
            }
                
        }



        // A found letter gets its colour reset after its blink is turned off.
        if (!isAlphaTween)
        {
            currenImage.color = new Color(255, 255, 255);
        }
       
    }


    //这里一次只播一个音频
    public IEnumerator AudioStartSoundBefore(string wordNameNext,int soundType, int typ ,bool repeatWordSound = false)
    {

        
        AudioClip newaudioclip = null;
        string path = string.Empty;

        // Prompt voice for the next word: type 2 uses Please2, anything else please1.
        if (soundType == 2)
        {
            path = "Audio/WP5/WP513/Effect/WP513_Please2";
            newaudioclip = Resources.Load<AudioClip>(path);
        }
        else
        {
            path = "Audio/WP5/WP513/Effect/please1";
            newaudioclip = Resources.Load<AudioClip>(path);
        }
        // Waits for the shared audio source to go silent, polling every 0.1 seconds, so the prompt
        // does not cut off the previous word's audio.
        while (AudioController.instance.GetAudioSource().isPlaying)
        {
            
            yield return new WaitForSeconds(0.1f);
        }
        AudioController.instance.PlaySound(newaudioclip, 1f);
        // The next word's slots and image are built while the prompt plays, but only while
        // _wordIndex is within the twelve words.
        if (_wordIndex <= 11)
        {
            StartSetUiRoot(wordNameNext, typ);
        }
        yield return new WaitForSeconds(newaudioclip.length);
        // Reads the word three times with 0.5 seconds between plays, or once without waiting.
        if (repeatWordSound)
        {
            for (int i = 0; i < 3; i++)
            {
                path = "Audio/WP5/WP513/" + wordNameNext;
                newaudioclip = Resources.Load<AudioClip>(path);
                AudioController.instance.PlaySound(newaudioclip, 1f);
                yield return new WaitForSeconds(newaudioclip.length + 0.5f);

            }
        }
        else
        {
            path = "Audio/WP5/WP513/" + wordNameNext;
            newaudioclip = Resources.Load<AudioClip>(path);
            AudioController.instance.PlaySound(newaudioclip, 1f);
        }
    }

    public IEnumerator AudioLetterSoundAfter(string wordName ,string wordNameNext)
    {
        // The flag keeps repeat detections of the last card from running the ending twice.
        // wangchenghou clears it for the next word.
        if (!_currentWordFinished)
        {

            Debug.Log ("Word finished " + wordNameNext);
            _currentWordFinished = true;
            right.SetActive(true);
            string path = "Audio/WP5/WP513/" + wordName;
            AudioClip newaudioclip = Resources.Load<AudioClip>(path);
            AudioController.instance.PlaySound(newaudioclip, 1f);

            // English word first, then its Chinese reading, each waited out before the next step,
            // so wangchenghou runs only after both finish.
            yield return new WaitForSeconds(newaudioclip.length);



            string path1 = "Audio/WordInChanise/" + wordName;

            AudioClip newaudioclip1 = Resources.Load<AudioClip>(path1);
            AudioController.instance.PlaySound(newaudioclip1, 1f);
            yield return new WaitForSeconds(newaudioclip1.length);
            wangchenghou(wordName, wordNameNext);
            right.SetActive(false);


        }

    }



 
    // 中文名字包括开头的字母

    private IEnumerator AudioWordInChaniseSound(string letter)
    {
        // Plays the Chinese reading and waits for it to end.
        string path = "Audio/WordInChanise/" + letter;

        AudioClip newaudioclip = Resources.Load<AudioClip>(path);
        AudioController.instance.PlaySound(newaudioclip, 1f);

        yield return new WaitForSeconds(newaudioclip.length);

    }



    /// <summary>
    /// Loads the lowercase card sprite whose resource name is the letter.
    /// </summary>
    private Sprite getLowerCard(string lowerName)
    {
        string path = "Sprites/ARCard/Lower/" + lowerName;
        Sprite lowerImage = Resources.Load<Sprite>(path);
        return lowerImage;
    }


    public void setLetter(string letter)
    {


    }



    /// <summary>
    /// Sets up a mode 1 word: picture shown, first letter blinking as a hint, then the please1
    /// prompt after the audio goes silent, and finally the word read three times.
    /// </summary>
    public IEnumerator startWordSprite(string wordName)
    {

        StartSetUiRoot(wordName, 1);

        setGridWord(wordName.Substring(0,1),true);
        while (AudioController.instance.GetAudioSource().isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        string path = "Audio/WP5/WP513/Effect/please1";

        AudioClip newaudioclip = Resources.Load<AudioClip>(path);
        AudioController.instance.PlaySound(newaudioclip, 1f);
        yield return new WaitForSeconds(newaudioclip.length+0.5f);



    

        path = "Audio/WP5/WP513/" + wordName;

        newaudioclip = Resources.Load<AudioClip>(path);

		for (int i = 0; i < 3; i++)
        {
            AudioController.instance.PlaySound(newaudioclip, 1f);
            yield return new WaitForSeconds(newaudioclip.length + 0.5f);
           
        }
       
    }

    private void setFinger()
    {

        // Shows only the finger after the current letter. It runs before _letterIndex++, so
        // finding letter 0 shows finger 1; on the last letter the index equals finger.Count and
        // every finger hides.
        for (int i = 0;i < finger.Count;i++){

            if (i != _letterIndex+1)
            {
                finger[i].enabled = false;
            }
            else
            {
                finger[i].enabled = true;
            }

        }

    }

    void playLetterAudio(string letter)
    {
        // Each call replaces the clip, so a new letter stops the previous letter sound.
        if(letterAudioSource == null)
        {
            letterAudioSource = gameObject.AddComponent<AudioSource>();
        }
        string path = "Audio/Letter/" + letter.ToUpper();
        AudioClip clip = Resources.Load<AudioClip>(path);
        letterAudioSource.clip = clip;
        letterAudioSource.Play();
    }

    public void targetFound(string targetName, string wordName, string wordNameNext, string letterName, string letterNameNext)
    {


        // A card counts when its name equals the letter, or when it is a numbered variant (t1, t2,
        // e1, e2, g1, g2) of t, e or g.
        if (targetName == letterName ||
            ((targetName =="t1"||targetName =="t2")&&letterName=="t")||
            ((targetName =="e1"||targetName =="e2")&&letterName=="e")||
            ((targetName =="g1"||targetName =="g2")&&letterName=="g")




           )
        {
            playLetterAudio(letterName);
			// In "queen", finding q and u resets the counter. The first e then brings it to 1, so
			// the next letter becomes e2; the second e brings it to 2, so the current letter is
			// treated as e2.
			if (wordName == "queen" && targetName == "e") {
				queenEx_e += 1;
				if (queenEx_e == 1) {
					letterNameNext = "e2";
				}else if (queenEx_e == 2) {
					letterName = "e2";
				}
			} else {
				queenEx_e = 0;
			}

        // Each group of three words sets testmode for setGridWord, moves the finger and fills the
        // found letter. The word ends when the last letter is found.
        switch (_wordIndex)
        {
            case 0:
                case 1:
                case 2:
                        testmode = 1;
                        setFinger();
                        if (_letterIndex < wordName.Length-1)
                        {
							setGridWord(letterName, false);
                            // Only mode 1 hints the next letter by making it blink.
                            setGridWord(letterNameNext, true);
                            _letterIndex++;
                        }
                        else if (_letterIndex+1 == wordName.Length)
                        {
							setGridWord(letterName, false);
                            // On the last letter, the word's model is shown and the ending
                            // sequence starts; _letterIndex is reset there, not here.
                            WP513ARCard.instance._showModel(true);
                            StartCoroutine(AudioLetterSoundAfter(wordName, wordNameNext));
                        }
                 break;
                
                case 3:
                case 4:
                case 5:
                testmode = 2;
                setFinger();
 				if (_letterIndex < wordName.Length-1)
                        {
					setGridWord(letterName, false);
                            _letterIndex++;
                        }
                        else if (_letterIndex+1 == wordName.Length)
                        {
                    setGridWord(letterName, false);
                            WP513ARCard.instance._showModel(true);
                            StartCoroutine(AudioLetterSoundAfter(wordName, wordNameNext));
                        }
                break;
                case 6:
                case 7:
                case 8:
                testmode = 3;
                setFinger();
                        if (_letterIndex < wordName.Length-1)
                        {
						setGridWord(letterName, false);
                            _letterIndex++;
                        }
                        else if (_letterIndex+1 == wordName.Length)
                        {
						setGridWord(letterName, false);
                            WP513ARCard.instance._showModel(true);
                            StartCoroutine(AudioLetterSoundAfter(wordName, wordNameNext));
                        }
                break;
                case 9:
                case 10:
                case 11:
                testmode = 4;
                setFinger();
                        if (_letterIndex < wordName.Length-1)
                        {
						setGridWord(letterName, false);
                            _letterIndex++;
                        }
                        else if (_letterIndex+1 == wordName.Length)
                        {
						setGridWord(letterName, false);
                             WP513ARCard.instance._showModel(true);
                            StartCoroutine(AudioLetterSoundAfter(wordName, wordNameNext));
                        }
                    
                    break;

            default:
                break;
        }

        }


    }

    /// <summary>
    /// Toggles the second image's object only when it is assigned.
    /// </summary>
    private void showWordImage(bool active)
    {
        if(wordImageNull != null)
        {
            wordImageNull.gameObject.SetActive(active);
        }
    }

    private void wangchenghou(string wordName,string wordNameNext)
    {


        // Finishes a word: clears every grid cell to the white background, resets the letter state
        // and finger list, advances _wordIndex and updates the counter.
        for (int i = 0; i < wordGrid.transform.childCount; i++)
        {
            Transform gridChild = wordGrid.transform.GetChild(i);
            gridChild.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/background/white_bg-02");


        }
        _currentWordFinished = false;
        // Cleared because StartSetUiRoot appends. Without this, finger[0] would still point at the
        // old word's first slot.
        finger.Clear();
        _letterIndex = 0;
        _wordIndex++;
        setButtonTxet(_wordIndex);

        // Starts the next word by mode. Words 3 to 5 use please1 with mode 2 and the word read
        // three times; 6 to 8 use Please2 with mode 3 and the word read once; 9 to 11 hide the
        // audio button and use please1 with mode 2 and the word read once.
        switch (_wordIndex)
        {
            case 0:
                case 1:
                case 2:
                    DebugProcess.addLog("生成题型1");
				StartCoroutine(startWordSprite(wordNameNext));
                break;
            case 3:
                case 4:
                case 5:
                    DebugProcess.addLog("生成题型2");
				StartCoroutine(AudioStartSoundBefore(wordNameNext, 1, 2,true));
                break;
            case 6:
                case 7:
                case 8:
                    DebugProcess.addLog("生成题型3");
				StartCoroutine(AudioStartSoundBefore(wordNameNext, 2, 3,false));
                
                break;
            case 9:
                case 10:
                case 11:
				audioBtn.GetComponent<Image> ().enabled = false;
                    DebugProcess.addLog("生成题型4");
				StartCoroutine(AudioStartSoundBefore(wordNameNext, 1, 2,false));

                break;
            // After the twelfth word, the coin reward and completion are called on WP513ARCard.
            case 12:
                WP513ARCard.instance._getCoin();
                WP513ARCard.instance.complete();
                break;
            default:
                break;
        }
        DebugProcess.addLog(_wordIndex + "=2===" + wordName.Length);
    }

}
