/*
 * Runs a memory game built from the chosen letter's group of three. Three word pictures are shown,
 * each word is spoken before its picture closes behind a door, and the player must tap the door
 * that hides the chosen letter's word. Start fills the slots and records which slot holds the
 * answer. The coroutine started in OnEnable waits for earlier audio, plays the intro or prepares
 * the replay button, and then runs hideTargets, which opens play by setting _bGame. onButtonClick
 * checks each tap against _targetIndex: a wrong door opens for three seconds, and the right one
 * leads on to the next scene or reports the test as complete.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class WP432Controller : TestCompleteEvent
{
    public List<GameObject> targetList;
    public List<GameObject> doorList;

    public GameObject currentTarget;
    public GameObject fingerTarget;

    /// <summary>
    /// Slot in targetList whose letter equals MainLoader.selectedLetter; set in initTargets.
    /// </summary>
    private int _targetIndex;
    private bool _bCanClick;
	/// <summary>
	/// False until hideTargets has closed every door; onButtonClick ignores taps until then.
	/// </summary>
	private bool _bGame;
    /// <summary>
    /// Maps each slot index to the letter shown there; filled once in initTargets.
    /// </summary>
    private Dictionary<int, string> _wordDict = new Dictionary<int, string>();
    /// <summary>
    /// Last word clip loaded by playSound, reused while the same name is requested.
    /// </summary>
    private AudioClip _clip;
	/// <summary>
	/// Cleared on the first counted tap, so a pending hint finger does not appear after the player
	/// has acted.
	/// </summary>
	private bool _showFinger = true;

    public AudioSource wrongSound;

    /// <summary>
    /// Letters in slot order; the array has three entries, so targetList can hold at most three
    /// slots.
    /// </summary>
    private string[] _letters=new string[3];

    void Awake()
    {
		testType = TestType.FindDoor;
        currentTarget.SetActive(false);
    }

    void Start()
    {
        initTargets();
    }

    void OnEnable()
    {
        // The coroutine yields before it reaches hideTargets, and Start runs before the next
        // frame, so initTargets has filled _letters before they are read.
        StartCoroutine("playNotifySound");
    }

    void OnDisable()
    {
		stopNotify();
        StopCoroutine("loadScenes");
        StopCoroutine("playWordSound");
        AudioController.instance.SoundStop();

		// The replay button is hidden only when the test UI controller exists.
		if (TestModelUICtrl.instance == null)
			return;

		if (TestModelUICtrl.instance.AudioButton != null && TestModelUICtrl.instance.AudioButton.activeSelf) {
			TestModelUICtrl.instance.AudioButton.SetActive (false);
		}

    }

    IEnumerator playNotifySound()
    {
        // Polls every 0.1 s while audio plays, then waits AudioLength once more before anything
        // new starts.
        while (AudioController.instance.GetAudioSource().isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(AudioController.instance.AudioLength());

        string sceneName = SceneManager.GetActiveScene().name;

        // In this game's own scene, the intro clip plays and its full length is awaited. In any
        // other scene, a short pause comes before the replay button is shown and pointed at the
        // chosen letter's word clip.
        if (sceneName == "WP4.3.2")
        {
			if (AudioController.instance != null){
            AudioController.instance.SoundPlay("WP432",1.0F);
			}

            float length = AudioController.instance.GetAudioClip("WP432").length;
            yield return new WaitForSeconds(length);
        }
        else
        {
			yield return new WaitForSeconds (0.5F);

			if (!TestModelUICtrl.instance.AudioButton.activeSelf) {
				TestModelUICtrl.instance.AudioButton.SetActive (true);
			}

    		int index = MWTool.indexOfLetter (MainLoader.selectedLetter);
    		string path = "Audio/Word/" + MWDefine.arrWords [index];
    		AudioClip newclip = Resources.Load<AudioClip> (path);
    		TestModelUICtrl.instance.currentWordOrLetterAudio =	newclip;
        }
		_bCanClick = true;
		startHideTargets();
    }

    List<string> initLetter()
    {
        List<string> letterList = new List<string>();
        // Letters are grouped in threes by alphabet position: position 4 gives group 1 and takes
        // arrLetters entries 3, 4 and 5.
        int index = MWTool.indexOfLetter(MainLoader.selectedLetter)/3;

        if (index < 8)
        {
            letterList.Add(MWDefine.arrLetters[index * 3]);
            letterList.Add(MWDefine.arrLetters[index * 3+1]);
            letterList.Add(MWDefine.arrLetters[index * 3 + 2]);
        }
        else
        {
            // The last group (positions 24 and 25) is shifted back one, so the window covers
            // entries 23 to 25 and stays three wide.
            letterList.Add(MWDefine.arrLetters[index * 3 - 1]);
            letterList.Add(MWDefine.arrLetters[index * 3]);
            letterList.Add(MWDefine.arrLetters[index * 3 + 1]);
        }

        return letterList;
    }

    private void initTargets()
    {
        // randomNum[i] picks which of the three group letters goes into slot i.
        List<int> randomNum = MWTool.getRandomNum(0, 3, 3);

        string curLetter = MainLoader.selectedLetter;
        List<string> letterList = initLetter();

        // 当前
        currentTarget.transform.Find("Image").GetComponent<Image>().sprite = MWTool.getWordLogoSprite(curLetter);
        currentTarget.transform.Find("Image").GetComponent<Image>().SetNativeSize();
        currentTarget.transform.Find("Word").GetComponent<Text>().text = colorWord(curLetter);

        if (letterList != null)
        {
            int index = 0;
            for (int i = 0; i < targetList.Count; ++i)
            {
                index = randomNum[i];

                Image image = targetList[i].transform.Find("Image").GetComponent<Image>();

                image.sprite = MWTool.getWordLogoSprite(letterList[index]);
                image.SetNativeSize();
                targetList[i].transform.Find("Image/Word").GetComponent<Text>().text = colorWord(letterList[index]);
                _letters[i] = letterList[index];
                // Marks the slot that holds the chosen letter as the answer.
                if ( letterList[index] == curLetter)
                {
                    _targetIndex = i;
                }
                // Add throws on a repeated key, so this must run only once per object.
                _wordDict.Add(i, letterList[index]);
            }
        }
    }

    private void startHideTargets()
    {
        StartCoroutine("hideTargets");
    }

    IEnumerator hideTargets()
    {

		for (int i = 0; i < targetList.Count; ++i)
        {
            int index=MWTool.indexOfLetter(_letters[i]);
            // The clip name is the upper-cased letter plus the letter's word entry minus its first
            // character, loaded from Audio/Word.
            string clipName = _letters[i].ToUpper() + MWDefine.arrWords[index].Substring(1);
            AudioClip _letterSound = Resources.Load<AudioClip>(string.Format("Audio/Word/{0}", clipName));
            AudioController.instance.PlaySound(_letterSound,1F);
            float length = _letterSound.length;
            // Each door closes only after its word finishes, so every word is heard while its
            // picture is in view.
            yield return new WaitForSeconds(length);
			targetList[i].transform.Find("Image").gameObject.SetActive(false);
			targetList[i].transform.Find("Shadow").gameObject.SetActive(false);
            doorList[i].SetActive(true);
        }
        // Replays the answer word once all doors are shut, as the cue for which door to find.
        int targetLetterIndex = MWTool.indexOfLetter(_letters[_targetIndex]);
        string targetClipName = _letters[_targetIndex].ToUpper() + MWDefine.arrWords[targetLetterIndex].Substring(1);
        AudioClip _targetSound = Resources.Load<AudioClip>(string.Format("Audio/Word/{0}", targetClipName));
        AudioController.instance.PlaySound(_targetSound, 1F);
        _bCanClick = false;
		_bGame = true;
        currentTarget.SetActive(true);


		// Outside test mode, the hint finger is placed on the answer door and shown after eight
		// seconds, unless a tap cancels it first.
		if (!WP514Controller.isTests) {
			fingerTarget.transform.position = doorList [_targetIndex].transform.position;
			// Started by name so that stopNotify can cancel it with StopCoroutine("showNotify").
			StartCoroutine("showNotify", 8.0f);
		}
    }

    // 显示正确答案
    private IEnumerator showTarget(int index)
    {
		targetList[index].transform.Find("Image").gameObject.SetActive(true);
		targetList[index].transform.Find("Shadow").gameObject.SetActive(true);

        doorList[index].SetActive(false);

        // The wrong picture stays visible for three seconds, then its door closes again.
        yield return new WaitForSeconds(3.0f);

		targetList[index].transform.Find("Image").gameObject.SetActive(false);
		targetList[index].transform.Find("Shadow").gameObject.SetActive(false);
        doorList[index].SetActive(true);
    }

	private void play() {
		fingerTarget.SetActive (true);
	}

	private IEnumerator showNotify(float delay)
	{
		yield return new WaitForSeconds (delay);
		if (_showFinger) {
			play();
		}
	}

	private void stopNotify() {
		fingerTarget.SetActive (false);
		StopCoroutine ("showNotify");
	}

    /// <summary>
    /// 一定要实现这个事件。
    /// </summary>
    /// <param name="index"></param>
    public void onButtonClick(int index)
    {
        if (_bGame)
        {
			_showFinger = false;
            string curString = word(_wordDict[index]);

            // 正确
            if (index == _targetIndex)
            {
                // On a correct tap, the success clip plays and then the word; the door opens for
                // good, the button is disabled and the exit sequence begins.
                StartCoroutine(playCorrectSound(curString));
				targetList[index].transform.Find("Image").gameObject.SetActive(true);
				targetList[index].transform.Find("Shadow").gameObject.SetActive(true);
                targetList[index].GetComponent<Button>().enabled = false;
                doorList[index].SetActive(false);
                fingerTarget.SetActive(false);
                StartCoroutine(loadScenes());
            }
            else
            {
                playWrongSound();

                // A door already opened by an earlier wrong tap is not reopened, but the tapped
                // word still plays.
                if (doorList[index].activeInHierarchy)
                {
                    StartCoroutine(showTarget(index));
                }
                playSound(curString);
            }

			// Hides the finger if it is shown; otherwise cancels its timer.
			if (fingerTarget.activeInHierarchy) {
				fingerTarget.SetActive (false);
			} else {
				stopNotify();
			}
        }
    }

    private void playWrongSound()
    {
        if (wrongSound != null)
            wrongSound.Play();
    }

	public void onBackClick()
	{
        if (WP514Controller.isTests)
        {
            WP514Controller.RefreshTestScene();
            MWTool.loadSceneAsync("WP5");
        }
        else
        {
            MWTool.loadScene("WP4.3");
        }
    }

    private void playSound(string audioName)
    {

        // Loads from Resources only when the name differs from the cached clip, so repeated taps
        // on one door reuse it.
        if (_clip == null || _clip.name != audioName)
        {
            string path = "Audio/Word/" + audioName;

            _clip = Resources.Load<AudioClip>(path);
        }

        AudioController.instance.PlaySound(_clip,1F);
    }

    private IEnumerator playCorrectSound(string audioName)
    {
        AudioClip newClip = SoundList.instance.CorrectAnswerClip();

        AudioController.instance.PlaySound(newClip,1F);

        // The word plays only after the success clip's length has passed.
        yield return new WaitForSeconds(newClip.length);
        playSound(audioName);
    }

    private IEnumerator loadScenes()
    {
        yield return new WaitForSeconds(AudioController.instance.AudioLength());
        // _isLoseWayWord is set by the menu button that opens this scene. In that case coins are
        // checked and WP4.3.3 loads after two seconds; otherwise onTestComplete is raised after
        // three seconds.
        if (WP43Manager._isLoseWayWord)
        {
            _getCoin();
            WP43Manager._isLoseWayWord = false;
            StartCoroutine(nextScene());
        }
        else
        {
            Invoke("toNextScene",3.0f);
        }
    }

    private string word(string letter)
    {
        int index = MWTool.indexOfLetter(letter);
        // Rebuilds the word from the letter and the stored word without its first character, so
        // the result starts with the letter as passed; the same name keys the word clip.
        return string.Format("{0}{1}", letter, MWDefine.arrWords[index].Substring(1));
    }

    private string colorWord(string letter)
    {
        int index = MWTool.indexOfLetter(letter);
        // Wraps only the first letter in a rich-text colour tag that uses the letter's hex colour.
        return string.Format("<color=#{0}>{1}</color>{2}",
                                           MWDefine.getLetterColorHex(letter), 
                                           letter,
                                           MWDefine.arrWords[index].Substring(1));
    }

    private IEnumerator nextScene()
    {
        yield return new WaitForSeconds(2.0f);

        MWTool.loadScene("WP4.3.3");
    }

	private void toNextScene()
	{
		if (onTestComplete != null) {
			onTestComplete(testType);
		}
	}

	private void _getCoin()
	{
        int level = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;

		// The LoseWayWord record is written and coins are paid only while canRecordLetterHouse
		// allows it for this level; a missing coin config is logged.
		if (DataManager.instance.canRecordLetterHouse(level, RecordType.LoseWayWord))
		{
			DataManager.instance.setLetterHouseLevelValue(level, RecordType.LoseWayWord);

            LetterHouseCoinConfig item = CoinManager.instance.letterHouseConfig(level);
			if (item != null)
			{
				DataManager.instance.earnCoin(item.lose_way_word);
			}
			else
			{
				Debug.LogError("会跳舞的字母,没有获取到金币配置信息" +MainLoader.selectedLetter);
			}
		}
	}

    private void _share()
    {
        string contentText = "MagicWord";
        string title       = "测试分享";

        string url         =  "http://app.example/share";

        string  imgUrl     = "https://f1.webshare.mob.com/code/demo/img/1.jpg";

        ShareManager.instance.shareQZone(contentText, title, url, imgUrl);
    }
}
