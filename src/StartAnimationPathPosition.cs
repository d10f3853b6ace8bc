/*
 * Publishes itself as the static instance, then adds a StartAnimation component to each word
 * object in turn, one every 0.5 s, so the words set off along the path one after another.
 */
using UnityEngine;
using System.Collections;

public class StartAnimationPathPosition : MonoBehaviour {
	public static StartAnimationPathPosition saPathPosition;
	public GameObject[] wordObj;
	public Transform[] pathPosition;
	int wordIndex=0;


	// Use this for initialization
	void Awake () {
		saPathPosition = this;
		AddcomponentAnimation();
	}

	void AddcomponentAnimation(){
		wordObj[wordIndex].AddComponent<StartAnimation>();
		StartCoroutine(IEnumeratorAnimation());
	}
	IEnumerator IEnumeratorAnimation(){
		yield return new WaitForSeconds(0.5f);
		// wordIndex runs from 0 up to 12, so wordObj needs at least thirteen entries.
		if(wordIndex<12){
			wordIndex++;
			AddcomponentAnimation();
		} 	
	}




}
