/*
 * Logs a message on click and on pointer-down by assigning two handlers to this object's
 * EventTriggerListener.
 */
using UnityEngine;

public class ClickTest : MonoBehaviour {

	void Start () {
		EventTriggerListener.Get(gameObject).onClick = OnButtonClick;
		EventTriggerListener.Get (gameObject).onDown = OnPointerDown;
	}

	void OnButtonClick(GameObject go){
		Debug.Log ("On Obj click");
	}

	void OnPointerDown(GameObject go){
		Debug.Log ("On Pointer Down");
	}
}
