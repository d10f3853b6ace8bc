using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Escape and the on-screen back button both return to WP3.
/// </summary>
public class back2WP3 : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape)) {
			MWTool.loadSceneAsync("WP3");
		}
	}

	public void OnBackClick()
	{
		MWTool.loadSceneAsync("WP3");
	}
}
