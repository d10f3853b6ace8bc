using UnityEngine;
using EasyAR;

/// <summary>
/// Lets tracking be switched from the keyboard: S starts the tracker and D stops it.
/// </summary>
public class TrackerControl : MonoBehaviour {

	public ImageTrackerBehaviour tracker;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetKeyDown (KeyCode.S)) {
			enableTracker ();
		}

		if (Input.GetKeyDown (KeyCode.D)) {
			disableTracker ();
		}
	}

	/// <summary>
	/// The tracker field must be assigned, or these calls throw.
	/// </summary>
	public void enableTracker()
	{
		tracker.StartTrack ();
	}

	public void disableTracker()
	{
		tracker.StopTrack ();
	}
}
