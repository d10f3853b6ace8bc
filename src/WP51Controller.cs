/*
 * Menu for the selected letter with three activity buttons. Start shows the letter's title word
 * and logo on every button, then greys out each button whose activity is not yet recorded as done.
 * The click handlers play a button sound and load the activity scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class WP51Controller : MonoBehaviour
{	
	public Text learnText;
	public Image[] buttonsImage;

	private int level;

    void Start()
    {
		// Spell-house records number letters from 1, so the first letter is level 1.
		level = MWDefine.indexOfSpellLHouseLetter(MainLoader.selectedLetter)+1;
		string letter = MainLoader.selectedLetter;
		// The first letter's character code minus 'A' gives an index: 'A' maps to 0, 'C' maps to 2.
		// This expects an uppercase A–Z letter.
		learnText.text = MWDefine.arrWords[Convert.ToInt32(letter[0])-'A'];
		for(int i=0;i < 3; i++)
		{
			buttonsImage[i].sprite = MWTool.getWordLogoSprite(letter);
			buttonsImage[i].SetNativeSize();
			buttonsImage[i].GetComponent<RectTransform>().localScale = new Vector3(1.1f,1.1f,1.0f);
		}
		// Buttons 0, 1 and 2 match the learn-letter, learn-word and spell-word records, in that
		// order.
		if (!wp511Finished()) {
			buttonsImage [0].material = MWTool.getMaterialGrey ();
			buttonsImage [0].transform.Find ("Label").GetComponent<Image> ().material = MWTool.getMaterialGrey ();
		}
		if (!wp512Finished()) {
			buttonsImage [1].material = MWTool.getMaterialGrey ();
			buttonsImage [1].transform.Find ("Label").GetComponent<Image> ().material = MWTool.getMaterialGrey ();
		}
		if (!wp513Finished()) {
			buttonsImage [2].material = MWTool.getMaterialGrey ();
			buttonsImage [2].transform.Find ("Label").GetComponent<Image> ().material = MWTool.getMaterialGrey ();
		}
    }

    public void OnBtnLearnLetterlick()
    {
        AudioController.instance.PlayButtonSound("WP421");
		MWTool.loadScene ("WP5.1.1");
	}

    public void OnBtnLearnWordClick()
    {
        AudioController.instance.PlayButtonSound("WP431");
		MWTool.loadScene ("WP5.1.2");
	}

    public void OnBtnMagicWordClick()
    {
        // needDownload is called before the async load of the spell-word scene.
        DownloadManager.instance.needDownload();
		AudioController.instance.PlayButtonSound("WP513");
		MWTool.loadSceneAsync ("WP5.1.3");
	}

    public void OnBackClick()
    {
		MWTool.loadScene ("WP5");
	}

	/// <summary>
	/// An activity counts as finished when canRecordSpellHouse returns false, meaning the record
	/// can no longer be made.
	/// </summary>
	private bool wp511Finished()
	{
		if (DataManager.instance.canRecordSpellHouse(level,RecordType.LearnLetter)) {
			return false;
		} else {
			return true;
		}
	}
	private bool wp512Finished()
	{
		if (DataManager.instance.canRecordSpellHouse(level,RecordType.LearnWord)) {
			return false;
		} else {
			return true;
		}
	}
	private bool wp513Finished()
	{
		if (DataManager.instance.canRecordSpellHouse(level,RecordType.SpellWord)) {
			return false;
		} else {
			return true;
		}
	}
}
