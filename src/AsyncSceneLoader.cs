using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the specified scene asynchronously and unloads current scene after a delay.
/// </summary>
public class AsyncSceneLoader : MonoBehaviour
{
	/// <summary>
	/// The delay to apply before loading the next scene
	/// </summary>
	public float loadingDelay = 2f;

	void Start()
	{
		StartCoroutine(LoadNextSceneAfter(loadingDelay));
	}

	IEnumerator LoadNextSceneAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// Loads the scene after the active one in build order; the active scene must not be the
		// last in the build list.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}
}
