/*
 * Moves the object it is attached to through a shared list of path points, one 0.5 s linear tween
 * per point, using a timescale-independent update. After the last point, only the object named "z"
 * loads the "Start" scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class StartAnimation : MonoBehaviour {
	GameObject wordObj;
	Transform[] pathPosition;


	void Start(){
		// Copies the path from the StartAnimationPathPosition static instance, so that component's
		// Awake must already have run. If the first slot is null, the copy is skipped and the
		// array stays all null.
		pathPosition = new Transform[StartAnimationPathPosition.saPathPosition.pathPosition.Length];	
		if(StartAnimationPathPosition.saPathPosition.pathPosition[0]!=null){
		for(int i=0;i<StartAnimationPathPosition.saPathPosition.pathPosition.Length;i++){
			pathPosition[i]=StartAnimationPathPosition.saPathPosition.pathPosition[i];
		}
		}
		wordObj = gameObject;
		StartCoroutine(moveWord(0));
	}

	void Transfer(int nextPosition,int reserved){


		StartCoroutine(moveWord(nextPosition));


	}

	void MoveWord(GameObject word,Transform end){
		word.transform.DOMove(end.position,0.5f).SetUpdate(true).SetEase(Ease.Linear);

	}

	IEnumerator moveWord(int position){
		// Only points 0 to 6 are visited, so the path needs at least seven entries.
		if(position<7){

			MoveWord(wordObj,pathPosition[position]);
			yield return new WaitForSeconds(0.5f);
			position++;
			// Each step waits 0.5 s, the tween's length, and then starts a new coroutine through
			// Transfer instead of looping in this one.
			Transfer(position,0);
		} else {
			if(gameObject.name=="z"){
				MWTool.loadScene("Start");}

		}
	}
}
