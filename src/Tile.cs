/*
 * Shows one letter on a slot reel and moves it between fixed vertical rows. SetTileType picks the
 * letter: type 1 gets a red vowel, and any other type gets a letter from MWTool.getRandomLetter.
 * MoveTo places the tile at once, and TweenMoveTo animates it with HOTween. Only the non-linear
 * path ends in onTweenComplete, which reports the letter and lineIndex to SlotMachineCtrl when the
 * tile stops at a y between -30 and 10.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Holoville.HOTween;

public class Tile : MonoBehaviour
{
	public SlotMachine slotMachine;// Reference to the SlotMachine script.

	List<string> vowels = new List<string> (new string[] { "a", "e", "i", "o", "u"});
	public int lineIndex;
	public int idx;

	public Text letterText;
	public Line lineScript;
	private int _type{ set; get;}


	public void SetTileType (int type) {
		_type = type;
		if(_type != 1){
			string randomLetter = MWTool.getRandomLetter ("a", "z", vowels);
			letterText.text = randomLetter;
		}else{
			int vowelIndex = Random.Range (0, vowels.Count);
			letterText.text = vowels [vowelIndex];
			letterText.color = Color.red;
		}
	}
	public int GetTileType(){
		return _type;
	}
	public void MoveTo (int seq) {
		// Each row is 90 units below the one before it: seq 0 gives y 270, seq 3 gives 0 and seq 6
		// gives -270.
		transform.localPosition = new Vector3 (0f, 270 - seq * 90, 0f);
	}

	public void TweenMoveTo (int seq, bool isLinear) {
		if (isLinear) {
			TweenMove (transform, transform.localPosition, new Vector3 (0f, 270 - seq * 90, 0f));
		} else {
			// pos2 and pos3 are the same, so the second 0.1 s tween holds the tile at its target
			// and carries the completion callback.
			TweenMove2Back (transform, transform.localPosition, new Vector3 (0f, 270 - seq * 90, 0f), new Vector3 (0f, 270 - seq * 90, 0f));
		}
	}
  
	private void TweenMove (Transform tr, Vector3 pos1, Vector3 pos2)
	{
		tr.localPosition = pos1;
		TweenParms parmsTweenPosition = new TweenParms ().Prop ("localPosition", pos2).Ease (EaseType.Linear);
		HOTween.To (tr, 0.1f, parmsTweenPosition);
	}

	private void TweenMove2Back (Transform tr, Vector3 pos1, Vector3 pos2, Vector3 pos3)
	{
		tr.localPosition = pos1;

		SequenceParms seqParms = new SequenceParms ();
		Sequence mySeq = new Sequence (seqParms);
		TweenParms parmsTweenPosition = new TweenParms ().Prop ("localPosition", pos2).Ease (EaseType.Linear);
		mySeq.Append (HOTween.To (tr, 0.1f, parmsTweenPosition));

		parmsTweenPosition = new TweenParms ().Prop ("localPosition", pos3).Ease (EaseType.Linear)
			.OnComplete (onTweenComplete);
		mySeq.Append (HOTween.To (tr, 0.1f, parmsTweenPosition));

		mySeq.Play();
	}
	private void onTweenComplete (){
		float posY = transform.localPosition.y;
		// Only the row at seq 3 (y 0) falls in this window, because seq 2 (y 90) and seq 4 (y -90)
		// are outside it, so just that tile reports its letter.
		if(posY <= 10f && posY >= -30f){
			Debug.Log ("Tween complete " + letterText.text);
			SlotMachineCtrl.instance.OnSlotMachineStop (letterText.text, lineIndex);
		}
	}

	/// <summary>
	/// Waits dTime seconds and then runs callback, and it only runs when started with
	/// StartCoroutine.
	/// </summary>
	IEnumerator DelayAction(float dTime, System.Action callback)
	{
		yield return new WaitForSeconds(dTime);
		callback();
	}
}
