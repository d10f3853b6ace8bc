/*
 * When the correct button is pressed, hides the grid, waits one second and loads scene WP4.2.2
 * asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class WP421PageManager : MonoBehaviour
{

	private GridLayoutGroup Grid;
	// Use this for initialization
	void Start ()
	{
		// Takes the first GridLayoutGroup among this object and its children.
		Grid = GetComponentInChildren<GridLayoutGroup> ();

	}
	
	// Update is called once per frame
	void Update ()
	{

	
	}



	public void OnCorrectButtonClick ()
	{
		StartCoroutine ("ApplicationSence");
	}

	IEnumerator ApplicationSence ()
	{


		Grid.gameObject.SetActive (false);

		yield return  new WaitForSeconds (1f);

		Debug.Log ("WP421此关卡完成");
		MWTool.loadSceneAsync ("WP4.2.2");
	}

}	
