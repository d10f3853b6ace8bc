/*
 * Picks random practice scenes: each call takes the next entry of a shuffled index order over
 * randomSceneName1, chooses a random letter, and loads that scene. It also sets static flags,
 * isTests and _counter, that other scenes read. RefreshTestScene clears those flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WP514Controller : MonoBehaviour
{

	/// <summary>
	/// Twenty entries with repeats, so scenes listed more than once come up more often within each
	/// shuffled pass.
	/// </summary>
	public static List<string> randomSceneName1 = new List<string>
	{
		"WP5.1.3Letter",
		"WP4.3.2",

		"WP5.1.3Letter",
		"WP4.4.2",

		"WP5.1.3Letter3",
		"WP4.3.1",

		"WP5.1.3Letter",
		"WP4.4.1",

		"WP5.1.3Letter",
		"WP4.4.3",

		"WP4.3.1",
		"WP5.1.3Letter",

		"WP5.1.3Letter",
		"WP4.4.2",

		"WP4.4.3",
		"WP5.1.3Letter",

		"WP4.3.2",
		"WP5.1.3Letter",

		"WP5.1.3Letter",
		"WP5.1.3Letter",
	};

	public static bool isTests = false;
	/// <summary>
	/// Set to 1 only when the loaded scene is WP4.4.3, and to 0 for any other.
	/// </summary>
	public static int  _counter = 0;
	public static List<int> sceneIndexArray = null;
	static int _sceneIndex = 0;

	static void initSceneIndexArray ()
	{
		// A shuffled order of indices 0..19, made anew after every 20 rounds.
		sceneIndexArray = MWTool.getRandomNum (0, randomSceneName1.Count, randomSceneName1.Count);
		_sceneIndex = 0;
	}

	public static void RandomTestScene ()
	{		
		// With an empty list there is nothing to test, so test mode is turned off and the practice
		// hub scene is loaded.
		if (randomSceneName1.Count == 0) {
			isTests = false;
			MWTool.loadScene ("WP5.1.4");
		} else {
			// Builds the order on the first call and again once all indices have been used.
			if (sceneIndexArray == null || _sceneIndex == sceneIndexArray.Count)
				initSceneIndexArray ();
			var i = sceneIndexArray[_sceneIndex];
			UnityEngine.Debug.Log ("Index = " + i);
			// The int range excludes its upper end, so any letter, Z included, can be picked.
			MainLoader.selectedLetter = MWDefine.arrLetters [UnityEngine.Random.Range (0, MWDefine.arrLetters.Length)];
			MWTool.loadScene (randomSceneName1 [i]);
			if(randomSceneName1[i] == "WP4.4.3")
			{
				_counter = 1;
			}
			else{
				_counter = 0;
			}
			_sceneIndex++;
			isTests = true;
		}
		UnityEngine.Debug.Log ("WP514Controller  isTests-=-=-=-=-=-=-" + isTests + "_counter-=-=-===-=-=-=" + _counter);
	}
	public static void RefreshTestScene()
	{
		_counter = 0;
		isTests = false;
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void backClick ()
	{
		MWTool.loadScene ("WP5");
	}

}
