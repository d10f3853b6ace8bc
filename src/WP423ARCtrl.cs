/*
 * Runs a letter-tracking AR round in which two EasyAR image targets, the chosen letter and its
 * "_flipped" variant, share the same found and lost handlers. Finding either one hides the
 * UIController hint, shows tpr and starts the letter animation with its sound. Each time the
 * animation ends, playAgain replays it while the card is still tracked and counts the loops. The
 * ninth replay completes the game, awards coins through DataManager and CoinManager, and returns
 * to scene "WP4.1" after 4.5 s; if no card is seen within 10 s, a no-card sound plays once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using EasyAR;

public class WP423ARCtrl : MonoBehaviour
{
	private const float MaxShowTime = 60;
	private const int MaxFoundCount = 9;

	public GameObject tpr;
	private string _targetName;
	public int targetCount;

	public ImageTargetBaseBehaviour imageTargetBehaviour;
	public ImageTargetBaseBehaviour imageTargetBehaviour2;
	public AnimationCtr animationController;

	private int _foundCount;
	private float _showTime;
	private AudioClip _letterSound;
	private AudioClip _notifySound;
	private bool _gameComplete;
	/// <summary>
	/// True while a card is in view; playAgain reads it to end the replay loop once the card is
	/// lost.
	/// </summary>
	private bool _targetFound;

	/// <summary>
	/// Stops the no-card timer: it turns true either when a card is found or once the prompt has
	/// played, so the prompt never repeats.
	/// </summary>
	private bool _isTargetFound;
	private float _foundTargetTime;
	public GameObject _NotifyText_1;

	public static WP423ARCtrl instance = null;

	void Awake(){
		if (instance == null) {
			instance = this;
		}
		if (_isTargetFound) {
			_isTargetFound = false;
		}
		// The extra hint text starts hidden and Update may reveal it later; _NotifyText_1 must be
		// assigned or this line throws.
		if (_NotifyText_1.activeSelf) {
			_NotifyText_1.SetActive (false);
		}
	}

	void shop(){
		Application.OpenURL (GlobalSetting.instance.getConfig ().shopLink);
	}
	void showNotify(){
		if (string.IsNullOrEmpty (DataManager.instance.data.activateCode) && string.IsNullOrEmpty (DataManager.instance.data.activationInfo)) {
			NotifyWindow.instance.showMessage ("请前往我们的官网\nwww.cardsite.example下载或打印卡片", 2, shop, null);
		}
	}

	void Start ()
	{
		_targetName = MainLoader.selectedLetter;
		initTargetName (_targetName);

        // Both behaviours feed the same handlers, so a normal card and a mirrored card count
        // alike.
        imageTargetBehaviour.TargetFound += onTargetFound;
        imageTargetBehaviour.TargetLost += onTargetLost;
        imageTargetBehaviour2.TargetFound += onTargetFound;
        imageTargetBehaviour2.TargetLost += onTargetLost;
	}

	void OnDisable(){
		AudioController.instance.SoundStop ();
	}

	void Update(){
		if (!_isTargetFound) {
			_foundTargetTime += Time.deltaTime;
			// Time only accumulates while nothing has been found; at 60 fps the prompt fires after
			// about 600 frames. The text appears only if downlaodCardNotify is non-zero.
			if (_foundTargetTime >= 10f) {
				string path = "Audio/Notify/NoCard";
				AudioClip ac = Resources.Load<AudioClip> (path);
				AudioController.instance.PlaySound(ac, 1);
				_isTargetFound = true;

				if (!_NotifyText_1.activeSelf && GlobalSetting.instance.getConfig().downlaodCardNotify.Get() != 0) {
					_NotifyText_1.SetActive (true);
				}
			}
		}
	}

	public void onTargetFound (ImageTargetBaseBehaviour behaviour)
	{	
		if (!_isTargetFound) {
			_isTargetFound = true;
		}

		_targetFound = true;
		UIController.instance.hideImageTarget ();
		// Each new find starts another showObjects, which restarts the animation and the sound.
		StartCoroutine (showObjects (tpr));
	}

	public void onTargetLost(ImageTargetBaseBehaviour behaviour)
	{		
		_targetFound = false;
		hideObjects (tpr);
    }

	IEnumerator showObjects (GameObject go)
	{
		go.SetActive (true);
		// playAgain is the animation's completion callback, and it drives the replay loop.
		animationController.playAnimation (MainLoader.selectedLetter, playAgain, false);
		// The letter clip is loaded on first use and cached for the replays in playAgain.
		if (_letterSound == null)
			_letterSound = Resources.Load<AudioClip> (string.Format ("Audio/Letter/{0}", MainLoader.selectedLetter));
		AudioController.instance.PlaySound (_letterSound, 1);
		yield return new WaitForSeconds (_letterSound.length);
	}

	void playAgain(){
		if (!_targetFound)
			return;
		
		// _foundCount is never reset on loss, so replays accumulate across separate finds;
		// completion needs exactly 9, so it fires once even though replays continue afterwards.
		_foundCount++;
		if (_foundCount == MaxFoundCount) {
			onGameComplete ();
		}
		animationController.playAnimation (MainLoader.selectedLetter, playAgain, false);
		if (_letterSound == null)
			_letterSound = Resources.Load<AudioClip> (string.Format ("Audio/Letter/{0}", MainLoader.selectedLetter));
		AudioController.instance.PlaySound (_letterSound, 1);
	}

	void hideObjects (GameObject go)
	{
		go.SetActive (false);
	}
		

	void initTargetName (string targetName)
	{
		imageTargetBehaviour.Name = targetName;
		imageTargetBehaviour.enabled = true;

		initFlippedTarget (targetName);
	}

	void initFlippedTarget (string targetName)
	{
		imageTargetBehaviour2.Name = targetName + "_flipped";
		imageTargetBehaviour2.enabled = true;
	}

	void back(){
		MWTool.loadScene ("WP4.1");
	}

	void onGameComplete(){
		_gameComplete = true;
		UIController.instance.showNotify ();
        _getCoin();

        // back is invoked by name after 4.5 s, leaving the notify visible in the meantime.
        Invoke ("back", 4.5f);
	}

    void _getCoin()
    {
        // Record indices are one-based, so an indexOfLetter result of 0 gives 1.
        int index = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;

        // Coins are granted only when canRecordLetterHouse allows it; the level is recorded before
        // the coins are earned, and a missing coin config is logged rather than paid.
        if (DataManager.instance.canRecordLetterHouse(index, RecordType.DanceLetter))
        {
            DataManager.instance.setLetterHouseLevelValue(index, RecordType.DanceLetter);

            LetterHouseCoinConfig letterConfig = CoinManager.instance.letterHouseConfig(index);
            if (letterConfig != null)
            {
                DataManager.instance.earnCoin(letterConfig.dance_letter);
            }
            else
            {
                Debug.LogError("会跳舞的字母,没有获取到金币配置信息" + MainLoader.selectedLetter);
            }
        }
    }

}
