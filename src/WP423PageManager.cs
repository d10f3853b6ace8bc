/*
 * Guides an AR step. While the AR object's MeshRenderer is disabled, the prompt image blinks. Once
 * it is enabled, the prompt is hidden, each new appearance is counted and the continuous visible
 * time is added up. A message is logged after more than 5 appearances or 15 s in view. Escape
 * quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class WP423PageManager : MonoBehaviour {

	public RawImage promptimage;
	public GameObject arGameObject;
	int numberOfplay;
	float time;
	bool counting;

	// Use this for initialization
	void Start () {
		if (promptimage ==null|| arGameObject ==null) {
			Debug.LogError ("提示卡牌是" + (promptimage == null ? "null" : promptimage.name) + "AR对象是" + (arGameObject == null ? "null" : arGameObject.name));
			return;
		}
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Application.Quit ();
		}
		if (arGameObject.GetComponent<MeshRenderer> ().enabled) {
			promptimage.color = new Color (1, 1, 1,0);
			//逻辑，计算时间
			if (counting) {
				numberOfplay++;
				counting = false;
			}
			time += Time.deltaTime;
			if (numberOfplay >5|| time >15) {
				Debug.Log ("你玩的真棒，可以学习下一个环节");
					
			}
		} else {
			// Hiding resets the timer, so the 15 s must be continuous.
			time = 0;
			counting = true;
			ImageBlinkingprompt (promptimage);
		}
	}

	void ImageBlinkingprompt(RawImage R){
		// PingPong on Time.time moves the alpha 0 → 1 → 0 over every 2 seconds.
		R.color = new Color (1,1,1,Mathf.PingPong(Time.time,1));
	}
}
