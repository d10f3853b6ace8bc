/*
 * Shows the word card for the selected letter: a picture, the letter and the rest of its word in
 * two texts, and a row of buttons labelled with the letter. Each button click plays the letter
 * sound and hides that button, counting buttonCount down from 9. Once the count reaches 0, tapping
 * the picture plays the word, pays the coins for the level and, when the static
 * WP42Manager._isLearnLetter flag is set, moves on to the maze scene. A hint hand appears 8 s
 * after start, and again 5 s after the last button. The clicks that move the lesson on cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class WP421Controller : MonoBehaviour {

    public Image wordImage;
    public Text firstLetter;
    public Text otherLetter;
    public GameObject buttonParent;

    private AudioClip _letterSound;

    public GameObject notifyHand;
    
    /// <summary>
    /// Remaining button clicks before the picture becomes tappable; 9 means no button has been
    /// pressed yet.
    /// </summary>
    private int buttonCount = 9;

    /// <summary>
    /// Word endings in alphabet order, so entry i completes the word for letter 'A' + i.
    /// </summary>
    private string[] arrOtherLetters = {"pple","roccoli","arrot","urian","ggplant","ig","rape","aw","gloo",
                                        "ujube","iwi","emon","ango","ectarine","range","ineapple","uail","ambutan","trawberry","omato","gly fruit",
                                        "an", "atermelon","-ray","am","ucchini"};

    private Dictionary<string, string> dictLetter = new Dictionary<string, string>();

    /// <summary>
    /// Default used when MainLoader.selectedLetter is null or empty.
    /// </summary>
    private string letter = "A";

    void Awake() {
        // Plays the intro voice 2 s after load, independent of the hint timer.
        StartCoroutine(_playAudioWP421LetMeetYou());

        EventTriggerListener.Get(wordImage.gameObject).onClick += wordImageClick;
    }


    // Use this for initialization
    void Start() {

        initDictionary();

        if (!string.IsNullOrEmpty(MainLoader.selectedLetter)) {
            letter = MainLoader.selectedLetter;
        }

        Button[] arrButtons = buttonParent.GetComponentsInChildren<Button>(true);

        //设置字母图片
        Sprite newSprite;
        string spriteName = "Sprites/WordImage/" + letter;
        newSprite = Resources.Load<Sprite>(spriteName);
        wordImage.sprite = newSprite;
        wordImage.SetNativeSize();

        //设置下面第一块颜色不一样的字母
        firstLetter.text = letter;
        // The lookup requires letter to be a single uppercase A–Z key, as built by initDictionary;
        // "A" shows "A" + "pple".
        otherLetter.text = dictLetter[letter];

        Debug.Log("spriteName:" + spriteName);

        int i = 0;
        // Buttons at even positions show the capital and odd ones the small letter, so "B" gives
        // B, b, B, b, and so on.
        foreach (Button item in arrButtons) {

            Text btnText = item.gameObject.transform.Find("Text").GetComponent<Text>();

            //设置Button文字大小写
            if (i % 2 == 0) {
                btnText.text = letter;
            }
            else {
                btnText.text = letter.ToLower();
            }
            i++;
        }

        Debug.Log("MainLoader.selectedLetter: " + MainLoader.selectedLetter);
        Debug.Log("Button number222: " + buttonCount);


        // Started by name so that StopCoroutine("showNotify") in the click handlers and OnDisable
        // can cancel it; a string stop only affects string-started coroutines.
        StartCoroutine("showNotify", 8.0f);        
    }

    void OnDisable() {
        StopCoroutine("showNotify");
    }

    /// <summary>
    /// Ignores taps until every button has been hidden, then plays the word and drops any pending
    /// or visible hint.
    /// </summary>
    void wordImageClick(GameObject go) {
        if (buttonCount == 0) {
            StartCoroutine(playWordSound());
            StopCoroutine("showNotify");

            if (notifyHand.activeInHierarchy) {
                hideNotify();
            }
        }
    }


    //学字母页面发金币
    private void _getCoin() {
        
        // One-based level derived from the letter's index in MWTool.
        int level = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;

        // Pays only while DataManager still allows recording LearnLetter for this level, and
        // records it before adding the coins.
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LearnLetter)) {

            DataManager.instance.setLetterHouseLevelValue(level, RecordType.LearnLetter);

            LetterHouseCoinConfig config = CoinManager.instance.letterHouseConfig(level);

            if (config != null) {
                DataManager.instance.earnCoin(config.learn_letter);
            }
            else {
                Debug.LogError("学字母,没有获取到金币配置信息" + MainLoader.selectedLetter);
            }
        }        
    }


    IEnumerator playWordSound() {
        // Letter offset from 'A', e.g. "C" gives 67 - 65 = 2, used to index MWDefine.arrWords.
        int index = Convert.ToInt32(MainLoader.selectedLetter[0]) - Convert.ToInt32('A');
        string word = MWDefine.arrWords[index];
        // Replaces the word's first character with the selected letter to form the clip name.
        string newWord = MainLoader.selectedLetter + MWDefine.arrWords[index].Substring(1);

        AudioClip clip = (AudioClip)Resources.Load(string.Format("Audio/Word/{0}", newWord));
        AudioController.instance.PlaySound(clip, 1.0f);
        // Coins are paid only after the word clip has finished.
        yield return new WaitForSeconds(clip.length);
        _getCoin();

        yield return new WaitForSeconds(4.5f);

        // Only the learn-letter path continues to the maze. It clears its own flag and sets
        // _isLoseWayLetter for the next scene.
        if (WP42Manager._isLearnLetter) {
            WP42Manager._isLearnLetter = false;
            WP42Manager._isLoseWayLetter = true;

            
            MWTool.loadScene("WP4.2.2");
        }
    }

    private void initDictionary() {
        for (int i = 0; i < arrOtherLetters.Length; i++) {
            // Keys are 'A' plus the array index, giving "A".."Z" for the 26 endings.
            // Dictionary.Add throws on a duplicate key, so this must run only once per instance.
            char upper = Convert.ToChar('A' + i);
            string key = upper.ToString();
            dictLetter.Add(key, arrOtherLetters[i]);
        }
    }

    public void OnBtnClick(Button button) {
        // The first click cancels the 8 s start hint, because buttonCount is still 9.
        if (buttonCount == 9) {
            StopCoroutine("showNotify");

            if (notifyHand.activeInHierarchy) {
                hideNotify();
            }
        }

        // Loads the letter clip on first use and reuses it for later clicks.
        if (_letterSound == null) {
            _letterSound = (AudioClip)Resources.Load(string.Format("Audio/Letter/{0}", MainLoader.selectedLetter));
        }

        AudioController.instance.PlaySound(_letterSound, 1.0f);
        
        // Hiding the button stops it from being clicked again, so each button lowers the count
        // once.
        button.gameObject.SetActive(false);
        buttonCount -= 1;

        if (buttonCount == 0) {
            // After the last button, the hint returns after 5 s to point at the picture.
            StartCoroutine("showNotify", 5.0f);

        }
    }

    private void nextScene() {

        MWTool.loadScene("WP4.2.2");

    }

    public void OnBackClick() {
        MWTool.loadSceneAsync("WP4.2");
    }


    IEnumerator _playAudioWP421LetMeetYou() {

        yield return new WaitForSeconds(2.0f);

        string clipName = "Audio/WP4/WP4.2.1_Let's_meet_you";
        AudioClip _newClip = (AudioClip)Resources.Load(clipName);
        AudioController.instance.PlaySound(_newClip, 1.0f);
    }



    IEnumerator showNotify(float delay) {

        yield return new WaitForSeconds(delay);
        // Guards against the hint object having been destroyed during the wait.
        if (notifyHand != null) {
            notifyHand.SetActive(true);
        }
    }

    private void hideNotify() {
        notifyHand.SetActive(false);
    }
}
