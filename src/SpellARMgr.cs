/*
 * Runs an in-order spelling check: setImageTarget takes a word's letters, builds tracking targets
 * for them and starts loading the word's model. Each found event is reduced to a plain letter and
 * accepted only if it is the next letter in the list, which advances _spellProgress and raises
 * OnLetterFound. When the last letter is accepted, the model is shown and OnWordFound gets the
 * word; losing an accepted letter hides the model again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using EasyAR;

public class SpellARMgr : ARCard {

	public GameObject imageTargetPrefab;
	public Transform imageTargetParent;

	int _spellProgress = 0;
	List<string> _targetList = new List<string>();
	List<string> _foundedLetter = new List<string>();

	string _targetWord = string.Empty;

	public delegate void OnWordFoundDel(string word);
	public event OnWordFoundDel OnWordFound;

	public delegate void OnLetterFoundDel(string letter);
	public event OnLetterFoundDel OnLetterFound;

	// Use this for initialization
	void Start () {
	
	}

	public void setImageTarget(List<string> targetList)
	{
		_clearData ();

		_targetList = targetList;

		foreach (string target in targetList) {
			// Letters are joined into the word, e.g. c, a, t gives "cat", which also names the
			// model to load.
			_targetWord += target;

			_initImageTarget (target);
		}

		if (targetList == null) {
			Debug.Log ("SpellARMgr setImageTarget targetList in :==="+"null");
		}
		else
		Debug.Log ("SpellARMgr setImageTarget targetList in :"+targetList[0]);
		Debug.Log ("SpellARMgr setImageTarget in :"+_targetWord);
		loadModel (_targetWord);
	}

	void _clearData()
	{
		_spellProgress = 0;
		_foundedLetter.Clear ();
		_targetList.Clear ();

		// The previous word's model is hidden before _targetWord is emptied, since its key is
		// built from that word.
		if (_modelDict.ContainsKey (MWDefine.wordEx(_targetWord))) {
			_modelDict [MWDefine.wordEx(_targetWord)].SetActive (false);
		}

		_targetWord = string.Empty;

		// The previous word's targets go with it, so they no longer pile up or report.
		foreach (Transform target in imageTargetParent)
			Destroy (target.gameObject);
	}

	public void loadModel(string modelName)
	{
		Debug.Log ("SpellARMgr loadModel MWDefine.wordEx(modelName) in :"+MWDefine.wordEx(modelName));
		StartCoroutine (loadAsset (MWDefine.wordEx(modelName)));
	} 

	void _initImageTarget(string targetName)
	{
		string configPath = string.Empty;
		if (targetName.Length != 1) {
			configPath = "word_targets.json";
		} else {
			configPath = "targets_lower.json";
		}

		_instantiate (targetName, configPath, frontCameraLoader);
		_initFlippedTarget (targetName);

		// The letters e, g and t get two extra targets named with 1 and 2, each also flipped, so
		// "e" yields six targets: e, e_flipped, e1, e1_flipped, e2, e2_flipped.
		if (targetName == "e" || targetName == "g" || targetName == "t") {
			for (int i = 1; i < 3; i++) {
				string name = targetName + i;
				_instantiate (name, configPath, frontCameraLoader);

				_initFlippedTarget (name);
			}
		}
	}

	void _initFlippedTarget(string targetName)
	{
		string configPath = string.Empty;
		// Names of one or two characters, such as "a" or "e1", use the letter flipped file, and
		// the target name gets a _flipped suffix.
		if (targetName.Length > 2) {
			configPath = "word_targets_flipped.json";
		} else {
			configPath = "targets_lower_flipped.json";
		}
		_instantiate (targetName+"_flipped", configPath, frontCameraLoader);
	}

	void _instantiate(string targetName, string configPath, ImageTrackerBehaviour tracker)
	{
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

	public override void targetFound (ImageTargetBaseBehaviour behaviour)
	{
		//镜像图
		string name = behaviour.Name;
		if(behaviour.Name.Contains("_flipped"))
		{
			// Splitting at the underscore keeps the part before it, and the behaviour is renamed
			// to it, so later events from this flipped target carry the plain name.
			string[] tagTrack = behaviour.Name.Split('_');
			behaviour.Name = tagTrack[0];
			name = tagTrack[0];
			Debug.Log("Found: "+behaviour.Name);
		}

		if (behaviour.Name == "e1" || behaviour.Name == "e2") {
			name = "e";
		} else if (behaviour.Name == "g1" || behaviour.Name == "g2") {
			name = "g";
		} else if (behaviour.Name == "t1" || behaviour.Name == "t2") {
			name = "t";
		}
		Debug.Log("Found: "+name);
		// Only the next letter in order counts: for c, a, t, seeing a before c is ignored, and
		// once all three are accepted the bounds check ignores further finds.
		if (_spellProgress < _targetList.Count && _targetList [_spellProgress].Equals (name)) {
			_foundedLetter.Add (name);

			if(OnLetterFound!=null)
				OnLetterFound(name);

			_spellProgress++;
			if (_spellProgress == _targetList.Count) {
				string word = string.Empty;
				foreach (string letter in _targetList) {
					word += letter;
				}

				Debug.Log ("Found word " + word);

				showModel (MWDefine.wordEx(word));
				if (OnWordFound != null)
					OnWordFound (word);
			}
		}
	}

	public override void targetLost (ImageTargetBaseBehaviour behaviour)
	{
		// The model is hidden when the lost target's name is among the accepted letters and the
		// word's model exists; _spellProgress is left as it was.
		if (_foundedLetter.Contains (behaviour.Name) && 
		    !string.IsNullOrEmpty(_targetWord) &&
			_modelDict.ContainsKey (MWDefine.wordEx(_targetWord))) 
		{
			_modelDict [MWDefine.wordEx(_targetWord)].SetActive (false);
		}
	}

	public void showModel(string modelName)
	{
		if (_modelDict.ContainsKey (modelName)) {
			_modelDict [modelName].SetActive (true);
		}
	}

	public void hideModel(string modelName)
	{
		if (_modelDict.ContainsKey (modelName)) {
			_modelDict [modelName].SetActive (false);
		}
	}

}
