/*
 * Switches the AlphaTween components of every lowerCardSprite object on or off together.
 */
using UnityEngine;

public class WordLetterNew : MonoBehaviour {

	public  WordLetterNew instance;

	public GameObject[] lowerCardSprite;
	public GameObject rightSprite;
	// Use this for initialization
	void Awake ()
	{
		if (instance == null) {
			instance = this;
		}
	}

	void Start ()
	{
		
	}

	public void setlowerCardSpriteColor(bool isEnabled)
	{
		for (int i = 0; i < lowerCardSprite.Length; i++)
		{
			// Writes enabled only when it differs, so a tween already in the requested state is
			// left untouched.
			if (lowerCardSprite [i].GetComponent<AlphaTween> ().enabled != isEnabled) {
				lowerCardSprite [i].GetComponent<AlphaTween> ().enabled = isEnabled;
			}
				
		}
	}
	// Update is called once per frame
	void Update () {
		
	}
}
