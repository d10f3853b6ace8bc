/*
 * Letter map of the spell house. Awake registers the first instance and clears test-mode flags
 * left by other scenes. Start wires the letter and back buttons and passes the unlocked count,
 * current letter and its completion to the base init. A letter click passes through purchase,
 * previous-letter and unlock checks before opening it. Levels 27 and 28 beyond the 26 letters
 * unlock the test and CVC modes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WP5Controller : LetterUIBase
{
	public static WP5Controller instance;
	public GameObject lettersParent;
	public Button btnBack;
	public string lastScene;

	private int _currentLevel = 0;

	void Awake()
	{
		if (instance == null) {
			instance = this;
		}
		scenePostion = buttonParent.parent.GetComponent<RectTransform>();
		WP514Controller.RefreshTestScene ();
		MWDefine.isTestshow = false;
		if (WP4PageManager.isTestSwitch) {
			WP4PageManager.isTestSwitch = false;
		}
	}

    void Start()
    {
		lastScene = "WP2";
		addClickListenerToButton();
		AddBackButtonEvent();
		int currentLetter = learningLetter ();
		// A learning record of exactly 137 is treated as complete, both here and in the gating
		// below.
		bool complete = DataManager.instance.spellLearningRecord (currentLetter)==137;
		int unlock = DataManager.instance.data.unlockedSpellHouse.Get ();
		init (unlock, currentLetter, complete);
    }

	/// <summary>
	/// Returns the 1-based number of the first letter whose record is below 137, capped at the
	/// unlocked count. It returns 1 when all are complete. Example: with 3 unlocked and letters 1–4
	/// complete, it returns 3.
	/// </summary>
	private int learningLetter()
	{
		for(int i=0;i<26;i++){
			if(DataManager.instance.spellLearningRecord(i+1)<137){
				UnityEngine.Debug.Log("Current letter: "+(i+1));
				if (DataManager.instance.data.unlockedSpellHouse.Get () < (i + 1)) {
					return DataManager.instance.data.unlockedSpellHouse.Get ();
				} else {
					return (i+1);
				}
			}
		}
		return 1;
	}

    private void OnEnable()
    {
		setScenePostion();
		AudioController.instance.PlayBgm("Bgm_Pinduwu");
    }
    private void OnDisable()
    {
        
    }

    /// <summary>
    /// 返回键点击
    /// </summary>
    public void AddBackButtonEvent()
    {
        if (btnBack != null)
        {
            btnBack.onClick.AddListener(() => { onBackButtonClick();});
        }
    }

    private void onBackButtonClick()
    {
		AudioController.instance.PlayBgm ("Bgm_WP2");
		MWTool.loadSceneAsync(lastScene);
    }

    /// <summary>
    /// 添加按钮点击事件
    /// </summary>
    private void addClickListenerToButton()
    {
        Button[] buttons = lettersParent.GetComponentsInChildren<Button>();
        foreach(Button b in buttons)
        {
            // Only buttons with one-character names are letters, because the name is later stored
            // as the selected letter.
            if(b.name.Length==1)
            {
                Button btnScript = b;
                b.onClick.AddListener (() => { onButtonClick (btnScript);});
            }
        }
    }

	private void shop ()
	{
		Application.OpenURL (GlobalSetting.instance.getConfig ().shopLink);
	}

    /// <summary>
    /// 字母按钮点击
    /// </summary>
    /// <param name="button"></param>
    private void onButtonClick(Button button)
    {
		MainLoader.selectedLetter = button.gameObject.name;
        _currentLevel = MWDefine.indexOfSpellLHouseLetter(MainLoader.selectedLetter) + 1;
		// The checks run in order: beyond both the free letters and the unlocked count, the shop
		// prompt is shown. Next, unless debug mode is 1, the previous letter must be complete.
		// Example: with 3 unlocked, level 3 opens, level 4 asks to unlock for coins, and level 5
		// is refused.
		if ((_currentLevel > GlobalSetting.freeLetter) && (_currentLevel > DataManager.instance.data.unlockedSpellHouse.Get ())) {
			NotifyWindow.instance.showMessage ("请到商城购买自然拼读卡套装,然后继续学习.", 2, shop);
            return;
		}else if(_currentLevel > 1 
			&& GlobalSetting.instance.getConfig().debugMode.Get()!=1 
			&& (DataManager.instance.spellLearningRecord(_currentLevel-1)!=137) 
			&& GlobalSetting.instance.getConfig().debugMode.Get()!=1)
		{
            NotifyWindow.instance.showMessage("请先学完前面的字母!", 1);
			return;
		}
		if (_currentLevel <= DataManager.instance.data.unlockedSpellHouse.Get ()) {
			MWTool.loadSceneAsync ("WP5.1");
		} else if (_currentLevel > (DataManager.instance.data.unlockedSpellHouse.Get () + 1)) {
			NotifyWindow.instance.showMessage ("请先学完前面的字母!", 1);
		} else if (_currentLevel == (DataManager.instance.data.unlockedSpellHouse.Get () + 1)) {
			string message = "是否解锁这个字母?";
			NotifyWindow.instance.showMessage (message, 2, _unlockLetter);
		}
		UnityEngine.Debug.Log (_currentLevel + "=============_currentLevel");
	}


	public void onTestClick ()
	{
		int unlock = DataManager.instance.data.unlockedSpellHouse.Get ();
		// Level 27 unlocks only after all 26 letters are unlocked; once it is, the test opens
		// directly.
		if (unlock == 26) {
			string message = "是否解锁测试?";
			NotifyWindow.instance.showMessage (message, 2, _unlockLetter_test);
		} else if (26 > unlock) {
			NotifyWindow.instance.showMessage ("请先学完前面的字母!", 1);
		} else if (27 <= unlock) {
			MWTool.loadScene ("TestModel");
		}
		UnityEngine.Debug.Log("点击了onTestClick");
	}
	public void onCvcClick ()
	{
		int unlock = DataManager.instance.data.unlockedSpellHouse.Get ();
		// CVC requires the test level, 27, and opens once the level is 28; any higher value does
		// nothing.
		if (unlock == 27) {
			string message = "是否解锁CVC?";
			NotifyWindow.instance.showMessage (message, 2, _unlockLetter_CVC);
		} else if (27 > unlock) {
			NotifyWindow.instance.showMessage ("请先学完前面的字母!", 1);
		} else if (unlock == 28) {
			MWTool.loadScene ("WP5.1.5");
		}
	}

	void _unlockLetter_test ()
	{
		DataManager.instance.unlockSpellHouse (27);
		MWTool.loadScene ("TestModel");
	}
	void _unlockLetter_CVC ()
	{
		DataManager.instance.unlockSpellHouse (28);
		MWTool.loadScene ("WP5.1.5");
	}

	void _unlockLetter ()
	{
		SpellHouseCoinConfig config = CoinManager.instance.spellHouseConfig (_currentLevel);
		// Coins are spent and the level unlocked only when the balance covers config.unlock.
		if (config.unlock > DataManager.instance.data.coin.Get ()) {
			NotifyWindow.instance.showMessage (string.Format ("您的金币不足{0}", config.unlock), 1);
		} else {
			DataManager.instance.consumeCoin (config.unlock);
			DataManager.instance.unlockSpellHouse (_currentLevel);
			MWTool.loadScene ("WP5.1");
		}
	}

	public override void setCurrentLetter ()
	{
		base.setCurrentLetter ();
		// learningLetter is 1-based and the letter array 0-based, so one is subtracted and the
		// result clamped at 0.
		int learnCurrentLetter = learningLetter ()-1;
		if (learnCurrentLetter < 0) {
			learnCurrentLetter = 0;
		}
		currentLetter = MWDefine.arrSpellHouseLetter [learnCurrentLetter];
	}
}
