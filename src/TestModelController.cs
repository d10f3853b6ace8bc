/*
 * Runs a tap-the-letter test. One button, chosen at random, shows the selected letter and the
 * others show random different letters. Start lays out the buttons and starts a loop that replays
 * the letter's audio every 3.5 seconds once the shared audio source is quiet. A correct tap swaps
 * the button's sprite, plays feedback sounds, sets gameEnd to end the replay loop, and calls
 * onTestComplete at once before clearing it. A wrong tap plays the wrong-answer clip, and Escape
 * loads WP4.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestModelController : TestCompleteEvent
{

    public List<GameObject> targetList;
    public Text notifyText;


	AudioClip clip = null;


	bool gameEnd = false;


	void Awake()
	{
	}

    void Start()
    {
        this.InitTargets();
		StartCoroutine(playLetterSound());
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MWTool.loadScene("WP4");
        }
    }

    private void InitTargets()
    {

        // Prompt text asking the child to tap the selected letter.
        this.notifyText.text ="点击字母"+MainLoader.selectedLetter;
        int index = UnityEngine.Random.Range(0, this.targetList.Count);
        TestModelTarget target = this.targetList[index].GetComponent<TestModelTarget>();
        target.SetText(MainLoader.selectedLetter);

        int count = this.targetList.Count;
        for (int i = 0; i < count; i++)
        {
            if (i != index)
            {
                TestModelTarget t = targetList[i].GetComponent<TestModelTarget>();
                // Distractors are only kept different from the selected letter, so two buttons may
                // show the same wrong letter.
                char f = RandomLetter(MainLoader.selectedLetter[0]);
                t.SetText(f.ToString());
            }
        }

    }


    /// <summary>
    /// when click  Button continue
    /// </summary>
    public void OnContinueClick()
    {
		if (WP514Controller.isTests) {
			WP41PageManager.isPlayGameButton = false;
			WP514Controller.RefreshTestScene();
			MWTool.loadScene("WP5");

		} else if(WP41PageManager.isPlayGameButton) {
			//isPlayGameButton代表点击游戏按钮跳转到到此场景

			WP41PageManager.isPlayGameButton = false;
			MWTool.loadScene("WP4.1");

		}

    }


    /// <summary>
    /// when click TestTarget
    /// </summary>
    /// <param name="target"></param>
    public void OnTargetClick(TestModelTarget target)
    {
        // Compares against the string stored by TestModelTarget.SetText.
        if (target.letter == MainLoader.selectedLetter)
        {
            //正确
			target.PlayH();
            StartCoroutine(playClickSound()); 
			// The replay loop checks this flag before each play and stops on its next pass.
			gameEnd = true;

			try{StopCoroutine ("playLetterSound");
			}catch{ }
			if (onTestComplete != null)
			{
				onTestComplete(testType);
				onTestComplete = null;
			}

        }
        else
        {
            //错误
            AudioClip clip;
			clip =  SoundList.instance.WrongAnswerClip();
			AudioController.instance.PlaySound(clip, 1.0f);
        }

    }

    IEnumerator playClickSound()
    {
		AudioController.instance.PlayEffectSound ("OnTargetClick");

		yield return new WaitForSeconds (1f);

		AudioClip clip;
		clip =  SoundList.instance.CorrectAnswerClip();
		AudioController.instance.PlaySound(clip, 1.0f);
    }

	private IEnumerator testComplete()
	{
		yield return new WaitForSeconds(3.0f);

		this.onTestComplete(testType);
	}

    // Load Next Letter house scene
    private void LoadNextScene()
    {
		WP514Controller.RandomTestScene();
    }

    private void loadWP444()
    {
        MWTool.loadScene("WP4.4.4");
    }




	private void loadWP442()
	{
		WP41PageManager.isPlayGameButton = true;
		MWTool.loadScene("WP4.4.2");
	}





    /// <summary>
    /// Random.Range with integers excludes its maximum, so end + 1 lets 'Z' be drawn. The draw
    /// repeats until it differs from the given letter; a letter outside A–Z is accepted on the
    /// first draw.
    /// </summary>
    private char RandomLetter(char letter)
    {
        int start = Convert.ToInt32('A');
        int end = Convert.ToInt32('Z');
        int l = Convert.ToInt32(letter);
        int i = l;
        while (true)
        {
            i = UnityEngine.Random.Range(start, end + 1);
            if (i != l)
            {
                break;
            }
        }

        return Convert.ToChar(i);
    }

    private void PlaySoundCorrect()
    {

    }

    private void PlaySoundWrong()
    {

    }

    private void CallbackWhenSoundEnd()
    {

    }


	/// <summary>
	/// The level is the letter's index plus one, so A is 1. Coins from play_game are granted only
	/// when DataManager still allows recording PlayGame for that level, and the record is set
	/// first.
	/// </summary>
	void _getCoin(){
		int index = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;
		if (DataManager.instance.canRecordLetterHouse(index, RecordType.PlayGame))
		{
			DataManager.instance.setLetterHouseLevelValue(index, RecordType.PlayGame);
			LetterHouseCoinConfig config = CoinManager.instance.letterHouseConfig(index);
			if (config != null)
			{
				DataManager.instance.earnCoin(config.play_game);
			}
			else
			{
				Debug.LogError("迷路的字母,没有获取到金币配置信息" + MainLoader.selectedLetter);
			}
		}
	
	
	}


	/// <summary>
	/// The clip is loaded from Resources/Audio/Letter/&lt;letter&gt; only once. Polling every 0.1
	/// seconds until the source is idle keeps earlier audio from being cut off.
	/// </summary>
	IEnumerator playLetterSound(){
		string audioPath = string.Format("Audio/Letter/{0}", MainLoader.selectedLetter);
		if(clip == null){
			clip = Resources.Load<AudioClip>(audioPath);}
		while(AudioController.instance.GetAudioSource().isPlaying){
			yield return new WaitForSeconds(0.1f);
		}

		while(true){
			if(gameEnd){
				break;
			}
			AudioController.instance.PlaySound(clip,1.0f);
			yield return new WaitForSeconds(3.5f);
		}
	}
}
