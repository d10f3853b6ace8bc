using UnityEngine;

/// <summary>
/// The Escape key returns to WP4.
/// </summary>
public class back2WP4 : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape)) {
			MWTool.loadSceneAsync("WP4");
		}
	}
}
