/*
 * Runs a memory-matching page for the selected letter: twelve conches hide six pairs, and each
 * pair joins the letter with its sound written as /x/. The first three pairs use the upper-case
 * letter and the last three use lower case. Start fills the conches from a random index list, and
 * clicks go through onConchClick and handleClick, which compare the two opened conches' PearType
 * after a 1.5 s pause. Each match hides both conches, reveals the next two labels and lowers
 * _letterCount by two. At zero the pearls spin in, the letter's audio plays, and _getCoin records
 * progress, pays coins if the level is newly recorded, then loads WP5.1.2.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using HW;
using DG.Tweening;

public class WP511PageManager : MonoBehaviour
{
	public static WP511PageManager instance;
	public List<CameraFade> cameraFade;
	public GameObject pearlObj;
	public GameObject conchParent;

	private int _letterCount = 0; //屏幕上贝壳数
	private int pearlNum = 12; //初始贝壳数
	public Image wordImage;
	/// <summary>
	/// Conch indices from MWTool.getRandomNum: entries 2k and 2k+1 form pair k, and the pearl of
	/// entry k later moves to pearlMovePosition[k].
	/// </summary>
	List<int> numArray = new List<int> ();
	List<Vector3> pearlMovePosition = new List<Vector3> ();
	private string _audioPath = "Audio/WP5/WP511/";
	private ConchItem[] _itemScripts;

	private int _ownedLetterCount = 0;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		}
		if (pearlObj.activeSelf) {
			pearlObj.SetActive (false);
		}
		wordImage.gameObject.SetActive (false);

		initLetterText ();
	}

	// Use this for initialization
	void Start ()
	{		
		wordImage.sprite = MWTool.getImage ("Sprites/WordLogo/" + MainLoader.selectedLetter);
		wordImage.SetNativeSize ();
			
		initConchItems (MainLoader.selectedLetter);
	}
		
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) {
			MWTool.loadScene ("WP5.1");
		}
	}

	public void OnBackClick ()
	{
		MWTool.loadScene ("WP5.1");
	}

	private void initConchItems (string letter)
	{
		if (_itemScripts == null) {
			_itemScripts = conchParent.GetComponentsInChildren<ConchItem> ();
		}

		numArray = MWTool.getRandomNum (0, pearlNum, pearlNum);
		_letterCount = numArray.Count;
		int index = 0;
		// Steps two at a time, so pair k uses numArray[2k] and numArray[2k+1] and gets PearType
		// k+1. With 12 entries i runs 0 to 10, and i < 6 holds only for i = 0, 2 and 4, which
		// gives upper case to the first three pairs.
		for (int i = 0; i < numArray.Count - 1; i = i + 2) {
			if (i < pearlNum / 2) {
				_itemScripts [numArray [i]].initConch (MainLoader.selectedLetter, (PearType)(i / 2 + 1), false);
			} else {
				_itemScripts [numArray [i]].initConch (MainLoader.selectedLetter.ToLower (), (PearType)(i / 2 + 1), false);
			}

			// The second conch of each pair holds the sound form and is flagged true.
			_itemScripts [numArray [i + 1]].initConch ("/" + MainLoader.selectedLetter.ToLower () + "/", (PearType)(i / 2 + 1), true);

			// Pearl children are read in order as Pearl (0), Pearl (1) and so on, so
			// pearlMovePosition lines up index for index with numArray.
			Transform pearlIv =  pearlObj.transform.Find ("Pearl (" + index + ")");
			Vector3 pearlPos = pearlIv.transform.position;
			pearlMovePosition.Add (pearlPos);
			index++;
			pearlIv = pearlObj.transform.Find ("Pearl (" + index + ")");
			pearlPos = pearlIv.transform.position;
			pearlMovePosition.Add (pearlPos);
			index++;
		}
	}

	public void OnConchMatched ()
	{
		// showLetterText runs before the decrement: with 12 left it reveals labels 0 and 1, and
		// with 2 left it reveals labels 10 and 11, so labels appear in the order of matches and
		// not by pair type.
		targetPearl = PearType.None;
		showLetterText ();
		_letterCount -= 2;
		if (_letterCount <= 0) {
			Debug.Log ("成功收集字母" + MainLoader.selectedLetter);
			StartCoroutine (playLetterSound ());
		}
	}

	private IEnumerator playLetterSound ()
	{
		rotateConch ();
		wordImage.gameObject.SetActive (true);

		string audioPath1 = _audioPath + MainLoader.selectedLetter + " says " + MainLoader.selectedLetter.ToLower ();
		AudioClip clip1 = Resources.Load<AudioClip> (audioPath1);
		if (AudioController.instance != null) {
			AudioController.instance.PlaySound (clip1, 1f);
		}

		// _getCoin waits until the letter clip has had time to finish.
		yield return new WaitForSeconds (clip1.length);
		_getCoin ();
	}
		
	private void rotateConch ()
	{
		pearlObj.SetActive (true);
		setPearlColor ();
		// FastBeyond360 turns all the way to -359.9; Fast would take the short 0.1 degree way.
		pearlObj.transform.DORotate (new Vector3 (0, 0, -359.9f), 1.5f, RotateMode.FastBeyond360);
	}

	private void setPearlColor ()
	{
		Image[] pearlImages = pearlObj.GetComponentsInChildren<Image> ();
		for (int i = 0; i < pearlImages.Length; i++) {
			// Images are numbered like the conch pairs, two per PearType, so each pearl's colour
			// matches its pair's type. A type with no case keeps its current sprite.
			PearType type = (PearType)(i / 2 + 1);
			switch (type) {
			case PearType.White:
				pearlImages [i].sprite = MWTool.getPearlColorImage ("pearlWhite");
				break;
			case PearType.Golden:
				pearlImages [i].sprite = MWTool.getPearlColorImage ("pearlGolden");
				break;
			case PearType.Silver:
				pearlImages [i].sprite = MWTool.getPearlColorImage ("pearlSilver");
				break;
			case PearType.Black:
				pearlImages [i].sprite = MWTool.getPearlColorImage ("pearlBlack");
				break;
			case PearType.Blue:
				pearlImages [i].sprite = MWTool.getPearlColorImage ("pearlBlue");
				break;
			case PearType.Pink:
				pearlImages [i].sprite = MWTool.getPearlColorImage ("pearlPink");
				break;
			default:
				break;
			}
		}
	}

	private void movePearlforColorConceal ()
	{
		// Hides all twelve conch images over 0.5 s, then sends each conch's pearl to the position
		// its numArray slot selected.
		for (int i = 0; i < pearlNum; i++) {
			_itemScripts [i].concealImage (0.5f);
		}

		for (int i = 0; i < numArray.Count; i++) {
			_itemScripts [numArray [i]].pearlMove (pearlMovePosition [i]);
		}
	}

	private IEnumerator playSummonSoundAndToNextScene (int level,bool _isNext)
	{
		AudioController.instance.PlayEffectSound ("handclap");
		yield return new WaitForSeconds (AudioController.instance.AudioLength ());
		if (_isNext) {
			string audioPath1 = _audioPath + "Summon" + level;
			AudioClip clip1 = Resources.Load<AudioClip> (audioPath1);
			AudioController.instance.PlaySound (clip1, 1f);

			// Adds one second after the summon clip and then two more before the scene loads.
			yield return new WaitForSeconds (clip1.length + 1f);
			yield return new WaitForSeconds (2f);
			MWTool.loadScene ("WP5.1.2");
		} else {
			MWTool.loadScene ("WP5.1.2");
		}
	}

	private void _resetScene(){
		wordImage.gameObject.SetActive (false);
		for (int i = 0; i < _itemScripts.Length; i++) {
			_itemScripts [i].resetImage ();
		}
		// Adding one moves to the next letter in arrSpellHouseLetter, which becomes the selected
		// letter before the conches are filled again.
		int currentIndex = MWDefine.indexOfSpellLHouseLetter (MainLoader.selectedLetter) + 1;
		MainLoader.selectedLetter = MWDefine.arrSpellHouseLetter [currentIndex];
		initConchItems (MainLoader.selectedLetter);
	}

	private void _getCoin ()
	{
		int currentIndex = MWDefine.indexOfSpellLHouseLetter (MainLoader.selectedLetter) + 1;
		// Only a level not yet recorded for LearnLetter is recorded and paid. Otherwise a button
		// sound plays and the scene changes without the summon clip.
		if (DataManager.instance.canRecordSpellHouse (currentIndex, RecordType.LearnLetter)) {
			DataManager.instance.setSpellHouseLevelValue (currentIndex, RecordType.LearnLetter);

			SpellHouseCoinConfig config = CoinManager.instance.spellHouseConfig (currentIndex);
			if (config != null) {
				DataManager.instance.earnCoin (config.learn_letter);
			} else {
				Debug.LogError ("学字母,没有获取到金币配置信息" + MainLoader.selectedLetter);
			}
				
			StartCoroutine (playSummonSoundAndToNextScene (currentIndex, true));
		} else {
			AudioController.instance.PlayButtonSound ("WP431");
			StartCoroutine (playSummonSoundAndToNextScene (currentIndex, false));
		}
	}

	private void _setCameraFade ()
	{
		for (int i = 0; i < cameraFade.Count; i++) {
			cameraFade [i].FadeOut ();
		}
	}

	//======贝壳 逻辑处理==================================
	public GameObject currentTarget; //点中的对象
	public List<Text> letterTextList;//屏幕上贝壳Text
	public int openedCount = 0; //当前被打开的贝壳数（1代表首次打开有贝壳，2代表有两个，匹配与否）
	public PearType targetPearl = PearType.None; //当前匹配目标（用来在贝壳回到匹配状态时进行判定）--=None，代表需要记录当前目标状态 --!=None,代表要判断状态

	public void onConchClick (GameObject go, PearType type)
	{
		// The click is counted before the coroutine starts, so a third click during the 1.5 s wait
		// makes openedCount 3 and handleClick ignores it. The count returns to 0 only when the
		// second click's wait ends.
		openedCount++;
		StartCoroutine (handleClick (go, type));
	}

	IEnumerator handleClick (GameObject go, PearType type)
	{
		if (openedCount <= 2) {
			if (openedCount == 1) {//开启第一个贝壳，记录匹配目标到currentTarget中，等待下一个贝壳的开启
				currentTarget = go;
				targetPearl = type;
			} else {
				yield return new WaitForSeconds (1.5f);//等待1.5秒，
				if (targetPearl == type) {//如果匹配目标相等，则隐藏贝壳，并且触发OnConchMatched方法
					currentTarget.SetActive (false);
					go.SetActive (false);
					OnConchMatched ();
				} else {//否则隐藏当前类型的状态，并且将匹配目标设为None，等待下一个贝壳开启进行更改
					targetPearl = PearType.None;//当前匹配目标 清空为none
					// On a mismatch both conches go back to their closed image so they can be
					// opened again.
					currentTarget.GetComponent<ConchItem> ().resetImage ();
					go.GetComponent<ConchItem> ().resetImage ();
				}
				openedCount = 0;
			}
		}
	}

	private void hideConch (GameObject go, PearType type)
	{

	}

	private void initLetterText ()
	{
		// Even labels get the letter and odd labels its /x/ sound, which is the pair layout that
		// showLetterText reveals two at a time.
		for (int i = 0; i < pearlNum; i = i + 2) { 
			letterTextList [i].text = MainLoader.selectedLetter;
			letterTextList [i + 1].text = "/" + MainLoader.selectedLetter.ToLower () + "/";
		}
	}

	private void showLetterText ()
	{
		letterTextList [pearlNum - _letterCount].gameObject.SetActive (true);
		letterTextList [pearlNum - _letterCount + 1].gameObject.SetActive (true);
	}
}
