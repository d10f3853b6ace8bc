/*
 * Runs a word-spelling AR round built on ARCard. Start fetches the chosen letter's words, fills
 * _currentTargetList with four repeats of them, and creates EasyAR image targets at runtime for
 * every word and every distinct letter, each also in a "_flipped" form. A found card is reduced to
 * a base name and passed, together with the current word, the next word and the current and next
 * letter, to WordSprite, which keeps the word and letter positions. The remaining methods show or
 * hide word models, play word sounds, award spelling coins, and on complete show the learning
 * report and an optional share prompt before returning to scene "WP5".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using EasyAR;

public class WP513ARCard : ARCard
{
	public GameObject imageTargetPrefab;
	public Transform imageTargetParent;

	private List<string> targetList = new List<string>();
	private List<string> _letterTargetList = new List<string>();
	private List<string> _foundedTargetList = new List<string> ();

	private List<string> _currentTargetList = new List<string>();
	private string _targetName;
	private int _foundIndex = -1;

	public static WP513ARCard instance = null;

	void Awake(){
		if (instance == null) {
			instance = this;
		}
	}

	void Start ()
	{
		targetList = MWDefine.getWordsOfLetter (MainLoader.selectedLetter);
		Debug.Log ("List count " + _currentTargetList.Count);
		_currentTargetList.Clear ();
		// Four passes over the word list; for example, three words yield twelve entries, indices 0
		// to 11, which is the range targetFound clamps to.
		for(int i = 0; i < 4; ++i){
			foreach (string item in targetList) {
				Debug.Log (MWDefine.wordEx(item));
				_currentTargetList.Add (MWDefine.wordEx(item));
			}
		}
		// Assets are loaded once per word, not once per repeat.
		foreach (string item in targetList) {
			StartCoroutine (loadAsset (MWDefine.wordEx(item)));
		}

		_initTargetList (targetList);

		// WordSprite starts from the first entry, mapped back through setLetter_Ex.
		StartCoroutine (WordSprite.instance.startWordSprite (setLetter_Ex(_currentTargetList[0])));
	}

	void shop(){
		Application.OpenURL (GlobalSetting.instance.getConfig ().shopLink);
	}
	void showNotify(){
		if (string.IsNullOrEmpty (DataManager.instance.data.activateCode) && string.IsNullOrEmpty (DataManager.instance.data.activationInfo)) {
			NotifyWindow.instance.showMessage ("请前往我们的官网\nwww.cardsite.example下载或打印卡片", 2, shop, null);
		}
	}

	string setLetter_Ex(string letter){
		// Maps four suffixed names to their plain word and returns any other string unchanged:
		// "figEx" gives "fig", and "fig" stays "fig".
		switch (letter) {
		case "figEx":
			letter = "fig";
			break;
		case "quailEx":
			letter = "quail";
			break;
		case "yamEx":
			letter = "yam";
			break;
		case "vanEx":
			letter = "van";
			break;
		default:
			break;
		}

		return letter;
	}

	void _getLetterTargetList ()
	{
		// Appends every character of every word to targetList, keeping duplicates; "fig" and "van"
		// append f, i, g, v, a, n.
		List<string> sl = MWDefine.getWordsOfLetter (MainLoader.selectedLetter);
		foreach (string item in sl) {
			foreach (char c in item) {
				targetList.Add (c.ToString ());
			}
		}
	}
		

	bool correctTarget (string target)
	{
		// Multi-character names pass if they appear anywhere in the list, single letters only if
		// they equal the first entry, and an empty list rejects everything.
		if (target.Length > 1 && _currentTargetList.Contains (target)) {
			return true;
		} else if (_currentTargetList.Count > 0 && _currentTargetList [0] == target) {
			return true;
		}

		return false;
	}

	public override void targetFound (ImageTargetBaseBehaviour behaviour)
	{
		// A mirrored card is cut to the text before its first underscore and the behaviour is
		// renamed in place, so "a_flipped" reports as "a" from here on, in later lost events as
		// well.
		if (behaviour.Name.Contains("_flipped")) {
			string[] temp = behaviour.Name.Split ('_');
			behaviour.Name = temp [0];
			Debug.Log ("Found: " + behaviour.Name);
		}

		string targetName = behaviour.Name;
		// e, g and t have numbered duplicate targets (see _initImageTarget), and both copies count
		// as the plain letter.
		if (behaviour.Name == "e1" || behaviour.Name == "e2") {
			targetName = "e";
		} else if (behaviour.Name == "g1" || behaviour.Name == "g2") {
			targetName = "g";
		} else if (behaviour.Name == "t1" || behaviour.Name == "t2") {
			targetName = "t";
		}

		print (targetName);

		int wordIndex = WordSprite.instance._wordIndex;
		int letterIndex = WordSprite.instance._letterIndex;
		// Held at index 11 as well: after the twelfth word the index is 12, and a card shown then
		// must not read past the end.
		string word = setLetter_Ex (_currentTargetList[wordIndex < 11 ? wordIndex : 11]);
		string secondWord = null;
		if (wordIndex < 11) {
			secondWord = setLetter_Ex (_currentTargetList [wordIndex + 1]);
		}else if(wordIndex >= 11){
			secondWord = setLetter_Ex (_currentTargetList [11]);
		}
		// letterIndex must lie inside word or Substring throws. At the last letter the next letter
		// repeats it: for "fig" with letterIndex 2, letter and nextLetter are both "g".
		string letter = word.Substring (letterIndex, 1);
		string nextLetter;
		if (word.Length > letterIndex + 1) {
			nextLetter = word.Substring (letterIndex + 1, 1);
		} else {
			nextLetter = letter;
		}

		WordSprite.instance.targetFound (targetName, word, secondWord, letter, nextLetter);
	}

	void _show3DModel (string targetName)
	{
		// Shows the model for the name and plays its two-part sound; a name without a model is
		// ignored.
		if (_modelDict.ContainsKey (targetName)) {
			_modelDict [targetName].SetActive (true);

			StartCoroutine (_playSound (targetName));
		}
	}

	public override void targetLost (ImageTargetBaseBehaviour behaviour)
	{	
		// 卡片丢失时,隐藏图片
		string targetName = behaviour.Name;
		if (behaviour.Name == "e1" || behaviour.Name == "e2") {
			targetName = "e";
		} else if (behaviour.Name == "g1" || behaviour.Name == "g2") {
			targetName = "g";
		} else if (behaviour.Name == "t1" || behaviour.Name == "t2") {
			targetName = "t";
		}

		if (_modelDict.ContainsKey (targetName)) {
			_modelDict [behaviour.Name].SetActive (false);
		}

		// _currentTarget is a string, so Contains tests for a substring: with "fig" current,
		// losing "g" hides the models.
		if (targetName.Length == 1 && _currentTarget.Contains (targetName)) {
			_showModel (false);
		}
	}

	#region 加载音效
	public override float playFoundSound ()
	{
		return 0;
	}

	IEnumerator _playSound (string soundName)
	{
		// Plays the first clip, waits its full length, then plays the clip of the same name from
		// the second folder, so the two never overlap.
		string audioPath = string.Format ("Audio/WP5/WP513/{0}", soundName);
		_targetSound = Resources.Load<AudioClip> (audioPath);
		if ( AudioController.instance != null ) {
			AudioController.instance.PlaySound (_targetSound, 1);
		}
		yield return new WaitForSeconds (_targetSound.length);

		string path = "Audio/WordInChanise/" + soundName;
		_targetSound = Resources.Load<AudioClip> (path);
		AudioController.instance.PlaySound (_targetSound, 1);
	}

	public override void playTargetSound ()
	{
		base.playTargetSound ();

		// Runs the base behaviour first, then plays the current word's clip from "Audio/Word/".
		string soundPath = string.Format ("Audio/Word/{0}", _currentTarget);
		_targetSound = Resources.Load<AudioClip> (soundPath);
		if (AudioController.instance != null) {
			AudioController.instance.PlaySound (_targetSound, 1);
		}
	}

	public override void animationCallback ()
	{
		base.animationCallback ();
	}
	#endregion

	void _onGameComplete ()
	{
		_gameComplete = true;
		DebugProcess.addLog ("你真棒可以学习下一个环节了");
		UIController.instance.showNotify ();
	}

	public void _showModel (bool show)
	{
		if (show) {
			// Showing uses the entry at WordSprite's word index and records it as _currentTarget;
			// hiding walks entries 0 to 2 only.
			string current = MWDefine.wordEx(_currentTargetList [WordSprite.instance._wordIndex]);
			if (_modelDict.ContainsKey (MWDefine.wordEx (current))) {
				_modelDict [current].SetActive (show);
				_currentTarget = current;
			}
		} else {
			for (int i = 0; i < 3; i++) {
				string item = _currentTargetList [i];
				if (_modelDict.ContainsKey (MWDefine.wordEx(item))) {
					_modelDict [MWDefine.wordEx(item)].SetActive (show);
				}
			}
		}

	}

    public void _getCoin()
    {
        // Uses the same one-based index and gate as the letter award: the level is recorded first,
        // coins come from spell_word, and a missing config is only logged.
        int index = MWDefine.indexOfSpellLHouseLetter(MainLoader.selectedLetter) + 1;

        if (DataManager.instance.canRecordSpellHouse(index, RecordType.SpellWord))
        {
            DataManager.instance.setSpellHouseLevelValue(index, RecordType.SpellWord);

            SpellHouseCoinConfig spellConfig = CoinManager.instance.spellHouseConfig(index);
            if (spellConfig != null)
            {
                DataManager.instance.earnCoin(spellConfig.spell_word);
            }
            else
            {
                Debug.LogError("拼单词,没有获取到金币配置信息" + MainLoader.selectedLetter);
            }
        }
    }

	void _initTargetList(List<string> targetList){
		// Words come first, then each distinct letter once: "fig" and "yam" create targets for
		// fig, yam, f, i, g, y, a, m.
		foreach (string item in targetList) {
			_initImageTarget (MWDefine.wordEx(item));
		}

		List<string> letters = new List<string> ();
		foreach (string item in targetList) {
			foreach (char c in item) {
				if (!letters.Contains (c.ToString ())) {
					letters.Add (c.ToString ());
					_initImageTarget (c.ToString ());
				}
			}
		}
	}

	void _initImageTarget(string targetName)
	{
		string configPath = string.Empty;
		if (targetName.Length != 1) {
			configPath = "word_targets.json";
		} else {
			configPath = "targets_lower.json";
		}

		// e, g and t get two extra numbered copies, each with a mirrored twin, so "g" makes six
		// targets in all: g1, g1_flipped, g2, g2_flipped, g and g_flipped. The copies use the
		// letter config chosen from the one-character name.
		if (targetName == "e" || targetName == "g" || targetName == "t") {
			for (int i = 1; i < 3; i++) {
				string dupTargetName = targetName + i;
				_instantiate (dupTargetName, configPath, frontCameraLoader);
				_initFlippedTarget (dupTargetName);
			}
		}

		_instantiate (targetName, configPath, frontCameraLoader);

		_initFlippedTarget (targetName);
	}

	void _initFlippedTarget(string targetName)
	{
		string configPath = string.Empty;
		// Names of one or two characters use the letter file, which keeps numbered copies such as
		// "e1" with the letters.
		if (targetName.Length > 2) {
			configPath = "word_targets_flipped.json";
		} else {
			configPath = "targets_lower_flipped.json";
		}
		
		_instantiate (targetName + "_flipped", configPath, frontCameraLoader);
	}

	void _instantiate (string targetName, string configPath, ImageTrackerBehaviour tracker)
	{
		GameObject go = GameObject.Instantiate (imageTargetPrefab);
		go.transform.parent = imageTargetParent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3 (1, 1, 1);
		go.transform.localRotation = Quaternion.identity;

		ImageTargetBehaviour itb = go.GetComponent<ImageTargetBehaviour> ();
		// Path and Name are set before Bind and enabling, and both events are wired to the
		// inherited handlers.
		itb.Path = configPath;
		itb.Name = targetName;
		itb.Bind (tracker);
		itb.TargetFound += onTargetFound;
		itb.TargetLost += onTargetLost;
		itb.enabled = true;
	}

	///** 任务完成提示*///
	public void complete(){
		string path = "Audio/Notify/Great";
		AudioClip ac = Resources.Load<AudioClip> (path);
		if (AudioController.instance != null) {
			AudioController.instance.PlaySound (ac, 1);
		}
		NotifyWindow.instance.showMessage ("你真棒!", 1, back, null);
		// Timeline from this call: the report panels appear at 2 s and the optional share prompt
		// at 5 s.
		StartCoroutine (winLater ());
	}

	IEnumerator winLater ()
	{
		yield return new WaitForSeconds (1);

		yield return new WaitForSeconds (1);
		NotifyWindow.instance.hideMessage ();
		LearningReportSend.instance.ReportPanel.SetActive (false);

		LearningReportSend.instance.panels.SetActive (true);
		LearningReportSend.instance.recordspellOnStudyReport ();
		LearningReportSend.instance.setActiveButton (false);

		yield return new WaitForSeconds (3);
		// The share prompt appears only when the parentCenter config value is non-zero; otherwise
		// the scene stays on the report.
		if ( GlobalSetting.instance.getConfig().parentCenter.Get()!=0) {
			NotifyWindow.instance.showMessage ("炫耀一下!", 2, _showShareScreen,back);
		}
	}

	IEnumerator backwp5 ()
	{
		// Closes the report panels in a coroutine, then loads "WP5" one second later.
		StartCoroutine (ShareManager.instance.closedLearningReportSendPanels ());
		yield return new WaitForSeconds (1);
		MWTool.loadScene ("WP5");
	}

	void _showShareScreen ()
	{
		string invitationCode = PlayerPrefs.GetString ("ObjectId", null);
		// A missing or empty ObjectId stops here with an error message and no scene change.
		if (string.IsNullOrEmpty (invitationCode)) {
			NotifyWindow.instance.showMessage ("请确保网络连接正常,并重新登录再试。", 1, null, null);
			return;
		}
		DebugProcess.addLog ("分享邀请码：" + invitationCode);
		ShareManager.instance.CaptureImage ();
		MWTool.loadScene ("WP5");
	}

	void back ()
	{
		MWTool.loadScene ("WP5");
	}

	string _audioName (string word)
	{
		// Words longer than three characters are returned as they are; shorter ones are spelled
		// out, e.g. "fig" gives "f-i-g fig", which reads indices 0 to 2 and so needs exactly three
		// characters.
		if (word.Length > 3) {
			return word;
		}

		return string.Format ("{0}-{1}-{2} {3}", word [0], word [1], word [2], word);
	}
		

	public List<string> wordList ()
	{
		// Returns the live list rather than a copy, so callers share any later changes.
		return _currentTargetList;
	}


}
