using UnityEngine;

/// <summary>
/// Empty MonoBehaviour; attaching it adds no behaviour at Start.
/// </summary>
public class AssetManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
}
