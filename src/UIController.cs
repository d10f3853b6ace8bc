/*
 * Drives the on-screen hints of an AR card scene. At startup it loads the chosen letter's card
 * picture into imageTarget and pulses its alpha every frame until hideImageTarget switches it off.
 * setImageNotify fills the imageList slots with word or letter pictures and records each slot in
 * imageTargetDict by target name, so that hideNotify and stopAlphaTween can later stop that slot's
 * AlphaTween, falling back to the "_ex" copy of a name. The static instance lets other scripts
 * reach the first copy that woke, and a coroutine plays the spoken prompt once the shared audio
 * source goes quiet.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public enum ImageTargetType
{
	LetterFront,
	LetterBack
}

public class UIController : MonoBehaviour
{
	public GameObject imageTargetPrefab;
	public ImageTargetType cardType;
	public Image imageTarget;
	public GameObject notify;
	public string prevScene;

	private string _imagePath;
	/// <summary>
	/// Direction of the pulse in Update: true lowers alpha toward 0, false raises it toward 1.
	/// </summary>
	private bool _fadeOut = true;

	public List<GameObject> imageList;
	/// <summary>
	/// Maps each name passed to setImageNotify to its slot; it is cleared on every call, so it only
	/// reflects the latest list.
	/// </summary>
	private Dictionary<string, GameObject> imageTargetDict = new Dictionary<string, GameObject>();
	private string _sameNameEx = "_ex";

	private AudioClip notifyAudio;
	public bool autoPlayNotifySound = true;

	public static UIController instance = null;

	void Awake(){
		// Only the first UIController to run Awake is stored; later ones leave instance untouched.
		if ( instance == null ){
			instance = this;
		}
		// _play_audio polls every 0.1 s until AudioController's source stops, so
		// AudioController.instance must already exist when Awake runs.
		if (autoPlayNotifySound) {
			StartCoroutine (_play_audio ());
		}
	}

	void Start ()
	{
		// The prefix must be set before initImageTarget concatenates it; e.g. LetterFront with
		// selectedLetter "A" loads "Sprites/ARCard/Front/a".
		setImagePath ();
		initImageTarget (MainLoader.selectedLetter.ToLower());
	}

	void setImagePath ()
	{
		switch (cardType) {
		case ImageTargetType.LetterFront:
			_imagePath = "Sprites/ARCard/Front/";
			break;
		case ImageTargetType.LetterBack:
			_imagePath = "Sprites/ARCard/Back/";
			break;
		default:
			break;
		}
	}

	void initImageTarget (string imageName)
	{
		if (imageTarget != null) {
			imageTarget.sprite = MWTool.getImage (_imagePath + imageName);
		}
	}

	void Update ()
	{
		if (imageTarget != null && imageTarget.gameObject.activeInHierarchy) {
			// Lerp with t = deltaTime covers a fixed fraction of the remaining distance each
			// frame, so alpha never reaches 0 or 1 exactly; the 0.001 and 0.99 thresholds flip the
			// direction instead. At 60 fps about 1.7% is covered per frame: roughly 410 frames
			// (about 7 s) to fall from 1 below 0.001, and about 270 frames (about 4.5 s) to climb
			// back above 0.99. RGB is driven to white along the way.
			if (_fadeOut) {
				if (imageTarget.color.a - 0.001f >= 0)
					imageTarget.color = Color.Lerp (imageTarget.color, new Color (1, 1, 1, 0), Time.deltaTime * 1);
				else
					_fadeOut = false;
			} else {
				if (imageTarget.color.a - 0.99f <= 0)
					imageTarget.color = Color.Lerp (imageTarget.color, new Color (1, 1, 1, 1), Time.deltaTime * 1);
				else
					_fadeOut = true;
			}
		}
	}

	public void hideImageTarget ()
	{
		if (imageTarget != null && imageTarget.gameObject.activeInHierarchy) {
			imageTarget.gameObject.SetActive (false);
		}
	}

	public void onBackClick(){
		// When WP514Controller.isTests is set, back always goes to "WP5" and prevScene is ignored.
		if (WP514Controller.isTests) {
			MWTool.loadScene ("WP5");
		} else {
			MWTool.loadScene (prevScene);
		}

	}

	public void showNotify(){
		if (!notify.activeInHierarchy) {
			notify.SetActive (true);
		}
	}

	/// <summary>
	/// Pairs targets with imageList by position; targets beyond the number of image slots are
	/// skipped. Names longer than one character load word pictures, single characters load letter
	/// pictures; the "_ex" suffix is not counted.
	/// </summary>
	public void setImageNotify(List<string> targets){
		// Dictionary.Add throws on a repeated key, so targets must hold distinct names; "a" and
		// "a_ex" are distinct and both fit.
		imageTargetDict.Clear ();
		for (int i = 0; i < targets.Count; i++) {
			string imagePath = string.Empty;
			if (imageList.Count > i) {
				// A second copy ("a_ex") shows the same picture as the first.
				string name = targets [i].Replace (_sameNameEx, "");
				// Replace drops every "_ex", so "apple_ex" loads "Sprites/ARCard/Word/apple" and
				// "a_ex" loads "Sprites/ARCard/Front/a".
				if (name.Length > 1) {
					imagePath = string.Format("{0}{1}", "Sprites/ARCard/Word/", name);
				} else {
					imagePath = string.Format("{0}{1}", "Sprites/ARCard/Front/", name);
				}

				imageList [i].GetComponent<Image> ().sprite = MWTool.getImage (imagePath);
				imageTargetDict.Add (targets[i], imageList[i]);

				// Enabling the tween starts this slot's pulse; hideNotify and stopAlphaTween find
				// the slot again through imageTargetDict.
				imageList [i].GetComponent<AlphaTween>().enabled = true;
			}
		}
	}

	public void hideNotify(string targetName){

		if (imageTargetDict.ContainsKey (targetName)) {
			AlphaTween at = imageTargetDict [targetName].GetComponent<AlphaTween>();
			// Handles two cards with one name: the first call for "a" stops "a"; a second call
			// finds that tween already off and stops "a_ex".
			if (at.enabled == true) {
				at.enabled = false;
			} else if (imageTargetDict.ContainsKey (targetName + _sameNameEx)) {
				imageTargetDict [targetName + _sameNameEx].GetComponent<AlphaTween>().enabled = false;
			}
		}
	}

	public void stopAlphaTween(string targetName){

		if (imageTargetDict.ContainsKey(targetName)) {

			AlphaTween at = imageTargetDict [targetName].GetComponent<AlphaTween>();

			// Unlike hideNotify, this also restores full opacity so the picture stays visible
			// instead of freezing mid-fade; a name registered only as its "_ex" copy is handled by
			// the outer else branch.
			if (at.enabled == true) {
				at.enabled = false;
				imageTargetDict [targetName].GetComponent<Image> ().color = new Color (1, 1, 1, 1);

			} else if (imageTargetDict.ContainsKey (targetName + _sameNameEx)){ 
				imageTargetDict [targetName + _sameNameEx].GetComponent<AlphaTween>().enabled = false;
				imageTargetDict [targetName + _sameNameEx].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
			}

		}else if(imageTargetDict.ContainsKey(targetName + _sameNameEx)){
			imageTargetDict [targetName + _sameNameEx].GetComponent<AlphaTween>().enabled = false;
			imageTargetDict [targetName + _sameNameEx].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
		}

	}

	public void playNotifyAudio(){
		// The clip is loaded once and cached in notifyAudio for later calls.
		if (notifyAudio == null) {
			string path = "Audio/WP5/WP513_Please_come_up_with_the_card_shown_in_the_picture_above";
			notifyAudio = Resources.Load<AudioClip> (path);
		}

		AudioController.instance.PlaySound (notifyAudio, 1);
	}

	IEnumerator _play_audio ()
	{
		while (AudioController.instance.GetAudioSource ().isPlaying) {
			yield return new WaitForSeconds (0.1f);
		}
		playNotifyAudio ();
	}
}
