using UnityEngine;

/// <summary>
/// Has no behaviour; both Unity callbacks are empty.
/// </summary>
public class WP432PageManager : MonoBehaviour {

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}
}
