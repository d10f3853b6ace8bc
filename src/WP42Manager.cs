/*
 * Hub for a letter's three activities: learn (WP421), maze (WP4.2.2) and the WP4.2.3 scene. Awake
 * clears both static flags and computes the one-based level for the selected letter. Start gives
 * the three buttons the letter's logo at 1.1 scale. It greys each button and its Label whose
 * activity DataManager still allows recording for that level. The click handlers set the flags
 * that later scenes read, e.g. WP421Controller checks _isLearnLetter, and then load the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class WP42Manager : MonoBehaviour {

    public Image[] buttons;

    /// <summary>
    /// Set by the learn button; WP421Controller reads it to continue to the maze and swaps it for
    /// _isLoseWayLetter.
    /// </summary>
    public static bool _isLearnLetter = false;

    private int level;

    public static bool _isLoseWayLetter = false;

    void Awake() {
        // Returning to the hub clears any flag left over from a previous activity.
        if (_isLearnLetter) {
            _isLearnLetter = false;
        }
        if (_isLoseWayLetter) {
            _isLoseWayLetter = false;
        }

        level = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;

        playAudioBg(null);
    }

    void Start() {
        // Assumes buttons has at least three entries; null ones skip the sprite setup.
        for (int i = 0; i < 3; i++) {
            if (buttons[i] != null) {
                buttons[i].sprite = MWTool.getWordLogoSprite(MainLoader.selectedLetter);
                buttons[i].SetNativeSize();
                buttons[i].GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1f);
            }
        }

        // An activity counts as unfinished, and is greyed, while DataManager still allows
        // recording it for this level.
        if (!wp421Finished()) {
            buttons[0].material = MWTool.getMaterialGrey();
            buttons[0].transform.Find("Label").GetComponent<Image>().material = MWTool.getMaterialGrey();
        }

        if (!wp422Finished()) {
            buttons[1].material = MWTool.getMaterialGrey();
            buttons[1].transform.Find("Label").GetComponent<Image>().material = MWTool.getMaterialGrey();
        }

        if (!wp423Finished()) {
            buttons[2].material = MWTool.getMaterialGrey();
            buttons[2].transform.Find("Label").GetComponent<Image>().material = MWTool.getMaterialGrey();
        }
	}

    public void OnBtnXZMClick() {
        _isLearnLetter = true;
        AudioController.instance.PlayButtonSound("WP421");
        MWTool.loadSceneAsync("WP421");
    }


    public void OnBtnMLDZMClick() {
        _isLoseWayLetter = true;
        AudioController.instance.PlayButtonSound("WP422");
        MWTool.loadSceneAsync("WP4.2.2");
    }

    public void OnBtnTWDZMClick() {        
        AudioController.instance.PlayButtonSound("WP423");
        // Delays the load by 3 s after the button sound starts.
        StartCoroutine(LoadSceneAsyns("WP4.2.3"));
    }


    public void Back() {
        playAudioBg(null);
        MWTool.loadScene("WP4.1");
    }


    IEnumerator LoadSceneAsyns(string sceneName) {
        yield return new WaitForSeconds(3);
        MWTool.loadSceneAsync(sceneName);
    }


    private void playAudioBg(string audioName) {
        if (audioName != null) {
            AudioController.instance.PlayBgm(audioName);
        }
    }


    //WP4.2.1, WP4.2.2, WP4.2.3, 是否完成


    private bool wp421Finished() {
        // Done is the negation of canRecordLetterHouse for LearnLetter at this level.
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LearnLetter)) {
            return false;
        }
        return true;
    }


    private bool wp422Finished() {
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LoseWayLetter)) {
            return false;
        }
        return true;
    }


    private bool wp423Finished() {
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.DanceLetter)) {
            return false;
        }
        return true;
    }    
}
