using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Escape key, which is the Android back button, returns to WP2.
/// </summary>
public class back2WP2 : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape)) {
			MWTool.loadSceneAsync("WP2");
		}
	}
}
