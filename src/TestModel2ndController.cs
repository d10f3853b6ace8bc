/*
 * Runs a drag-the-letter exercise for the letter chosen in MainLoader, in which the player drags
 * the capital and small letter tiles onto two dashed target zones. Awake hides the word picture,
 * counts the target zones and locks dragging until the spoken prompt has finished. Start builds
 * the letter-to-ending table, fills the word labels and dashed sprites, and then deals letters
 * onto the drag tiles and zones. While the object is enabled, each drop reported through
 * Dropable.OnDropAcceptedEvent lowers the remaining count, and at zero the inherited
 * onTestComplete handler is called once after the current audio ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
public class TestModel2ndController : TestCompleteEvent
{
	/// <summary>
	/// Reset to false whenever this controller is disabled; while it is true, _getCoin records and
	/// awards nothing.
	/// </summary>
	public static bool playGame = false;
	public DragObjType dragType;
	public List<Dropzone> dropzone;
	public List<GameObject> letterTargetList;
	public Image imageTarget;
	public List<GameObject> dragObjList;
	public GameObject girl;
	public GameObject capital;
	public GameObject lower_case;
	public Text firstLetter;
	public Text otherLetter;
	public Text firstLetter2;
	public Text otherLetter2;
	/// <summary>
	/// Set by the first controller to wake; later instances leave it pointing at the first.
	/// </summary>
	public static TestModel2ndController instance = null;

	public bool isCaseSensitive = true;

	private  Dictionary<string, GameObject> _dictTargets = new Dictionary<string, GameObject>();
	/// <summary>
	/// Drops still needed before completion; it starts at the number of letter target zones and
	/// drops by one per accepted drop.
	/// </summary>
	private int _targetCount ;
	/// <summary>
	/// Read when the object is created; Start overwrites it with the chosen letter or the "A"
	/// default.
	/// </summary>
	public string upperLetter = MainLoader.selectedLetter;
	public string lowerLetter = string.Empty;

	/// <summary>
	/// Word endings in alphabet order; initDictionary keys entry i by the letter 'A' + i, so "B"
	/// maps to "roccoli".
	/// </summary>
	private string[] arrOtherLetters = { "pple",
										 "roccoli",
										 "arrot",
										 "urian",
										 "ggplant",
										 "ig",
										 "rape",
										 "aw",
										 "gloo",
										 "ujube",
										 "iwi",
										 "emon",
										 "ango",
										 "ectarine",
		"range",
		"ineapple",
		"uail",
		"ambutan",
		"trawberry",
		"omato",
		"gly fruit",
		"an",
		"atermelon",
		"-ray",
		"am",
		"ucchini"};
	private Dictionary<string, string> dictLetter = new Dictionary<string, string>();
	private string letter = "A";


private void Awake()
	{
		testType = TestType.DragLetter;
		// The coroutine's first step runs right away, so the drag tiles are disabled during Awake,
		// before the player can touch them.
		StartCoroutine (playSound());
		// Keeps the picture transparent until loadSprite makes it opaque after the arm animation.
		imageTarget.color = new Vector4(255,255,255,0);
		if (instance == null)
		{
			instance = this;
		}

		_targetCount = letterTargetList.Count;
	}

	private void OnEnable()
	{
		Dropable.OnDropAcceptedEvent += onDropAccepted;
	}

	private void OnDisable()
	{
		Dropable.OnDropAcceptedEvent -= onDropAccepted;
		playGame = false;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			MWTool.loadSceneAsync("WP4");
		}
	}

	void Start()
	{
		initDictionary ();

		if (!string.IsNullOrEmpty(MainLoader.selectedLetter))
		{
			letter = MainLoader.selectedLetter;
		}

		upperLetter = letter;
		lowerLetter = upperLetter.ToLower();

		StartCoroutine (grilAnimation());

		if (firstLetter != null) {
			firstLetter.text = null;
			firstLetter.GetComponent<Outline> ().effectColor = MWDefine.getLetterColor(letter);
		}

		if (otherLetter != null) {
			// dictLetter holds only the single capitals A to Z, so any other letter value throws
			// here.
			otherLetter.text =dictLetter[letter];
		}
			
		if (firstLetter2 != null) {
			firstLetter2.text = null;
			firstLetter2.GetComponent<Outline> ().effectColor = MWDefine.getLetterColor(letter);
		}
		loadWordDashed ();

		if (otherLetter2 != null) {
			otherLetter2.text = dictLetter[letter];
		}
		InitDragObjects();
	}

	private IEnumerator grilAnimation()
	{
		
		if (girl != null) {

			// The arm swings to -37 degrees over two seconds and then to 83 degrees; each wait
			// matches the tween length, so the picture appears only after both swings.
			girl.transform.Find ("girlArm").gameObject.transform.DOLocalRotate (new Vector3(0,0,-37), 2);
			yield return new WaitForSeconds (2);
			girl.transform.Find ("girlArm").gameObject.transform.DOLocalRotate (new Vector3(0,0,83), 2);
			yield return new WaitForSeconds (2);
			loadSprite ();
		} else {
			loadSprite ();
		}
	}

	private IEnumerator playSound()
	{
		_enabled_dragObjList (false);
		// Polls every 0.2 s until earlier audio stops, then waits AudioLength more, so the prompt
		// starts after that audio instead of over it.
		while (AudioController.instance.GetAudioSource().isPlaying)
		{
			yield return new WaitForSeconds(0.2f);
		}

		yield return new WaitForSeconds(AudioController.instance.AudioLength()); // audio

		AudioController.instance.SoundPlay("请选择正确的字母拽到虚线的位置", 1f);

		yield return new WaitForSeconds(AudioController.instance.AudioLength());
		_enabled_dragObjList (true);
	}

	private void _enabled_dragObjList(bool isEnabled){
		for (int i = 0; i < dragObjList.Count; ++i) {
			dragObjList[i].GetComponent<Draggable>().enabled = isEnabled;
		}
	}

	private void loadWordDashed(){
		// Sprites are looked up by letter name: the capital under capital/ and the small one under
		// lower_case/ in lowercase, both tinted with the letter's colour.
		capital.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/WordDashed/capital/" + letter);
		capital.transform.GetComponent<Image>().color = MWDefine.getLetterColor(letter);
		lower_case.transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/WordDashed/lower_case/" + letter.ToLower());
		lower_case.transform.GetComponent<Image>().color = MWDefine.getLetterColor(letter);	

	}
	private void loadSprite()
	{
		Sprite letterStencil;
		string spritePath = "Sprites/WordImage/" + letter;
		letterStencil = Resources.Load<Sprite>(spritePath);

		if (imageTarget != null)
		{
			imageTarget.color = new Vector4(255,255,255,255);
			imageTarget.sprite = letterStencil;
			imageTarget.SetNativeSize();
		}
	}

	private void initDictionary()
	{
		for (int i = 0; i < arrOtherLetters.Length; i++)
		{
			// Adding i to 'A' gives the character code, so i = 2 yields "C"; Add throws on a
			// repeated key, which happens only if this runs twice.
			char ch = Convert.ToChar(i + 'A');
			string key = ch.ToString();
			dictLetter.Add(key, arrOtherLetters[i]);
		}
	}

	/// <summary>
	/// The first zone gets the name as passed and a second zone, if present, its lowercase form; an
	/// empty list throws on index 0.
	/// </summary>
	public void SetDropTargetName(string str)
	{
		if (dropzone != null)
		{
			dropzone[0].targetName = str;
			if (dropzone.Count > 1)
			{
				dropzone[1].targetName = str.ToLower();
			}
		}
	}

	public void InitDragObjects()
	{
		// The integer form of Random.Range excludes the upper bound, so ro is 0 or 1.
		int ro = UnityEngine.Random.Range(0, 2);
		// Before any swap, lower holds the capital and upper the small letter; for "B" with ro 0,
		// tile 0 shows "B" and tile 1 shows "b", and ro 1 reverses them.
		string lower = upperLetter;
		string upper = lowerLetter;

		if (dragType == DragObjType.SingleLetter)
		{
			if (ro == 1)
			{
				upper = upperLetter;
				lower = lowerLetter;
			}
			dragObjList[0].GetComponent<DragItem>().letterScripts[0].SetText(lower);
			dragObjList[1].GetComponent<DragItem>().letterScripts[0].SetText(upper);

			// Each tile's targetName is the same text it shows.
			dragObjList[0].GetComponent<Dropable>().targetName = lower;
			dragObjList[1].GetComponent<Dropable>().targetName = upper;
		}

		if (dragType == DragObjType.MultipleLetter)
		{
			// Tiles are taken in pairs; with six tiles index is 0, 1 or 2, and the chosen letter's
			// capital and small forms go into slots index*2 and index*2+1, with no ro swap.
			int index = UnityEngine.Random.Range(0, (dragObjList.Count) / 2);
			dragObjList[index * 2].GetComponent<DragItem>().letterScripts[0].SetText(lower);
			dragObjList[index * 2 + 1].GetComponent<DragItem>().letterScripts[0].SetText(upper);

			dragObjList[index * 2].GetComponent<Dropable>().targetName = lower;
			dragObjList[index * 2 + 1].GetComponent<Dropable>().targetName = upper;

			// Distractor letters fill the other pairs in order, and number advances once per
			// filled pair; with six tiles both returned letters are used, while more pairs would
			// need more letters.
			List<string> letterts = MWTool.getRandomLetterts(MainLoader.selectedLetter, 2);

			if (letterts != null)
			{
				int number = 0;
				for (int i = 0; i < dragObjList.Count; i = i + 2)
				{
					if (i != index * 2)
					{
						dragObjList[i].GetComponent<DragItem>().letterScripts[0].SetText(letterts[number]);
						dragObjList[i + 1].GetComponent<DragItem>().letterScripts[0].SetText(letterts[number].ToLower());

						dragObjList[i].GetComponent<Dropable>().targetName = letterts[number];
						dragObjList[i + 1].GetComponent<Dropable>().targetName = letterts[number].ToLower();

						number++;
					}
				}
			}
		}
		// Zone 0 expects the capital and zone 1 the small letter, wherever the tiles were dealt.
		letterTargetList[0].GetComponent<Dropzone>().targetName = upperLetter;
		letterTargetList[1].GetComponent<Dropzone>().targetName = lowerLetter;

		letterTargetList[0].transform.Find("DropZone0").GetComponent<DropzoneItmeCell>().letter=upperLetter;
		letterTargetList[1].transform.Find("DropZone0").GetComponent<DropzoneItmeCell>().letter=lowerLetter;
	}

	private char RandomLetter(char letter)
	{
		int minRan = Convert.ToInt32('A');
		int maxRan = Convert.ToInt32('Z');

		int currentLetter = Convert.ToInt32(letter);
		int radomLetter = currentLetter;

		// Because Random.Range excludes maxRan, results run from 'A' to 'Y'; the loop repeats only
		// when it draws the input letter.
		while (true)
		{
			radomLetter = UnityEngine.Random.Range(minRan, maxRan);
			if (radomLetter != currentLetter)
			{
				break;
			}
		}
		return Convert.ToChar(radomLetter);
	}

	public void OnBackClick()
	{
        if (WP514Controller.isTests)
        {
            WP41PageManager.isPlayGameButton = false;
            WP514Controller.RefreshTestScene();
            MWTool.loadSceneAsync("WP5");
        }
        else if (WP41PageManager.isPlayGameButton)
        {
            WP41PageManager.isPlayGameButton = false;
            MWTool.loadSceneAsync("WP4.1");
        }
        else
        {
            WP41PageManager.isPlayGameButton = false;
            MWTool.loadSceneAsync("WP4.3");
        }
	}

	private void onDropAccepted(GameObject go)
	{
		Debug.Log("WP4.4.2, On Dropdone.");
		go.GetComponent<DragItem>().OnDropAccepted();
		// Every accepted drop counts, so the exercise finishes after as many drops as there are
		// target zones.
		_targetCount--;
		if (_targetCount == 0 && onTestComplete!=null)
		{
			StartCoroutine(testComplete());
		}
	}

	IEnumerator testComplete(){
		// Waiting for the current clip's length lets completion follow the drop audio; clearing
		// onTestComplete afterwards prevents a second call.
		yield return new WaitForSeconds(AudioController.instance.AudioLength());
		onTestComplete(testType);
		onTestComplete = null;
	}

	private void _getCoin()
	{
        int level = MWTool.indexOfLetter(MainLoader.selectedLetter) + 1;
		if (playGame)
		{
		
		}
		else if (DataManager.instance.canRecordLetterHouse(level, RecordType.LearnWord))
		{
			// Reached only when playGame is false and canRecordLetterHouse allows the LearnWord
			// record for this level; the record is set before the coins are paid, and a missing
			// coin config is logged.
			DataManager.instance.setLetterHouseLevelValue(level, RecordType.LearnWord);

            LetterHouseCoinConfig item = CoinManager.instance.letterHouseConfig(level);
			if (item != null)
			{
				DataManager.instance.earnCoin(item.learn_word);
			}
			else
			{
				Debug.LogError("会跳舞的字母,没有获取到金币配置信息" +MainLoader.selectedLetter);
			}
		}
	}
}
