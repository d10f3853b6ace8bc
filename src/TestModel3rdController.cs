/*
 * Runs a drag-and-drop letter test. One target image, picked at random, shows the picture for
 * MainLoader.selectedLetter, and the other targets show pictures for two other letters. When the
 * Dropable event reports an accepted drop, the dropped object is pulled onto the dropzone, the
 * letter's word audio plays, and after a delay the completion callback runs. Awake starts the
 * intro narration, which keeps every target's Draggable off until the instructions and the word
 * audio have played. OnEnable starts a hint-finger loop and subscribes to the drop event, and
 * OnDisable undoes both. Start fills the labels and targets, which also gives the finger its start
 * point.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class TestModel3rdController : TestCompleteEvent
{
	public List <Image> targetList;
	public Dropzone dropzone;
	public Transform  endT;

	public Text t1;
	public Text t2;

	public GameObject finger;
	private Transform fingerTransform;

	/// <summary>
	/// Only the first Awake sets this; later instances leave it pointing at the first one.
	/// </summary>
	static public TestModel3rdController instance = null;

	/// <summary>
	/// Entry i is the audio name for letter 'A'+i, found as letter[0] - 'A'. The selected letter
	/// must start with an uppercase A–Z or the lookup falls outside the array; for example, "C"
	/// gives 67 - 65 = 2, which is "C carrot".
	/// </summary>
	private string[] _arrAudioName = new string[26]
	{"A apple", "B broccoli", "C carrot", "D durian", "E eggplant", "F fig", "G grape", "H haw", "I igloo", "J jujube", "K kiwi", "L lemon", "M mango", "N nectarine", "O orange", "P pineapple", "Q quail", "R rambutan", "S strawberry", "T tomato", "U ugly fruit", "V van", "W watermelon", "X x-ray", "Y yam", "Z zucchini"};

	private void FingerMoveC(bool a){
		if (a && finger.activeSelf) {
			
			float f = endT.transform.position.y-finger.transform.position.y;
			Debug.Log("D: "+f);
			// Tweens the finger to endT over 2 seconds only when endT is between 1 and 440 units
			// above it; otherwise the finger snaps back to the correct target.
			if(440>f && f>1){
				finger.transform.DOMove(endT.position, 2);
			}else{

				finger.transform.position = fingerTransform.position;
			}


		}

	}

	/// <summary>
	/// Cleared by onDropAccepted, which ends the fingerAnim loop and keeps it from showing the
	/// finger.
	/// </summary>
	public bool isFinferMove = true;

	void showDanci(string l){
		int index = 0;
		index = System.Convert.ToInt32(l[0]) - 'A';


		// Keeps everything after the first character of the selected letter's arrWords entry and
		// puts the selected letter in front.
		string w = MainLoader.selectedLetter+MWDefine.arrWords[MWTool.indexOfLetter(MainLoader.selectedLetter)].Substring(1);
		t1.text = w;
		t2.text = MWDefine.arrWords[index];
	
	}


	void Awake()
	{
		StartCoroutine (newPlaySound ());
		if (instance == null) {
			instance = this;
		}
	}


    void Start()
    {
		dropzone.targetName = MainLoader.selectedLetter;
		showDanci (dropzone.targetName);



        this.initTargets();
    }

	void OnEnable(){
		// Started by name so that OnDisable can stop it with the same string.
		StartCoroutine ("fingerAnim");
		Dropable.OnDropAcceptedEvent += this.onDropAccepted;
	}

	void OnDisable(){
		// Stopped by name, so enabling again starts one loop only.
		StopCoroutine ("fingerAnim");
		Dropable.OnDropAcceptedEvent -= this.onDropAccepted;
	}

	IEnumerator fingerAnim(){
		// The hint finger appears only after 15 idle seconds, and never in a test run.
		yield return new WaitForSeconds (15);
		if (WP514Controller.isTests || !isFinferMove) yield break;
		finger.SetActive (true);

		// Each pass resets the finger to the correct target and tweens it to endT over 2 seconds;
		// the 2.2 second wait lets the tween finish before the next reset.
		while(isFinferMove){
			if (finger.activeSelf) {

				float f = endT.transform.position.y - finger.transform.position.y;
				Debug.Log ("D: " + f);

					finger.transform.position = fingerTransform.position;
					finger.transform.DOMove (endT.position, 2);

			}

			yield return new WaitForSeconds (2.2f);


		}
	
	
	
	
	
	
	}


    public void OnBackClick()
    {
		// In test mode this returns to WP5. Otherwise it goes to WP4.1 when the scene was reached
		// from the game button, clearing that flag, and to WP4 when it was not.
		if (WP514Controller.isTests) {
			WP514Controller.RefreshTestScene ();
			MWTool.loadSceneAsync ("WP5");
		} else {
			if (WP41PageManager.isPlayGameButton) {
				WP41PageManager.isPlayGameButton = false;
				MWTool.loadSceneAsync ("WP4.1");

			} else {
				MWTool.loadSceneAsync ("WP4");
			}

		}
    }

    private void initTargets()
    {
		// Falls back to "A" when no letter has been selected.
		string letter = MainLoader.selectedLetter != null ? MainLoader.selectedLetter : "A";
        // Two distractors are drawn, and each non-correct slot takes the next one. With three
        // targets and the correct one at index 1, slot 0 gets randomLetters[0] and slot 2 gets
        // randomLetters[1].
        List<string> randomLetters = MWTool.getRandomLetterts(letter, 2);

        int index = Random.Range(0, this.targetList.Count);
        this.targetList[index].sprite = MWTool.getWordLogoSprite(letter);
        this.targetList[index].gameObject.GetComponent<Dropable>().targetName = letter;

		// In test runs the finger is never placed and fingerTransform stays unset; fingerAnim
		// returns early in test runs, so it does not read it.
		if (!WP514Controller.isTests) {
			Transform t = this.targetList[index].transform;
			finger.transform.position = t.position;
			this.fingerTransform = t;

			finger.SetActive (false);
		}
       

        if (randomLetters != null)
        {
            int j = 0;
            for (int i = 0; i < targetList.Count; i++)
            {
                if (i != index)
                {
                    targetList[i].sprite = MWTool.getWordLogoSprite(randomLetters[j]);
                    targetList[i].gameObject.GetComponent<Dropable>().targetName = randomLetters[j];
                    j += 1;

                    
                }

                // Sits inside the null check, so images are resized only when distractors were
                // returned.
                targetList[i].SetNativeSize();

            }

        }

    }

    /// <summary>
    /// Pulls the dropped object onto the dropzone over 1 second, disables its Draggable so it
    /// cannot be dragged again, and stops the hint finger.
    /// </summary>
    void onDropAccepted(GameObject go)
	{
		Debug.Log("On Dropdone.");

		playSound ();

		go.transform.DOMove(dropzone.gameObject.transform.position,1);
		go.GetComponent<Draggable> ().enabled = false;

		isFinferMove = false;
		finger.SetActive (false);

		// Completion is reported 3 seconds later and only when a listener is registered;
		// testComplete clears the callback after calling it.
		if (onTestComplete != null)
		{
			StartCoroutine (testComplete ());
		}

	}

	private IEnumerator testComplete()
	{
		yield return new WaitForSeconds (3.0f);

		onTestComplete(testType);
		onTestComplete = null;
	}




    // Load Next Letter house scene
    private void RandomTestScene()
    {
		WP514Controller.RandomTestScene();
    }

	void playSound(){
		string letter = MainLoader.selectedLetter;

		int index = System.Convert.ToInt32(letter[0]) - 'A';
		string _audioName = _arrAudioName[index];
		AudioController.instance.SoundPlay(_audioName, 1f);


		// The correct-answer clip waits 4 seconds so that it follows the word audio.
		Invoke ("playSoundGuli", 4);
	}

	private void playSoundGuli()
    {
        AudioClip clip;
		clip =  SoundList.instance.CorrectAnswerClip();
		AudioController.instance.PlaySound(clip, 1f);
    }



    IEnumerator newPlaySound()
    {
		_enabled_targetList (false);
		// Waits out whatever AudioController is playing, plays the instruction, waits for that to
		// finish, then plays the word before enabling dragging.
		yield return new WaitForSeconds (AudioController.instance.AudioLength ());
		AudioController.instance.SoundPlay ("Drag and drop to TV", 1f);
		yield return new WaitForSeconds (AudioController.instance.AudioLength ());
		string letter = MainLoader.selectedLetter;
		int index = System.Convert.ToInt32(letter[0]) - 'A';
		string _audioName = _arrAudioName[index];
		AudioController.instance.SoundPlay(_audioName, 1f);
		_enabled_targetList (true);
    }


	void _enabled_targetList(bool isEnabled){
		for (int i = 0; i < targetList.Count; i++) {
			targetList [i].GetComponent<Draggable> ().enabled = isEnabled;
		}

	
	
	
	}

}
