/*
 * Stores the first awakened SlotUICtrl in a static field, and later instances leave it unchanged.
 */
using UnityEngine;
using BmobExample.GameData;
using UnityEngine.UI;
using HW;

public class SlotUICtrl : MonoBehaviour {
	public static SlotUICtrl instance = null;
	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}
	// Use this for initialization
	void Start () {
		
	}
}
