/*
 * Five button clicks, each under two seconds after the last, open a hidden input window when the
 * config's debug mode is 1; the exact command typed there raises the unlocked letter and spell
 * house counts and saves user data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockAllLetter : MonoBehaviour {
    private float _limitTime = 2.0f;
    private int clickCount;
    private float _timer;
    private bool startCount = false;

    public GameObject inputWin;
    public InputField input;
	void Start () {
	    
	}
	
	void Update () {
        if (this.startCount) {
            this._timer += Time.deltaTime;
            // Each click zeroes the timer, so a gap of 2 seconds or more resets the count.
            if (_limitTime <= this._timer) {
                this.startCount = false;
                this._timer = 0;
                this.clickCount = 0;
                Debug.Log("Time out");
            }
        }
	}

    public void onButtonClick() {
        this.clickCount++;
        this._timer = 0;
        this.startCount = true;
        // Matches only the fifth click; a sixth before timeout passes 5 and won't reopen it.
        if (this.clickCount == 5)
        {
            if (GlobalSetting.instance.getConfig().debugMode.Get() == 1) {
                Debug.Log("Show input");
                inputWin.SetActive(true);    
            }
        }
    }

    private void resetTime() {

    }

    public void hideWin() {
        inputWin.SetActive(false);
    }

    public void onInputConfirm() {
        string getText = input.text;
        if (getText.Equals("#mw unlock all")) {
            DataManager.instance.data.unlockedLetterHouse = 27;
            DataManager.instance.data.unlockedSpellHouse = 28;
            DataManager.instance.updateUserData();
        }
        // Cleared and hidden whether or not the text matched.
        input.text = string.Empty;
        hideWin();
    }
}
