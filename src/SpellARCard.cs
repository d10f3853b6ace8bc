/*
 * Runs a spelling round with physical letter cards: it picks a random word, says it aloud every
 * four seconds, and tracks which of the word's distinct letters are in view of the front camera.
 * Targets for all 26 letters, each plain and flipped, are built once and reused for later words.
 * Found and lost events update _seenLetters, and when every distinct letter is seen at once, the
 * word's model is shown, listeners are told, and three seconds later the test is reported
 * complete.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EasyAR;

public class SpellARCard : ARCard {

	public UIController uiController;

	public GameObject imageTargetPrefab;
	public Transform imageTargetParent;

    public static SpellARCard instance;

    public delegate void onWordTargetFoundDel();
    public event onWordTargetFoundDel OnWordFound;

	private bool _targetInited;
	private int _foundLetter;

	private float delay = 4f;

	private int _targetCount;

	List<string> targetLetters = new List<string>();
	// Names of the targets in view; a plain and a flipped card of one letter count once.
	List<string> _seenLetters = new List<string>();

	private float timeCount = 0;

	private bool _targetFound;

	private float _notifyTime = 30f;
	private float _notifyTimeCount = 0;

	private bool _allTargetFound;

	private int _wrongCount = 0;

    void Awake()
    {
        if (instance == null)
            instance = this;
        if (uiController != null)
            uiController.hideImageTarget();
    }
	void OnDisable()
	{
		
	}

	void OnEnable()
	{
	
	}

	void Update()
	{
        if (Input.GetKeyDown(KeyCode.A))
            setTargetWord();
    }


    public void setTargetWord()
	{
		_wrongCount = 0;
		_allTargetFound = false;

		string currentLetter = MWDefine.arrLetters[UnityEngine.Random.Range(0,MWDefine.arrLetters.Length)];
		// Random.Range with ints excludes the upper bound, so any letter index can be picked and
		// rndNum is 0, 1 or 2, one of that letter's first three words.
		int rndNum = UnityEngine.Random.Range(0,3);
		string word = MWDefine.getWordsOfLetter(currentLetter)[rndNum];
		MWDebug.Log(word);

		_foundLetter = 0;
		_seenLetters.Clear ();

		_currentTarget = word;

		DebugProcess.addLog ("Current target: " + word);
		initTargetList (word);
		initModel (word);

		string path = string.Format ("Audio/Word/{0}", _currentTarget);
		_targetSound = Resources.Load<AudioClip> (path);
		// Said every 4 s until targetFound stops it by name.
		StopCoroutine ("playSound");
		StartCoroutine ("playSound");
	}

	IEnumerator playSound()
	{
		while (true) {
			playTargetSound ();
			yield return new WaitForSeconds (4f);
		}

	}

	void initTargetList(string word)
	{
		targetLetters.Clear ();

		// Each letter once: a child has one card per letter, e.g. q, u, e, n for "queen".
		for (int i = 0; i < word.Length; i++) {
			if (!targetLetters.Contains (word [i].ToString ()))
				targetLetters.Add (word [i].ToString ());
		}

		Debug.Log ("Init " + targetLetters.Count);

		// Targets are created only for the first word, and they cover every letter, so later words
		// need only a new targetLetters list.
		if (!_targetInited)
			_initTargetList ();
	}

	void _initTargetList()
	{
		string[] letters = new string[]{ "A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z" };
		for (int i = 0; i < letters.Length; i++) {
			_initImageTarget (letters [i].ToLower ());
		}
		_targetInited = true;
	}

	void _initImageTarget(string targetName)
	{
		string configPath = string.Empty;
		string flippedConfigPath = string.Empty;
		// Every name passed here is one letter, so the letter files are used, and each letter gets
		// a plain and a flipped target, 52 in all.
		if (targetName.Length != 1) {
			configPath = "word_targets.json";
			flippedConfigPath = "word_targets_flipped.json";
		} else {
			configPath = "targets_lower.json";
			flippedConfigPath = "targets_lower_flipped.json";
		}

		_instantiate (targetName, configPath, frontCameraLoader);
		_instantiate (targetName, flippedConfigPath, frontCameraLoader);
	}




	void _instantiate(string targetName, string configPath, ImageTrackerBehaviour tracker)
	{
		// Each target is parented under imageTargetParent with a reset local transform, bound to
		// the given tracker, and wired to this card's found and lost handlers before being
		// enabled.
		GameObject imageTarget = Instantiate (imageTargetPrefab);
		imageTarget.transform.parent = imageTargetParent;
		imageTarget.transform.localPosition = Vector3.zero;
		imageTarget.transform.localScale = new Vector3(1, 1, 1);
		imageTarget.transform.localRotation = Quaternion.identity;

		ImageTargetBehaviour behaviour = imageTarget.GetComponent<ImageTargetBehaviour>();
		behaviour.Path = configPath;
		behaviour.Name = targetName;

		behaviour.Bind(tracker);
		behaviour.TargetFound += onTargetFound;
		behaviour.TargetLost += onTargetLost;
		behaviour.enabled = true;
	}

	void initModel(string modelName)
	{
		List<string> models = new List<string>();
		models.Add(modelName);

		foreach (string model in models)
			StartCoroutine(loadAsset(MWDefine.wordEx(model)));
	}

	public override void targetFound (ImageTargetBaseBehaviour behaviour)
	{
		// Once the word is complete, further finds are ignored until setTargetWord clears the
		// flag.
		if (_allTargetFound)
			return;

		//如果发现的字母及顺序，则显示所有的字母
		if (targetLetters.Contains (behaviour.Name)) {
			_seenLetters.Add (behaviour.Name);
			_foundLetter = _seenLetters.Distinct ().Count ();

			// The word is complete when the count equals its distinct letters, e.g. 3 for "cat".
			if (_foundLetter == targetLetters.Count) {
				if(OnWordFound!=null)
					OnWordFound();
				_allTargetFound = true;
				playFoundSound ();
				// Stopping the coroutine by its string name matches how setTargetWord started it,
				// so the repeating prompt ends.
				StopCoroutine ("playSound");
				StartCoroutine(showObjects(threeDModel));

				Debug.Log ("Found all letter");
				// allTargetFound runs after 3 s through Invoke by method name, so renaming that
				// method stops the report.
				this.Invoke ("allTargetFound", 3f);
				_targetFound = true;
			}
		}
	}

	public override void targetLost (ImageTargetBaseBehaviour behaviour)
	{
		if (targetLetters.Contains (behaviour.Name)) {
			// Remove drops one entry, so if both the plain and the flipped card of a letter were
			// in view, losing one keeps the letter counted.
			_seenLetters.Remove (behaviour.Name);
			_foundLetter = _seenLetters.Distinct ().Count ();

			_targetFound = false;
		}
	}

	void _playWrongNotify()
	{
		AudioClip wrongClip = SoundList.instance.WrongAnswerClip ();
		AudioController.instance.PlaySound (wrongClip);
	}

	public override float playFoundSound()
	{
		// The found clip is loaded on first use from _notifySoundPath and then kept; its length is
		// returned even when no AudioController exists.
		if (_foundSound == null) {
			_foundSound = Resources.Load<AudioClip> (_notifySoundPath);
		}

		if (AudioController.instance != null) {
			AudioController.instance.PlaySound (_foundSound);
		}
		return _foundSound.length;
	}

	public override void playTargetSound ()
	{
		if (AudioController.instance != null) {
			AudioController.instance.PlaySound (_targetSound);
		}
	}

	void allTargetFound()
	{
		DebugProcess.addLog ("Found target");
		// Reports the SpellCard test as complete to TestManager and hides the shown objects.
		TestManager.instance.onTestComplete (TestType.SpellCard);
		hideObjects ();

		_targetFound = false;
	}

}
