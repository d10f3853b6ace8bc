/*
 * Builds each test screen: showTestUI maps a TestType to a prefab, instantiates it under
 * testUIParent, hides the previous screens and wires the new screen's completion delegate to
 * TestManager.onTestComplete. The AR-card types do not instantiate anything; they reuse the
 * titleArCardObj scene object, which is activated, reconfigured and subscribed each time. It also
 * writes the "n/20" progress label and can play the current word's audio clip.
 */
using UnityEngine;
using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.tools;

public class TestModelUICtrl : MonoBehaviour {

	public static TestModelUICtrl instance = null;

	public Transform testUIParent;

	public GameObject clickLetterPrefab;
	public GameObject dragLetterPrefab;
	public GameObject dragImagePrefab;
	public GameObject findDoorPrefab;
	public GameObject spellCard;
	public GameObject titleArCardObj;
	public GameObject ClickWordShowModelImagePrefab;
	public GameObject Title_ClickLetterPrefab;
	public GameObject background;
	private SpellARCard arCardScript;
	private Title_ARCard titleArCardScript;
	public GameObject WP444Prefab;
	public GameObject AudioButton;

	public AudioClip currentWordOrLetterAudio;

	public UnityEngine.UI.Text progressText;

	private float designWidth = 720f;

	void Awake()
	{
		if(instance == null)
		{ 
			instance = this;
		}
		// These lookups run in Awake, so spellCard and titleArCardObj must be assigned in the
		// inspector before the object wakes.
		arCardScript = spellCard.GetComponentInChildren<SpellARCard>();
		titleArCardScript = titleArCardObj.GetComponent<Title_ARCard>();
	}

	void Start () {
		if(AudioButton.activeSelf){
			AudioButton.SetActive(false);
		}

	}

	public void showTestUI(int progress,TestType testType)
	{
		_setProgress(progress);
		DebugProcess.addLog ("Start SHow Test ui");
		switch(testType)
		{
		case TestType.ClickLetter:
			
			_instantiateTestUI(clickLetterPrefab);
			break;
		case TestType.DragLetter:
			
			_instantiateTestUI(dragLetterPrefab);
			break;
		case TestType.DragImage:
			
			_instantiateTestUI(dragImagePrefab);
			break;
		case TestType.FindDoor:
			
			_instantiateTestUI(findDoorPrefab);
			break;
		case TestType.Title_ClickLetter:
			_instantiateTestUI(Title_ClickLetterPrefab);
			break;
		case TestType.Title_ClickWordShowModelImage:
			_instantiateTestUI(ClickWordShowModelImagePrefab);
			break;
		case TestType.SpellCard:
		case TestType.Title_AR_WordAndImage:
		case TestType.Title_AR_SoundAndImage:
		case TestType.Title_AR_Sound:
		case TestType.Title_AR_Image:
			_destroyOldUI();
			titleArCardObj.SetActive(true);
			// A Title_AR type asks for its own SpellType; SpellCard takes any of them.
			titleArCardObj.GetComponent<Title_ARCard>().initSpellScene(testType == TestType.SpellCard ? (SpellType)UnityEngine.Random.Range(0,4) : (SpellType)(testType - TestType.Title_AR_WordAndImage));
			titleArCardObj.GetComponent<Title_ARCard>().onTestComplete
			+= TestManager.instance.onTestComplete;

			break;

		}

	}

	// in use for Test wp444!!!!!!
	public void showTestUIWP444(){
		_instantiateTestUI(WP444Prefab);
	}

	GameObject _instantiateTestUI(GameObject prefab)
	{
		// Progress is read first: the first test (progress 0) appears in place, while later ones
		// start one design width (720) to the right and play the transition sound.
		bool firsttest= TestManager.instance.TestProgress==0;
		GameObject newUI = Instantiate(prefab);

		// Instantiation comes before _destroyOldUI, and the new object is not yet parented under
		// testUIParent, so that loop never hides or unsubscribes it.
		_destroyOldUI();

		newUI.transform.parent = testUIParent;
		if (firsttest) {
			newUI.transform.localPosition = Vector3.zero;	
		} else {
			playSceneTransitionAudio();
			newUI.transform.localPosition = new Vector3(designWidth, 0, 0);
		}

		newUI.transform.localScale = new Vector3(1, 1, 1);
		newUI.transform.localRotation = Quaternion.identity;

		// Every prefab needs a TestCompleteEvent on itself or a child and a ShowAnimation on its
		// root, or these calls throw.
		newUI.GetComponentInChildren<TestCompleteEvent>().onTestComplete
			+= TestManager.instance.onTestComplete;

		newUI.GetComponent<ShowAnimation>().Show(true);

		spellCard.SetActive(false);
		return newUI;
	}

	public void playCurrentWordAudio()
	{
		if (currentWordOrLetterAudio != null)
		{
			AudioController.instance.PlaySound(currentWordOrLetterAudio, 1);
		}
	}
		
	void playSceneTransitionAudio()
	{
		AudioController.instance.PlayEffectSound("SceneTransitionAudio");
	} 
	    
	void _destroyOldUI()
	{
		if (background.activeInHierarchy)
		{
			background.SetActive(false);
		}

		// Old screens are not destroyed here; each one is unsubscribed and told Show(false).
		foreach (Transform child in testUIParent)
		{
			TestCompleteEvent tce = child.gameObject.GetComponent<TestCompleteEvent>();

			if (tce != null)
			{
				// Only a TestCompleteEvent on the child's root object is looked up and detached
				// from TestManager.
				tce.onTestComplete -= TestManager.instance.onTestComplete;
			}

			child.gameObject.GetComponent<ShowAnimation>().Show(false);
		}
	
		spellCard.SetActive(false);
		titleArCardObj.SetActive(false);

	}

	void _setProgress(int progress)
	{
		// The total is fixed at 20, e.g. progress 3 gives "3/20".
		string show = string.Format("{0}/20",progress);
		progressText.text = show;
	}
	
	void testComplete(TestType type)
	{
		TestManager.instance.onTestComplete(type);
	}







}
