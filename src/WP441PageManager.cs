/*
 * Holds a soundID string; Start and Update have no code.
 */
using UnityEngine;
using UnityEngine.UI;

public class WP441PageManager : MonoBehaviour {

	public string soundID;

    public void Start()
    {

    }

    void Update ()
    {

    }
}
