/*
 * Quits the application when Escape is released, on key up rather than key down.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WP31PageManager : MonoBehaviour {
	
	void Start () {

	}
	
	
	void Update () {
        
         if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
		
	}
}
