/*
 * Letter-house selection scene. Awake resets the test flags, and Start finds the letter being
 * learned and the unlocked house count and passes them to LetterUIBase.init. A letter click checks
 * the paid range and whether the previous letter is complete, then opens the house, refuses, or
 * offers a coin unlock. The "test" button counts as house 27 and opens TestModel once all 26
 * houses are unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// letter houses 26 scene
/// </summary>
public class WP4PageManager : LetterUIBase
{
	// 跳过
	public static bool isTestSwitch = false;
    private int _currentLevel;

    private void Awake()
    {
        this.scenePostion = buttonParent.parent.GetComponent<RectTransform>();
        WP514Controller.RefreshTestScene();
		
		if (isTestSwitch) {
			
			isTestSwitch = false;
		}
		MWDefine.isTestshow = false;

    }

    void Start ()
    {

		int letter = learningLetter ();
		// A learning record equal to 127 counts as a finished letter.
		bool isFinished = DataManager.instance.letterLearningRecord(letter) == 127;
        //判断是否是字母表的完成状态
        int unlocked = DataManager.instance.data.unlockedLetterHouse.Get();
        Debug.Log("Level:" + letter + "  isFinished:" + isFinished + "  Progress:" + unlocked);
		init (unlocked, letter, isFinished);

	}

	/// <summary>
	/// Returns the first 1-based letter whose record is below 127, capped at the unlocked count,
	/// and returns 1 when every letter is finished. For example, with 3 houses unlocked and letter
	/// 5 as the first unfinished one, it returns 3.
	/// </summary>
	int learningLetter(){
		
		
		for(int i = 0;i<26;i++){
			
			if(DataManager.instance.letterLearningRecord(i+1)<127){
				Debug.Log("Current letter: "+(i+1));
				if(DataManager.instance.data.unlockedLetterHouse.Get()<(i+1)){
					return DataManager.instance.data.unlockedLetterHouse.Get();
				}else{
					return i+1;
				}
			}
		}

		return 1;
	
	}





    private void shop()
    {
        Application.OpenURL(GlobalSetting.instance.getConfig().shopLink);
    }

    public void OnBtnClick(Button button)
    {
		//重置 log 状态
		if (button.name.ToLower() != "test"){
		
			MWDefine.isTestshow = false;
		MainLoader.selectedLetter = button.name;
        _currentLevel = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;
        // Letters past the free range that are not unlocked send the player to the shop prompt.
        if (_currentLevel > GlobalSetting.freeLetter)
        {
            if (_currentLevel > DataManager.instance.data.unlockedLetterHouse.Get())
            {
                NotifyWindow.instance.showMessage("请到商城购买自然拼读卡套装,然后继续学习.", 2, shop);
                return;
            }
        }

        if (_currentLevel > 1)
        {
			// A debugMode value of 1 skips the check on the previous letter.
			if (GlobalSetting.instance.getConfig().debugMode.Get() !=  1)
			{
				//判断上一关字母学习了没
				if (DataManager.instance.letterLearningRecord(_currentLevel - 1) != 127)
				{
					NotifyWindow.instance.showMessage("请先学完前面的字母!", 1);
					return;
				}
			}
        }
		
        // already unlocked
		if (_currentLevel <= DataManager.instance.data.unlockedLetterHouse.Get())
        {
			MWTool.loadSceneAsync("WP4.1");
            
        }else if (_currentLevel > DataManager.instance.data.unlockedLetterHouse.Get() + 1)
        {
            NotifyWindow.instance.showMessage("请先学完前面的字母!", 1);
        }else if (_currentLevel == (DataManager.instance.data.unlockedLetterHouse.Get() + 1))
        {
            string tip = "是否解锁这个字母?";
            NotifyWindow.instance.showMessage(tip, 2, _unlockLetter);
        }
		
		}else{

			_showMessageTest ();
		}
        Debug.Log("OnUIButtonClick:" + button.name);
    }





	void _showMessageTest(){

		// With 26 houses unlocked the test is offered for unlock; with fewer the player is
		// refused; with the test already unlocked it opens at once.
		if (DataManager.instance.data.unlockedLetterHouse.Get() + 1 == 27)
		{
			string tip = "是否解锁这个字母?";
			NotifyWindow.instance.showMessage(tip, 2, _unlockLetterTtest);
		}
		else if (27 > DataManager.instance.data.unlockedLetterHouse.Get() + 1)
		{
			NotifyWindow.instance.showMessage("请先学完前面的字母!", 1);
		}
		else if (27 < DataManager.instance.data.unlockedLetterHouse.Get() + 1)
		{
			_unlockLetterTtest ();
		}

		
	}




	void _unlockLetterTtest(){

		if (!isTestSwitch) {
			isTestSwitch = true;
		}
		DataManager.instance.unlockLetterHouse(27);
		MWTool.loadScene("TestModel");



	}


    private void _unlockLetter()
    {
        LetterHouseCoinConfig config = CoinManager.instance.letterHouseConfig(this._currentLevel);
        // Checks the price against the coin balance before spending, so a shortfall leaves coins
        // and unlocks unchanged.
        if (config.unlock > DataManager.instance.data.coin.Get())
        {
            
            NotifyWindow.instance.showMessage($"您的金币不足{config.unlock}", 1);
            return;
        }

        DataManager.instance.consumeCoin(config.unlock);
        DataManager.instance.unlockLetterHouse (this._currentLevel);
		MWTool.loadScene("WP4.1");
    }

    public void OnBackClick()
    {

        AudioController.instance.PlayBgm("Bgm_WP2");
        MWTool.loadSceneAsync("WP2");
    }

    private void OnEnable()
    {
        this.setScenePostion();


        AudioController.instance.PlayBgm("Bgm_Zimuwu");
    }

    private void OnDisable()
    {
        AudioController.instance.StopBgm();
    }

    public override void setCurrentLetter()
    {
        base.setCurrentLetter();
		// learningLetter is 1-based; this turns it into a 0-based index into arrLetters, with a
		// negative value clamped to 0.
		int current = learningLetter () -1;

		if(current<0){


			current = 0;
		}
		currentLetter = MWDefine.arrLetters[current];
    }
}
