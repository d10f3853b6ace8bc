/*
 * Keeps the chosen letter and word in static fields shared across scenes, fills two static lookup
 * tables when the scene starts, and switches scenes through MWTool.loadSceneAsync from public
 * handler methods. OnBtnClick stores a letter that OnStartAR later uses to build its scene name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainLoader : MonoBehaviour {

    /// <summary>
    /// Static, so it survives scene loads; holds "Q" until OnBtnClick changes it.
    /// </summary>
    public static string selectedLetter = "Q";

    // the word the user have chosen
    public static string selectedWord = "bad";

    /// <summary>
    /// Maps an upper-case letter to its words.
    /// </summary>
    public static Dictionary<string, string[]> littleCardMapping = new Dictionary<string, string[]>();

    /// <summary>
    /// Keyed by word; every word listed here gets 20.
    /// </summary>
    public static Dictionary<string, int> scaleOfLetters = new Dictionary<string, int>();

	// Use this for initialization
	void Start () {
        ConstructDictionary();
	}

    public void OnStartAR() {
        // For example, letter "F" gives the scene name "WP433_F".
        string sceneName = "WP433_" + selectedLetter;

        Debug.Log("sceneName: " + sceneName);

        MWTool.loadSceneAsync(sceneName);

    }

    public void OnStartLogin() {
        MWTool.loadSceneAsync("Login");
    }

    public void OnStartRanking() {
        MWTool.loadSceneAsync("Ranking");
    }

    public void OnStartGaming() {
        MWTool.loadSceneAsync("initScene");
    }

    public void OnStartMain() {
        MWTool.loadSceneAsync("WP4");
    }
    
    public void OnBtnClick(Button button) {
        Debug.Log("OnUIButtonClick:" + button.name);

        // The button's object name becomes the letter, so it must match a "WP433_" scene suffix
        // for OnStartAR to load.
        selectedLetter = button.name;
        Debug.Log("selectedLetter:" + selectedLetter);

        MWTool.loadSceneAsync("WP421");
    }


    /// <summary>
    /// The dictionaries are static and outlive this scene, so they are cleared before being filled.
    /// </summary>
    private void ConstructDictionary() {
        littleCardMapping.Clear();
        scaleOfLetters.Clear();
        // a
        littleCardMapping.Add("A", new string[] { "pan"});

        // b
        littleCardMapping.Add("B", new string[] { "bug"});

        // f
        littleCardMapping.Add("F", new string[] { "fin", "fig", "fit"});

        // e
        littleCardMapping.Add("E", new string[] { "net"});

        scaleOfLetters.Add("pan", 20);
        scaleOfLetters.Add("bug", 20);
        scaleOfLetters.Add("fin", 20);
        scaleOfLetters.Add("fig", 20);
        scaleOfLetters.Add("fit", 20);
        scaleOfLetters.Add("net", 20);

    }

	// Update is called once per frame
	void Update () {
        // Checked every frame; the quit happens when Escape is released.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }

    }
}
