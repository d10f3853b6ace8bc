/*
 * Shows the three word activities for the chosen letter and opens the one the player taps. Awake
 * clears the two static entry flags so that they reflect only a button pressed in this menu. Start
 * fills all three buttons with the letter's word picture and word, and greys out any activity
 * whose record for this level can still be written. The first two buttons set their flag before
 * loading their scene, so those scenes can tell they were opened from here.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class WP43Manager : MonoBehaviour {
    public static bool _isLearnWord = false;
    public static bool _isLoseWayWord = false;
    public Image[] buttonsImage;
    public Text[] buttonsText;
    private int level;

	void Awake()
	{
		if (_isLearnWord) {
			_isLearnWord = false;
		}
		if (_isLoseWayWord) {
			_isLoseWayWord = false;
		}

        // Level is the one-based alphabet position of the chosen letter, as used by the record
        // checks.
        level=MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;
		playAudioBg(null);
	}

	void Start () {
		for (int i = 0; i < 3; i++) {
			string letter = MainLoader.selectedLetter;
			buttonsImage[i].sprite = MWTool.getWordLogoSprite(letter);
			buttonsImage[i].SetNativeSize();
			buttonsImage[i].GetComponent<RectTransform>().localScale = new Vector3(1.1f,1.1f,1.0f);
			// Subtracting 'A' maps a capital letter to its word index, so "C" reads entry 2.
			buttonsText[i].text = MWDefine.arrWords[Convert.ToInt32(letter[0]) - 'A'];
		}

		// An activity counts as finished once canRecordLetterHouse refuses its record type;
		// unfinished ones are drawn grey.
		if (!wp431Finished())
		{
            buttonsImage[0].material = MWTool.getMaterialGrey();
            buttonsImage[0].GetComponentInChildren<Image>().material = MWTool.getMaterialGrey();
		}
		if (!wp432Finished())
		{
            buttonsImage[1].material = MWTool.getMaterialGrey();
            buttonsImage[1].GetComponentInChildren<Image>().material = MWTool.getMaterialGrey();
		}
		if (!wp433Finished())
		{
            buttonsImage[2].material = MWTool.getMaterialGrey();
            buttonsImage[2].GetComponentInChildren<Image>().material = MWTool.getMaterialGrey();
		}
	}

	public void OnBtnXDCClick()
	{
		_isLearnWord = true;
        AudioController.instance.PlayButtonSound("WP431");
        MWTool.loadScene("WP4.3.1");

    }

	public void OnBtnMLDDCClick()
	{
		_isLoseWayWord = true;
        AudioController.instance.PlayButtonSound("WP432");
        MWTool.loadScene("WP4.3.2");

    }

	public void OnBtnTWDDCClick()
	{
		DownloadManager.instance.needDownload();
        AudioController.instance.PlayButtonSound("WP433");
        // The scene starts loading three seconds after the tap.
        StartCoroutine(LoadSceneAsyns("WP4.3.3"));
	}

	public void Back()
	{
		playAudioBg(null);
		MWTool.loadScene("WP4.1");
	}

	private IEnumerator LoadSceneAsyns(string sceneName)
	{
		yield return new WaitForSeconds(3);
		MWTool.loadSceneAsync(sceneName);
	}

	private void playAudioBg(string audioName)
	{
		if (audioName != null)
		{
			AudioController.instance.PlayBgm(audioName);
		}
	}

	private bool wp431Finished()
	{
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LearnWord))
		{
			return false;
		}
		return true;
	}

	private bool wp432Finished()
	{
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.LoseWayWord))
		{
			return false;
		}
		return true;
	}

	private bool wp433Finished()
	{
        if (DataManager.instance.canRecordLetterHouse(level, RecordType.DanceWord))
		{
			return false;
		}
		return true;
	}
}
